/*
 * Shows one station row in the notebook: name and metro-line color, signed money and food upkeep,
 * free/total workers and slots, starving and construction state, building slots, hireable unit
 * avatars and the player's squads standing there. Initialize stores the station and close
 * callback, fills the labels, then calls GetSquads, GetHire and ShowBuildings. GoToHireMenu opens
 * the hire window for a chosen squad and subscribes OnUnitHired, which adds the paid unit and
 * redraws the squad icons. Cleanup drops the close callback, so a later button press no longer
 * closes the parent.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NotebookStationItem : MonoBehaviour
{
    #region fields

    #region SerializedFields

    [SerializeField]
    private UILabel _name;
    [SerializeField]
    private UILabel _bulletsIncome;
    [SerializeField]
    private UILabel _foodIncome;
    [SerializeField]
    private UILabel _workers;
    [SerializeField]
    private UILabel _buildings;
    [SerializeField]
    private UISprite _stationMarker;
    [SerializeField]
    private UISprite _starvingIndicator;
    [SerializeField]
    private UISprite _constructionIndicator;
    [SerializeField]
    private UILabel _constructionTurnsLeft;
    [SerializeField]
    private UIButton _visitButton;
    [SerializeField]
    private List<UIBuildingSlot> _stationBuildings;

    public UISprite[] squadsIcons;

    public UISprite squadgar;
    public UIGrid squadgrid;

    public UISprite[] hireIm;
    public UIGrid buildgrid;

    public UISprite[] Squads;

    public UISprite squadgarhire;

    public GameObject SquadsToHire;

    public UILabel NoSquadsLabel;

    #endregion
    /// <summary>
    /// Squad picked in GoToHireMenu; OnUnitHired adds hired units to it and does nothing while it
    /// is null.
    /// </summary>
    private Squad _selectedSquad;
    private Station _context;
    /// <summary>
    /// Set by Initialize, invoked by OnButtonPressed, cleared by Cleanup.
    /// </summary>
    private Action _onClose;

    #endregion

    #region methods

    public void Initialize(Station station, Action onClose)
    {
        _onClose = onClose;
        _context = station;

        // Line breaks in the localized name become spaces, keeping it on one line.
        _name.text = GlobalSettings.Localization.LocalizeStationName(station.Position.SysName).Replace('\n', ' ');

        var tags = GlobalSettings.StationTags.TagsByStation(station.Position.SysName);

        // The station's first tag picks the line color after its first character is dropped; a
        // station with no tags makes the index throw.
        _stationMarker.color = MapCore.MapColorPalette.GetMetroLineColor(tags[0].Remove(0,1));

        ResourcesContainer upkeep = station.UpkeepResources();

        // Zero keeps the label's current color and shows no sign; positive adds '+' and the
        // positive color, e.g. 5 shows '+5'; negative keeps its own minus, e.g. -3 shows '-3', in
        // the negative color.
        if (upkeep.Money == 0)
        {
            _bulletsIncome.text = upkeep.Money.ToString();
        }
        else if (upkeep.Money > 0)
        {
            _bulletsIncome.text = "+" + upkeep.Money.ToString();
            _bulletsIncome.color = MapCore.MapColorPalette.InterfaceColors.ResourcePositive;
        }
        else
        {
            _bulletsIncome.text = upkeep.Money.ToString();
            _bulletsIncome.color = MapCore.MapColorPalette.InterfaceColors.ResourceNegative;
        }

        // Same three-way scheme for food; the >= test only ever sees positive values, since zero
        // was taken by the first branch.
        if (upkeep.Food == 0)
        {
            _foodIncome.text = upkeep.Food.ToString();
        }
        else if (upkeep.Food >= 0)
        {
            _foodIncome.text = "+" + upkeep.Food.ToString();
            _foodIncome.color = MapCore.MapColorPalette.InterfaceColors.ResourcePositive;
        }
        else
        {
            _foodIncome.text = upkeep.Food.ToString();
            _foodIncome.color = MapCore.MapColorPalette.InterfaceColors.ResourceNegative;
        }


        int totalWorkers = station.Workers.Count;
        int freeWorkers = station.FreeWorkers.Count;
        // Shown as free/total, e.g. 2 free of 5 workers gives '2/5'.
        _workers.text = freeWorkers + "/" + totalWorkers;

        int totalSlot = station.Slots.Count;
        int freeSlots = station.FreeSlotCount;
        _buildings.text = freeSlots + "/" + totalSlot;

        _starvingIndicator.gameObject.SetActive(station.IsStarving);

        // Only the first unfinished building is reported; while one exists, the visit button is
        // hidden and its remaining BuildCooldown follows the localized turns-left text.
        Building building = station.Buildings.FirstOrDefault(x => x.IsConstucted == false);
        if (building != null)
        {
            int remain = building.BuildCooldown;

            _constructionIndicator.gameObject.SetActive(true);
            _constructionTurnsLeft.text = GlobalSettings.Localization["ui-turns-left"] + " " + remain;

            _visitButton.gameObject.SetActive(false);
        }
        else
        {
            _constructionIndicator.gameObject.SetActive(false);
            _visitButton.gameObject.SetActive(true);
        }
        // GetSquads reads _context, so it has to run after the assignment above.
        GetSquads();
        GetHire(station);
        ShowBuildings(station);
    }

    void NothingToHire()
    {

    }

    /// <summary>
    /// Slot widgets map by position: the first ones show the station's buildings, the next ones up
    /// to the slot count are shown empty via MakeFree, and the rest are hidden. E.g. 2 buildings, 4
    /// slots and 6 widgets give 2 filled, 2 free, 2 hidden.
    /// </summary>
    private void ShowBuildings(Station _station)
    {
        List<Building> buildings = _station.Buildings;

        for (int i = 0; i < _stationBuildings.Count; i++)
        {
            if (i < buildings.Count)
            {
                _stationBuildings[i].gameObject.SetActive(true);
                _stationBuildings[i].PushContext(buildings[i]);
            }
            else if (i < _station.Slots.Count)
            {
                _stationBuildings[i].gameObject.SetActive(true);
                _stationBuildings[i].MakeFree();
            }
            else
            {
                _stationBuildings[i].gameObject.SetActive(false);
            }
        }
        buildgrid.Reposition();
    }

    /// <summary>
    /// Collects the avatars of units the human player can hire from every building of the station
    /// and writes them into the hireIm sprites in order. An avatar already shown in any hireIm
    /// sprite is skipped. Once all sprites are used, further units are ignored. Sprites this call
    /// doesn't fill keep their previous state.
    /// </summary>
    public void GetHire(Station stat)
    {
        int n = 0;
        foreach (Building bldg in stat.Buildings)
        {
            List<UnitToHire> hireable = bldg.GetHireUnits(MapCore.Map.GetHumanPlayer());

            foreach (UnitToHire un in hireable)
            {
                bool exist = false;
                for (int i = 0; i < hireIm.Length; i++)
                {
                    if (hireIm[i].spriteName == un.AvatarName)
                    {
                        exist = true;
                    }
                }
                if (exist == false && n < hireIm.Length)
                {
                    hireIm[n].gameObject.SetActive(true);
                    hireIm[n].spriteName = un.AvatarName;
                    n++;
                }
            }
        }
    }

    public void CloseSquads()
    {

        SquadsToHire.SetActive(false);
    }

    /// <summary>
    /// Hides the squad hire panel, then shows the garrison icon if the garrison has units and one
    /// icon per visible human squad at this station. A garrison or named squad that is not full
    /// counts as hireable and gets its hire button. If nothing counts, the no-squads label is
    /// turned on.
    /// </summary>
    public void GetSquads()
    {
        Debug.Log("we are here");
        SquadsToHire.SetActive(false);
        bool NothingAvailable = true;
        // A lazy query: each ToArray below runs it again against the current squad list.
        IEnumerable<Squad> squadsHere = MapCore.Map.GetHumanPlayer().Squads.Where(x => x.IsVisible && x.CurrentStation == _context);

        if (_context.GetGarrison().Units.Count() > 0)
        {



            squadgar.gameObject.SetActive(true);
            squadgar.name = "icon-player-squad-guard";
            if (!_context.GetGarrison().IsFull)
            {
                NothingAvailable = false;

                squadgarhire.gameObject.SetActive(true);
            }
            else
            {
                squadgarhire.gameObject.SetActive(false);
            }
        }
        // Squad position i addresses the Squads and squadsIcons arrays directly, so they need an
        // entry for every squad that can stand here.
        for (int i = 0; i < squadsHere.ToArray().Count(); i++)
        {

            if (squadsHere.ToArray()[i].SquadName != SquadName.None)
            {
                if (!squadsHere.ToArray()[i].IsFull)
                {
                    NothingAvailable = false;
                    Squads[i].gameObject.SetActive(true);
                   
                    // The sprite name is the prefix plus the lowercase squad name; GoToHireMenu
                    // strips the prefix again to find the squad.
                    Squads[i].spriteName = "icon-player-squad-" + squadsHere.ToArray()[i].SquadName.ToString().ToLower();
                }
                else
                {
                    Squads[i].gameObject.SetActive(false);
                }
                squadsIcons[i].gameObject.SetActive(true);
               
                squadsIcons[i].spriteName = "icon-player-squad-" + squadsHere.ToArray()[i].SquadName.ToString().ToLower();
            }
        }
        if (NothingAvailable)
        {
            NoSquadsLabel.gameObject.SetActive(true);
        }

        squadgrid.Reposition();
    }

    /// <summary>
    /// Runs the close callback first if it is still set, then starts the map coroutine that selects
    /// this station's map point.
    /// </summary>
    public void OnButtonPressed()
    {
        if (_onClose != null)
        {
            _onClose();
        }

        MapCore.Map.StartCoroutine(MapCore.Map.OnlySelectMapPoint(_context.Position,true));
    }

    public void Cleanup()
    {
        _onClose = null;
        
    }
    /// <summary>
    /// Strips the icon prefix from the pressed sprite's name. A name containing 'guard' picks the
    /// first garrisoned squad at the station's map point; any other name picks the squad whose
    /// lowercase name equals the rest. The hire window is then shown with the station's units for
    /// hire.
    /// </summary>
    public void GoToHireMenu(UISprite hiresprite)
    {


        Station station = _context;

        Debug.Log("MAAAN"+hiresprite.spriteName.Replace("icon-player-squad-", string.Empty));

        if (hiresprite.spriteName.Replace("icon-player-squad-",string.Empty).Contains("guard"))
        {


            _selectedSquad = MapCore.Map.GetPoint(station.Index).Squads.Where(x => x.SquadType == SquadType.Garissoned).FirstOrDefault();
        }
        else
        {

            _selectedSquad = MapCore.Map.GetPoint(station.Index).Squads.Where(x => x.SquadName.ToString().ToLower() == hiresprite.spriteName.Replace("icon-player-squad-", string.Empty)).FirstOrDefault();

        }
        StationUnitsHire hire = MapCore.InterfaceManager.ShowInterface<StationUnitsHire>();
        if (hire != null && station != null)
        {
            hire.Initialize(station.GetUnitsForHire(),_selectedSquad);
            hire.UnitHire += OnUnitHired;
        }
    }

    public void OnHireUnitsClick()
    {

        SquadsToHire.SetActive(true);
    }

    private void SetSquads()
    {
        List<Squad> squadsHere = MapCore.Map.GetHumanPlayer().Squads;


        for (int i = 0; i < squadsHere.ToArray().Length; i++)
        {
            if (squadsHere.ToArray()[i].SquadName != SquadName.None)
            {
                for (int j = 0; j < Squads.Length; j++)
                {

                    if (Squads[j].spriteName == "icon-player-squad-" + squadsHere.ToArray()[i].SquadName.ToString().ToLower())
                    {
                        Squads[j].alpha = 1f;
                    }
                }


            }


        }

    }

    private void OnUnitHired(UnitData unit)
    {
        if (_selectedSquad == null)
        {
            return;
        }

        // The hired unit gets a fresh index before it joins the squad.
        unit.XmlData.PushIndex(MapCore.IndexGenerator.GenerateUnitIndex());

        _selectedSquad.AddNewUnit(unit);
        // Charged as a negative money delta equal to the hire cost at the unit's level, e.g. cost
        // 40 adds Money = -40.
        MapCore.Map.HumanPlayer.AddResourses(new ResourcesContainer { Food = 0, Money = -1 * unit.UnitOriginalData.HireCost[unit.Level] });
        GetSquads();
    }

    /// <summary>
    /// Polls the static flag set by the hire window; the first item whose Update sees it clears it,
    /// so only that item redraws its squads.
    /// </summary>
    void Update()
    {
        if (StationUnitsHire.hirewindowclosed == true)
        {
            StationUnitsHire.hirewindowclosed = false;
            GetSquads();
        }
    }

    #endregion
}
