/*
 * Fills a station page for the human player: the units of the human's squads here, the units for
 * hire with their cost, and selectors for the squad a hire goes to. Clicks reach UnitSelected as a
 * UnitContext, and selector changes set CurrentSquadName. Refresh rebuilds the page after Cleanup,
 * so each avatar keeps a single click handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The units of the human's squads at a station and the units it offers for hire, with the squad
/// that hires go to.
/// </summary>
public class UIPageStationUnits : UIPaperPage<Station>
{
    #region fields

    /// <summary>
    /// Receives the clicked unit: Dismiss for a squad unit, Hire for an offered one.
    /// </summary>
    public Action<UnitContext> UnitSelected;

    [SerializeField]
    private List<UnitAvatar> _squadUnits;
    [SerializeField]
    private List<UnitAvatar> _hireUnits;
    [SerializeField]
    private List<UISelector> _targets;

    /// <summary>
    /// Parallel to _targets: the selector at index i stands for the name at index i, which
    /// OnTargetChanged relies on.
    /// </summary>
    private List<SquadName> _targetNames;
    private SelectionGroup _targetGroup;

    #endregion

    #region properties

    /// <summary>
    /// The squad picked as the hire target.
    /// </summary>
    public SquadName CurrentSquadName { get; private set; }

    #endregion

    #region methods

    protected override void OnInitialized(Station station)
    {
        // Takes the human squads here that are visible, plus the human garrison even when hidden,
        // in SquadName order, so their units are listed squad by squad.
        List<Squad> squads = station.Position.Squads.Where(x => x.Player.IsHuman && (x.IsVisible || x.SquadType == SquadType.Garissoned)).OrderBy(x => x.SquadName).ToList();
        FillAvatars(_squadUnits, squads.SelectMany(x => x.Units).ToList(), true, OnSquadUnitClick);
        FillAvatars(_hireUnits, station.GetUnitsForHire(), false, OnHireUnitClick);

        // Hires go to the garrison, a squad here or, while assault squads may be added, a new squad
        // under a free name.
        IEnumerable<SquadName> names = new[] { SquadName.GarissonHuman }.Concat(squads.Select(x => x.SquadName));
        // Assault has the value of Normal, so this counts every visible non-garrison human squad
        // against the cap.
        if (MapCore.Map.HumanPlayer.Squads.Count(x => x.SquadType == SquadType.Assault && x.IsVisible) < Constants.MaxAssaultSquadPerPlayer)
        {
            names = names.Concat(MapCore.Map.SquadManager.GetUnusedNames());
        }
        // Example: a Heavy squad here and an unused Light give GarissonHuman, Heavy, Light, which
        // sort by enum value to Light, Heavy, GarissonHuman.
        _targetNames = names.Distinct().OrderBy(x => x).ToList();
        if (!_targetNames.Contains(CurrentSquadName))
        {
            // GarissonHuman is always in the list, so index 0 exists; a previous choice that is
            // still offered is kept across Refresh.
            CurrentSquadName = _targetNames[0];
        }
        _targetGroup = new SelectionGroup();
        for (int i = 0; i < _targets.Count; i++)
        {
            // Names beyond the selector count get no selector and cannot be picked.
            _targets[i].gameObject.SetActive(i < _targetNames.Count);
            if (i < _targetNames.Count)
            {
                _targets[i].GetComponent<UISprite>().spriteName = "icon-player-squad-" + _targetNames[i].ToString().ToLower();
                _targets[i].PushSelectionGroup(_targetGroup);
                _targets[i].Enabled = true;
                _targets[i].Selected = _targetNames[i] == CurrentSquadName;
            }
        }
        _targetGroup.SelectionChanged = OnTargetChanged;
    }

    private void FillAvatars(List<UnitAvatar> avatars, List<UnitData> units, bool showHealth, Action<GameObject> onClick)
    {
        for (int i = 0; i < avatars.Count; i++)
        {
            avatars[i].gameObject.SetActive(i < units.Count);
            if (i < units.Count)
            {
                // showHealth also picks the label: squad units show none, and offered units show
                // their hire cost for their level.
                avatars[i].Initialize(units[i], showHealth, showHealth ? null : units[i].UnitOriginalData.HireCost[units[i].Level].ToString());
                avatars[i].Click += onClick;
            }
        }
    }

    private void OnTargetChanged(UISelector selector)
    {
        CurrentSquadName = _targetNames[_targets.IndexOf(selector)];
    }

    private void OnSquadUnitClick(GameObject avatar)
    {
        UnitSelected(new UnitContext { Unit = avatar.GetComponent<UnitAvatar>().Unit, Action = UnitAction.Dismiss });
    }

    /// <summary>
    /// A unit the human cannot pay for carries "no_money".
    /// </summary>
    private void OnHireUnitClick(GameObject avatar)
    {
        UnitData unit = avatar.GetComponent<UnitAvatar>().Unit;
        var context = new UnitContext { Unit = unit, Action = UnitAction.Hire };
        // Example: with 40 money and a cost of 50, the unit is marked no_money, but the context is
        // still sent.
        if (MapCore.Map.HumanPlayer.Resources.Money < unit.UnitOriginalData.HireCost[unit.Level])
        {
            context.Errors.Add("no_money");
        }
        UnitSelected(context);
    }

    public void Refresh()
    {
        Cleanup();
        Initialize(Context);
    }

    public override void Cleanup()
    {
        foreach (UnitAvatar avatar in _squadUnits)
        {
            avatar.Click -= OnSquadUnitClick;
        }
        foreach (UnitAvatar avatar in _hireUnits)
        {
            avatar.Click -= OnHireUnitClick;
        }
        _targetGroup.SelectionChanged = null;
    }

    #endregion
}
