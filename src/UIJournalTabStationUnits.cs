/*
 * Station journal tab: the left paper lists units or squads, and picking a unit to view or hire
 * opens a unit info paper on the right. That paper's hire and dismiss events change the station's
 * squads, charge the hire cost, close the right paper and refresh the left page. Switching the
 * left tab closes the right paper.
 */
using System.Linq;
using UnityEngine;

public class UIJournalTabStationUnits : UIJournalTab<UIPaperStationUnits, Station>
{
    public UIJournalTabStationUnits(PaperController left, PaperController right) : base(left, right)
    {
    }

    protected override void OnInitialized(Station arg1)
    {
        // View and hire selections share one handler; the UnitContext's Action decides which
        // button the card shows.
        LeftPaperControl.ViewUnitSelected += OnUnitSelected;
        LeftPaperControl.HireUnitSelected += OnUnitSelected;
        LeftPaperControl.TabChaged += OnLeftTabChanged;
        LeftPaperControl.Initialize(arg1);
    }

    private void OnLeftTabChanged()
    {
        DestroyRightPaper();
    }

    private void OnUnitSelected(UnitContext unit)
    {
        var paper = CreateRightPaper<UIPaperUnitInfo>();
        paper.UnitHire += OnUnitHire;
        paper.UnitDismiss += OnUnitDismiss;
        paper.Initialize(unit);
    }

    private void OnUnitDismiss(UnitData unit)
    {

        if (LeftPaperControl.CurrentPage is UIPageStationUnits)
        {
            var page = (LeftPaperControl.CurrentPage as UIPageStationUnits);
            // The owning squad is found by reference among the station's squads; if there is none,
            // the paper is still closed and the page refreshed.
            var squad = ContextArg1.Position.Squads.FirstOrDefault(x => x.Units.Any(y => y == unit));
            if (squad != null)
            {
                squad.RemoveUnit(unit, true);
                MapCore.Map.SquadManager.SquadCleanUp();
            }
            DestroyRightPaper();
            page.Refresh();
        }
        else if (LeftPaperControl.CurrentPage is UIPageStationSquads)
        {
            // On the squads page, only the avatar is removed here; squad membership changes when
            // that page's AssignSquads runs during its Cleanup.
            var page = (LeftPaperControl.CurrentPage as UIPageStationSquads);
            page.OnUnitDelete(unit);
            DestroyRightPaper();
        }
    }

    private void OnUnitHire(UnitData unit)
    {
        if (LeftPaperControl.CurrentPage is UIPageStationUnits)
        {
            var leftPaper = (LeftPaperControl.CurrentPage as UIPageStationUnits);
            // The target is a human squad at this station, visible or garrisoned, whose name
            // matches the squad picked on the page.
            var squad = ContextArg1.Position.Squads.FirstOrDefault(x => x.Player.IsHuman && (x.IsVisible || x.SquadType == SquadType.Garissoned) && x.SquadName == leftPaper.CurrentSquadName);
            if (squad == null)
            {
                // Missing squads are created as assault squads under the picked name; for the
                // human garrison, the hire stops with no cost and the paper stays open.
                if (leftPaper.CurrentSquadName != SquadName.GarissonHuman)
                {
                    squad = MapCore.Map.SquadManager.GenerateNewSquad(MapCore.Map.HumanPlayer, ContextArg1.Position, SquadType.Assault);
                    squad.SquadName = leftPaper.CurrentSquadName;
					Debug.Log(squad.SquadName + " !!! ");
                }
                else
                {
                    return;
                }
            }
            // The unit gets a new index before it joins the squad.
            unit.XmlData.PushIndex(MapCore.IndexGenerator.GenerateUnitIndex());
            squad.AddNewUnit(unit);
            MapCore.Map.MapGui.RefreshMapPoint(ContextArg1.Position);
            // The cost is HireCost at the unit's level, taken as negative money; food is
            // unchanged.
            MapCore.Map.HumanPlayer.AddResourses(new ResourcesContainer { Food = 0, Money = -1 * unit.UnitOriginalData.HireCost[unit.Level] });
            DestroyRightPaper();
            leftPaper.Refresh();
        }
    }
}
