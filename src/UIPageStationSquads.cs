/*
 * Squad-arrangement page for a station. Each human squad there that is visible or garrisoned gets
 * a row of avatars, ordered by squad name. Free slots up to the assault-squad limit get newly
 * generated squads with faded icons. Dragging moves avatar views between rows, but the real squads
 * change only when AssignSquads compares each row with its squad, which Cleanup and Refresh run.
 * Clicking an avatar selects it, and the selection raises OnUnitSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPageStationSquads : UIPaperPage<Station>
{
	public Action<UnitData> OnUnitSelected;

	[SerializeField]
	private List<EchelonGUI> _squadViews;

	[SerializeField]
	private List<SquadIcon> _squadIcons;

	[SerializeField]
	private UnitAvatar _portaitPrefab;

	[SerializeField]
	private List<DragAnchor> _squadDragContainers;

	private SelectionGroup _selectionGroup;

	private Station _station;

	protected override void OnInitialized(Station station)
	{
		_selectionGroup = new SelectionGroup();
		_station = station;
		// Ordering ties row i to squad i, so _squadViews and _squadIcons must have entries for
		// every squad plus the free assault slots.
		var squads = station.Position.Squads.Where(x => x.Player.IsHuman && (x.IsVisible || x.SquadType == SquadType.Garissoned)).OrderBy(x => x.SquadName).ToList();
		int k = -1;
		for (int i = 0; i < squads.Count; i++)
		{
			_squadViews[i].gameObject.SetActive(true);
			_squadIcons[i].Initialize(squads[i]);
			_squadIcons[i].Sprite.alpha = 1f;
			foreach (var unit in squads[i].Units)
			{
				var avatar = NGUITools.AddChild(_squadViews[i].gameObject, _portaitPrefab.gameObject).GetComponent<UnitAvatar>();
				avatar.transform.localScale = _portaitPrefab.transform.localScale;
				_squadViews[i].AddUnit(avatar);
				// Dragging is allowed only for units that can still move this turn.
				avatar.SetDrag(unit.XmlData.CanMoveThisTurn);
				avatar.Initialize(unit, true);
				var avatarSelector = avatar.GetComponent<UISelector>();
				avatarSelector.Enabled = true;
				avatarSelector.PushSelectionGroup(_selectionGroup);
				avatar.Click += AvatarOnClick;
			}
			_squadViews[i].Initialize();
			k = i;
		}
		// Example: a limit of 3 and 1 visible assault squad gives 2 free rows. k is the last
		// filled row, so k++ starts right after it, or at row 0 when there are no squads.
		var assaultSquadAvailable = Constants.MaxAssaultSquadPerPlayer - MapCore.Map.HumanPlayer.Squads.Count(x => x.SquadType == SquadType.Assault && x.IsVisible);
		k++;
		for (int i = k; i < k + assaultSquadAvailable; i++)
		{
			var squad = MapCore.Map.SquadManager.GenerateNewSquad(MapCore.Map.HumanPlayer, _station.Position, SquadType.Assault);
			_squadViews[i].gameObject.SetActive(true);
			_squadIcons[i].Sprite.alpha = 0.3f;
			_squadIcons[i].Initialize(squad);
			_squadViews[i].Initialize();
		}
		foreach (var dragContainer in _squadDragContainers)
		{
			dragContainer.OnDragIn += UnitDragged;
		}
		_selectionGroup.SelectionChanged += UnitSelected;
	}

	private void AvatarOnClick(GameObject avatar)
	{
		var selector = avatar.GetComponent<UISelector>();
		if (selector != null)
		{
			selector.Select();
		}
	}

	private void UnitSelected(UISelector selector)
	{
		var avatar = selector.GetComponent<UnitAvatar>();
		if (avatar == null || (avatar != null && avatar.Unit == null))
		{
			return;
		}
		if (OnUnitSelected != null)
		{
			OnUnitSelected(avatar.Unit);
		}
	}

	private void UnitDragged(GameObject avatar, DragAnchor oldAnchor, DragAnchor newAnchor)
	{
		var oldSquad = _squadViews.FirstOrDefault(x => x.Anchor == oldAnchor);
		var newSquad = _squadViews.FirstOrDefault(x => x.Anchor == newAnchor);
		// A full target row refuses the avatar, but icon alpha and shuffling still run; an icon is
		// fully opaque for the garrison or a row with units.
		if (newSquad != null && newSquad.Units.Count < Constants.MaxSquadCapacity)
		{
			newSquad.AddUnit(avatar.GetComponentInChildren<UnitAvatar>());
		}
		var newSquadIcon = _squadIcons[_squadViews.IndexOf(newSquad)];
		var oldSquadIcon = _squadIcons[_squadViews.IndexOf(oldSquad)];
		newSquadIcon.Sprite.alpha = newSquadIcon.SquadName == SquadName.GarissonHuman || newSquad.HasUnits ? 1f : 0.3f;
		oldSquadIcon.Sprite.alpha = oldSquadIcon.SquadName == SquadName.GarissonHuman || oldSquad.HasUnits ? 1f : 0.3f;
		foreach (var squad in _squadViews)
		{
			squad.ShuffleUnits();
		}
	}

	public void AssignSquads()
	{
		for (int i = 0; i < _squadViews.Count; i++)
		{
			if (_squadIcons[i].Squad == null)
			{
				continue;
			}
			var squad = _squadIcons[i].Squad;
			var unitsBefore = squad.Units;
			// Sets are compared on UnitData: squad {A,B} with row {B,C} removes A and adds C.
			var remove = unitsBefore.Except(_squadViews[i].Units.Select(x => x.Unit)).ToList();
			var add = _squadViews[i].Units.Select(x => x.Unit).Except(unitsBefore).ToList();
			foreach (var rem in remove)
			{
				squad.RemoveUnit(rem, false);
			}
			foreach (var a in add)
			{
				squad.AddNewUnit(a);
			}
			// A squad still not visible after the comparison is ended with DieHard before
			// SquadCleanUp.
			if (!squad.IsVisible)
			{
				squad.DieHard();
			}
		}
		MapCore.Map.SquadManager.SquadCleanUp();
	}

	public void OnUnitDelete(UnitData unitData)
	{
		foreach (var squad in _squadViews)
		{
			var avatars = squad.Units;
            if (avatars == null || avatars.Count <1)
                continue;
			var avatar = avatars.FirstOrDefault(x => x.Unit == unitData);
			if (avatar != null)
			{
				var uiSelector = avatar.GetComponent<UISelector>();
				if (uiSelector != null)
				{
					// The selector leaves the group before its object is destroyed.
					_selectionGroup.DeleteSelector(uiSelector);
				}
				DestroyImmediate(avatar.gameObject);
				squad.ShuffleUnits();
				break;
			}
		}
		for (int i = 0; i < _squadIcons.Count; i++)
		{
			// After removal, every icon's alpha is recomputed the same way as after a drag.
			_squadIcons[i].Sprite.alpha = _squadIcons[i].SquadName == SquadName.GarissonHuman || _squadViews[i].HasUnits ? 1f : 0.3f;
		}
	}

	public void Refresh()
	{
		Cleanup();
		Initialize(_station);
	}

	public override void Cleanup()
	{
		_selectionGroup.SelectionChanged = null;
		// The rows are committed to the squads before the rows are cleared, because AssignSquads
		// reads the rows' units.
		AssignSquads();
		MapCore.Map.MapGui.RefreshSquads();
		foreach (var squad in _squadViews)
		{
			squad.Clear();
			squad.gameObject.SetActive(false);
		}
		foreach (var dragContainer in _squadDragContainers)
		{
			// OnInitialized attaches UnitDragged again, so the containers' actions are cleared
			// here.
			dragContainer.ClearActions();
		}
		OnUnitSelected = null;
	}
}
