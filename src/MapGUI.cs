/*
 * Drives the map screen's HUD. It keeps inspector-wired panels and buttons, binds to the human
 * player in SetToPlayer, and reacts to turn, squad and map-point events by toggling controls,
 * refreshing panels and opening windows through MapCore.InterfaceManager. Most large windows are
 * opened after CollapseIntefacesForWarlus reduces the HUD, and OnBigWindowClose restores it.
 * ShowInterface and HideInterface are coroutines that wait until the station frame and squad menu
 * finish refreshing. The static _humanPlayer must be set through SetToPlayer before methods that
 * read it, and the static needtorefreshsquads flag lets any code ask Update for a delayed squad
 * refresh.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// in-game GUI
/// </summary>
public class MapGUI : MonoBehaviour
{
	/// <summary>
	/// Becomes true once SetToPlayer has bound a non-null player; RefreshSquads does nothing until
	/// then.
	/// </summary>
	private bool _initialized;

	[SerializeField]
	private MapCameraControlls _mapCameraControlls;
	/// <summary>
	/// Read-only access to the inspector-assigned camera controller; SquadPositionChanged uses it
	/// to follow assault squads.
	/// </summary>
	public MapCameraControlls MapCameraControlls { get { return _mapCameraControlls; } }

	public StationFrameGui StationFrameGui;
	public ResourseInfoFrame ResourseInfoGui;
	public IndicatorGUI IndicatorGui;
	public UISquadMenu SquadMenu;
	public UIButton EndTurnButton;
	public UILabel EndTurnLabel;
	public UISprite TurnButtonSprite;
	public GameObject ArenaButton;
	public GameObject VaultButton;
	public UIButton MenuButton;
	public UIButton HelpButton;
	public UIButton ChatButton;
	public UIButton EyeButton;
	public UIButton EyeButtonExit;
	public UIButton DailyReportButton;
	public UIButton QuestButton;
	public UIButton NotebookButton;
	public TurnFrameGUI TurnFrameGui;
	public GameObject _questBubble;
	/// <summary>
	/// Visibility is driven by alpha (1 shown, 0 hidden) rather than by deactivation;
	/// CheckNewsBubble sets it, and EndTurn, OpenHelp, OpenNotebook and ShowFaction clear it.
	/// </summary>
	public UIWidget _newsBubble;

	/// <summary>
	/// Set once ShowInterface has auto-selected the Light squad on turn 1, so that selection
	/// happens only once per instance outside CampaignIndex 1.
	/// </summary>
	private bool firstenter;

	// server junk
	private Server server;

	/// <summary>
	/// Leaves server null when no object carries the Server tag.
	/// </summary>
	private void GetServer()
	{
		GameObject serverObj = GameObject.FindGameObjectWithTag("Server");

		// Server object might not be set up, for instance if playing the game in non-network mode
		if ( serverObj != null ) {

			// Get a reference to the server script - we will be using this to access center variables and RPCs
			server = serverObj.GetComponent<Server>();

		}
	}

	/// <summary>
	/// Runs before SetToPlayer. The chat button is hidden outside server builds and the vault
	/// button when CampaignIndex is 2; EyeVisionTrigger applies the same two rules when it restores
	/// the HUD.
	/// </summary>
	void Awake()
	{

		// server junk
		GetServer();

		// turn off chat button for not-server builds
		if (!Constants.IsServerVersion) ChatButton.gameObject.SetActive(false);

		if (MenuLoader.CampaignIndex == 2)
			VaultButton.gameObject.SetActive(false);

	}

	/// <summary>
	/// Hides the DontForgetToSave panel and reactivates the station frame.
	/// </summary>
	public void CloseDontForgetToSave()
	{
		DontForgetToSave.SetActive(false);
		StationFrameGui.gameObject.SetActive(true);
	}
	
	#region initialization

	/// <summary>
	/// Static, so it is shared by every MapGUI and readable by ShowBullets and ShowFood without an
	/// instance; it holds whichever player was last passed to SetToPlayer.
	/// </summary>
	static Player _humanPlayer = null;

	/// <summary>
	/// Returns the bound player's Money; requires SetToPlayer to have run first.
	/// </summary>
	public static float ShowBullets()
	{
		return _humanPlayer.Resources.Money;
	}

	public static float ShowFood()
	{
		return _humanPlayer.Resources.Food;
	}
	
	/// <summary>
	/// Binds the HUD to the given player, then brings quests, the window routine and the turn
	/// counter up to date for that player.
	/// </summary>
	public void SetToPlayer(Player player)
	{
		_humanPlayer = player;
		_humanPlayer.OnResourceChange += OnResourceChange;

		ResourseInfoGui.Initialize(_humanPlayer);
		if (_humanPlayer != null)
			_initialized = true;


		// When CampaignIndex is 1 the eye button is hidden; EyeVisionTrigger keeps the same rule
		// when it restores buttons.
		if (MenuLoader.CampaignIndex == 1)
		{
			this.EyeButton.gameObject.SetActive(false);
		}

		MapCore.QuestManager.FireActiveQuestsChanged();
		StartCoroutine( MapCore.InterfaceManager.ShowWindowRoutine() );
		// The stored turn 1 is shown as 0, while any later turn is shown as stored. For example,
		// turn 1 reads "<counter text> 0" and turn 3 reads "<counter text> 3".
		if (MapCore.QuestManager.DataContext.GetValue("turn") == 1)
		{
			EndTurnLabel.text = (GlobalSettings.Localization.LocalizeString("ui-turns-counter") + " " + 0);
		}
		else
		{
			EndTurnLabel.text = (GlobalSettings.Localization.LocalizeString("ui-turns-counter") + " " + MapCore.QuestManager.DataContext.GetValue("turn"));
		}
	}
	#endregion

	/// <summary>
	/// Enables controls only for a human player, then centres on that player's assault squad.
	/// </summary>
	public void OnPlayerTurnStart( Player player )
	{
		TurnFrameGui.Refresh( player );
		SetControllButtonsStatus( player.IsHuman );
		CentreateOnFirstSquad( player );
	}

	/// <summary>
	/// Does nothing for non-human players. It cancels any camera focus, then centres on the first
	/// Assault squad in list order. With no assault squad the camera stays where it is.
	/// </summary>
	private void CentreateOnFirstSquad( Player player )
	{
		if ( !player.IsHuman )
			return;

		this._mapCameraControlls.CancelFocus();
		var assault = player.Squads.FirstOrDefault( x => x.SquadType == SquadType.Assault );
		if ( assault != null )
			StartCoroutine( this._mapCameraControlls.CentrateOn( assault.SquadView.transform, false ) );
	}

	/// <summary>
	/// Switches all control buttons and the resource panel's button together. VaultButton and
	/// ArenaButton are plain GameObjects and are not touched here.
	/// </summary>
	public void SetControllButtonsStatus(bool isEnabled)
	{
		EndTurnButton.isEnabled = isEnabled;
		NotebookButton.isEnabled = isEnabled;
		QuestButton.isEnabled = isEnabled;
		DailyReportButton.isEnabled = isEnabled;
		MenuButton.isEnabled = isEnabled;
		HelpButton.isEnabled = isEnabled;
		this.EyeButton.isEnabled = isEnabled;
        ResourseInfoGui.SetButtonEnabled(isEnabled);
		ChatButton.isEnabled = isEnabled;
	}
	
	/// <summary>
	/// Restores Normal mode and waits for both panels to finish refreshing before updating the turn
	/// button, so the button reflects refreshed state. The market check and the quest bubble apply
	/// only on the human player's turn.
	/// </summary>
	public IEnumerator  ShowInterface()
	{
		StationFrameGui.SetMode(StationFrameGui.ViewMode.Normal);
        SquadMenu.SetMode(UISquadMenu.ViewMode.Normal);

        ResourseInfoGui.SetActive(true);
        ResourseInfoGui.SetButtonEnabled(true);

		yield return StartCoroutine(WaitForInterfaceRefresh());

		RefreshTurnButton();
        SquadMenu.Refresh();

        if (MapCore.Map.CurrentPlayer.IsHuman)
        {
			_humanPlayer.CheckMarket();
			SetQuestBubbleStatus(MapCore.QuestManager.SideQuests.Count > 0);
		}


		// Outside CampaignIndex 1, the Light squad is selected on turn 1 once per instance,
		// guarded by firstenter.
		if (MenuLoader.CampaignIndex != 1 && MapCore.QuestManager.DataContext.GetValue("turn") == 1 && !firstenter)
		{
			OnSquadClick(SquadName.Light);
			firstenter = true;
		}
		// In CampaignIndex 1, at tutorial count 10 with nothing selected, the Light squad is
		// selected every time this runs.
		if(MenuLoader.CampaignIndex == 1 && GlobalTutorial.tutorialcount == 10 && MapCore.Map.SelectedSquad == null)
		{
			OnSquadClick(SquadName.Light);
		}
	}

	/// <summary>
	/// Yields one frame at a time while either panel reports a refresh in progress; it finishes
	/// immediately if neither is busy.
	/// </summary>
	public IEnumerator WaitForInterfaceRefresh()
	{
        while (StationFrameGui.InRefresh || SquadMenu.RefeshInProgress)
            yield return null;
	}

	/// <summary>
	/// Disables controls before hiding panels, and hides the quest bubble only after the panels
	/// finish refreshing.
	/// </summary>
	public IEnumerator HideInterface()
	{
        SetControllButtonsStatus(false);

        StationFrameGui.SetMode(StationFrameGui.ViewMode.Hide);
		SquadMenu.SetMode(UISquadMenu.ViewMode.Hide);

        ResourseInfoGui.SetActive(false);
        ResourseInfoGui.SetButtonEnabled(false);

        yield return StartCoroutine(WaitForInterfaceRefresh());
		SetQuestBubbleStatus(false);
	}

	/// <summary>
	/// Refreshes global indicators and the squad menu once, then resets the diplomatic and squad
	/// indicators of each listed station. An empty list does only the first two steps.
	/// </summary>
	public void RefreshIndicators(List<Station> refreshStationList)
	{
		IndicatorGui.Refresh();
		SquadMenu.Refresh();
		foreach (var station in refreshStationList)
		{
			station.View.ResetStationDiplomaticIndicators();
			station.View.ResetSquadIndicators(null);
		}
	}

	/// <summary>
	/// Static flag that any code can set. Update consumes it by starting StartRefreshSquads and
	/// clearing it, so several sets before one Update cause a single delayed refresh.
	/// </summary>
	public static bool needtorefreshsquads;

	/// <summary>
	/// The end-turn button doubles as a deselect button. With a squad selected it only deselects
	/// and refreshes, and the turn does not end.
	/// </summary>
	public void EndTurn()
	{
		Server.canSendAnalyticsAndGlobalMessage = true;

		if(Server.metro1Online && Server.metro2Online)
		{
			CardsManager.CheckHackedPremiumUnitsInSquads();
		}

		if(MenuLoader.CampaignIndex == 1)
		{
			TutoralObject.DestroyObjects(true, true);
			GlobalTutorial.step9softlock = false;
		}

		if(MapCore.Map.SelectedSquad != null) { MapCore.Map.DeselectSquad(); this.StationFrameGui.Refresh(); SquadSelect();}
		else
		{
		// Playing "none" replaces the ButtonTurnAnim2 state that SquadPositionChanged may have
		// started.
		EndTurnButton.gameObject.GetComponent<Animator>().Play("none");
		// Open side quests raise a yes/no dialog, and the phase ends only through
		// OnButtonEndDecision. Without side quests the label is refreshed and the phase ends
		// immediately.
		if (MapCore.QuestManager.SideQuests.Count > 0)
		{
			var wnd = MapCore.InterfaceManager.ShowInterface<DialogWindowNGUI>(false);
			wnd.Initialize(string.Empty,
				GlobalSettings.Localization.LocalizeString("ui_journal_sidequest_alarm"),
				new string[]
				{
					GlobalSettings.Localization.LocalizeString("ui-no"),
					GlobalSettings.Localization.LocalizeString("ui-yes")
				});

			// The dialog reports the clicked button's text, which OnButtonEndDecision compares
			// with the localized yes label.
			wnd.OnButtonClick += OnButtonEndDecision;
		}
		else
		{
			EndTurnLabel.text = GlobalSettings.Localization.LocalizeString("ui-turns-counter") + " " +
			                    MapCore.QuestManager.DataContext.GetValue("turn");
			MapCore.Map.EndPlayerPhase();
		}
		_newsBubble.alpha = 0;
		}
	}

	/// <summary>
	/// Ends the phase only when the decision equals the localized "ui-yes" text, ignoring case. Any
	/// other text, including null, leaves the turn running.
	/// </summary>
	public void OnButtonEndDecision(string decision)
	{
		if (string.Equals(decision, GlobalSettings.Localization.LocalizeString("ui-yes"), System.StringComparison.InvariantCultureIgnoreCase))
		{
			MapCore.Map.EndPlayerPhase();
		}
	}

	public void OpenMenu()
	{
		MapCore.InterfaceManager.ShowInterface<MapMenuNGUI>(false);
	}

	/// <summary>
	/// Reduced HUD used while a large window is open: squad menu hidden, station frame without
	/// buttons, controls disabled. UnCollapseInterfacesForWarlus restores all three.
	/// </summary>
	public void CollapseIntefacesForWarlus()
	{
		SquadMenu.SetMode(UISquadMenu.ViewMode.Hide);
		StationFrameGui.SetMode(StationFrameGui.ViewMode.NoButtons);
		SetControllButtonsStatus(false);
	}
	
	public void UnCollapseInterfacesForWarlus()
	{
		SquadMenu.SetMode(UISquadMenu.ViewMode.Normal);
		StationFrameGui.SetMode(StationFrameGui.ViewMode.Normal);
		SetControllButtonsStatus(true);
	}

	/// <summary>
	/// Passes all five arguments unchanged to CardsAfterAll.Initialize.
	/// </summary>
	public void OpenCardAfterAll(string card1, string card2, float card3, bool zombiepack, bool hellfirepack)
	{
		CollapseIntefacesForWarlus();
		var wnd = MapCore.InterfaceManager.ShowInterface<CardsAfterAll>(false);
		wnd.Initialize(card1, card2, card3, zombiepack, hellfirepack);
	}

	public void OpenHealUnit(UnitCardsCollection unit)
	{
		CollapseIntefacesForWarlus();
		var wnd = MapCore.InterfaceManager.ShowInterface<HealUnitWindow>(false);
		wnd.Initialize(unit);
	}

	/// <summary>
	/// Collapses the HUD even if an arena window already exists, but creates and initializes one
	/// only when GetInterface returns null.
	/// </summary>
	public void OpenArena(bool aftermatch = false, bool winner = false)
	{
		CollapseIntefacesForWarlus();
		BaseInterface intfc = MapCore.InterfaceManager.GetInterface<ArenaWindowNGUI>();

		if(intfc == null)
		{
			var wnd = MapCore.InterfaceManager.ShowInterface<ArenaWindowNGUI>(false);
			wnd.Initialize(aftermatch, winner);
		}
	}
	
	/// <summary>
	/// Same pattern as OpenArena; fromarena is assigned after Initialize on a newly created window
	/// only.
	/// </summary>
	public void OpenCardShop(bool fromarena =  false)
	{
		CollapseIntefacesForWarlus();
		BaseInterface intfc = MapCore.InterfaceManager.GetInterface<CardsMarket>();

		if(intfc == null)
		{
			var wnd = MapCore.InterfaceManager.ShowInterface<CardsMarket>(false);
			wnd.Initialize();
			wnd.fromarena = fromarena;
		}

	}
	
	public void OpenCardsToSquads(float cardID, UnitCardsCollection unit)
	{
		CollapseIntefacesForWarlus();
		var wnd = MapCore.InterfaceManager.ShowInterface<CardsToSquads>(false);
		wnd.Initialize(unit);
	}

	public void OpenBunker()
	{
		CollapseIntefacesForWarlus();
		var wnd = MapCore.InterfaceManager.ShowInterface<BarrackWindowNGUI>(false);
		wnd.Initialize();
	}

	/// <summary>
	/// Calls SquadCleanUp on the squad manager before collapsing the HUD and opening the station
	/// window at position; firstTab may be null.
	/// </summary>
	public void OpenJournal( MapPoint position, string firstTab = null )
	{
        MapCore.Map.SquadManager.SquadCleanUp();
		CollapseIntefacesForWarlus();
		var wnd = MapCore.InterfaceManager.ShowInterface<StationWindowNGUI>( false );
		wnd.Initialize( position, firstTab );
	}

	/// <summary>
	/// Hides the quest bubble, then opens the quest overview in Preview mode with no quest passed.
	/// </summary>
	public void OnQuestPush()
	{
		SetQuestBubbleStatus(false);
		var wnd = MapCore.InterfaceManager.ShowInterface<QuestOverviewWindowNGUI>(false);
		wnd.Initialize(null, QuestInfoPanelNGUI.ViewType.Preview);
	}

	/// <summary>
	/// Opens the report with the human player's upkeep log and, unlike most openers, leaves the HUD
	/// uncollapsed.
	/// </summary>
	public void OpenDailyReport()
	{
		var wnd = MapCore.InterfaceManager.ShowInterface<NextDayWindowNGUI>(false);
		wnd.Initialize(MapCore.Map.HumanPlayer.UpkeepLog);
	}
	/// <summary>
	/// Tints each human squad named _oursquad gray when canmove is false and white otherwise.
	/// Squads without a view are skipped, and nothing happens before SetToPlayer.
	/// </summary>
	public void RefreshMapSquadsIndicators(SquadName _oursquad, bool canmove)
	{
		if (_humanPlayer != null)
		{
			foreach (var squad in _humanPlayer.Squads)
			{
				if (squad.SquadName == _oursquad)
				{
					if (!canmove)
					{
						if (squad.SquadView != null)
						{
							squad.SquadView.SquadIconT.color = Color.gray;
						}
					}
					else
					{
						if (squad.SquadView != null)
						{
							squad.SquadView.SquadIconT.color = Color.white;
						}
					}
				}
			}
		}
	}
	
	public void ChatTrigger()
	{
		server.ChatTrigger();
	}

	/// <summary>
	/// Toggles the overview mode tracked by eyetrigger. Entering hides every HUD control, shows the
	/// exit button and blocker, stores and deselects the selected squad, and hides squad views.
	/// Leaving restores buttons under the same campaign and build rules as Awake and SetToPlayer.
	/// </summary>
	public void EyeVisionTrigger()
	{
		var stations = MapCore.Map.Stations;
		if (!eyetrigger)
		{
			eyetrigger = true;
			EyeButtonExit.gameObject.SetActive(true);
			EyeBlocker.gameObject.SetActive(true);
			SetQuestBubbleStatus(false);
			VaultButton.SetActive(false);
			ArenaButton.SetActive(false);
			ResourseInfoGui.gameObject.SetActive(false);
			HelpButton.gameObject.SetActive(false);
			QuestButton.gameObject.SetActive(false);
			NotebookButton.gameObject.SetActive(false);
			EndTurnButton.gameObject.SetActive(false);
			MenuButton.gameObject.SetActive(false);
			SquadMenu.gameObject.SetActive(false);
			ChatButton.gameObject.SetActive(false);
			EyeButton.gameObject.SetActive(false);
			if (MapCore.Map.SelectedSquad != null)
			{
				selectedsquad = MapCore.Map.SelectedSquad;
				MapCore.Map.DeselectSquad();
			}
			
			// Stations receive the same EyeTrigger call on both entry and exit.
			foreach (var station in stations)
			{
				station.View.EyeTrigger();
			}

			foreach (var squad in _humanPlayer.Squads)
			{
				if (squad.SquadView != null)
				{
					squad.SquadView.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			eyetrigger = false;
			EyeButtonExit.gameObject.SetActive(false);
			EyeBlocker.gameObject.SetActive(false);
			ResourseInfoGui.gameObject.SetActive(true);
			VaultButton.SetActive(MenuLoader.CampaignIndex != 2);
			ArenaButton.SetActive(true);
			HelpButton.gameObject.SetActive(true);
			QuestButton.gameObject.SetActive(true);
			NotebookButton.gameObject.SetActive(true);
			EndTurnButton.gameObject.SetActive(true);
			MenuButton.gameObject.SetActive(true);
			SquadMenu.gameObject.SetActive(true);
			ChatButton.gameObject.SetActive(Constants.IsServerVersion);
			EyeButton.gameObject.SetActive(MenuLoader.CampaignIndex != 1);

			foreach (var station in stations)
			{
				station.View.EyeTrigger();
			}

			foreach (var squad in _humanPlayer.Squads)
			{
				if (squad.SquadView != null)
				{
					squad.SquadView.gameObject.SetActive(true);
				}

				// Reselection matches by SquadName, so whichever current squad has the stored name
				// is selected.
				if (selectedsquad != null)
				{
					if (squad.SquadName == selectedsquad.SquadName)
					{
						MapCore.Map.SelectSquad(squad);
					}
				}
			}
			// Cleared so that a later exit, entered with nothing selected, reselects nothing.
			selectedsquad = null;
		}
	}

	public void OpenHelp()
	{
		CollapseIntefacesForWarlus();
		var wnd = MapCore.InterfaceManager.ShowInterface<GlobalHelpNGUI>(false);
		wnd.Initialize();
		_newsBubble.alpha = 0;
	}

	/// <summary>
	/// In CampaignIndex 1 this clears tutorial objects and step9softlock, the same steps EndTurn
	/// runs.
	/// </summary>
	public void OpenNotebook()
	{
		if(MenuLoader.CampaignIndex == 1)
		{
			TutoralObject.DestroyObjects(true, true);
			GlobalTutorial.step9softlock = false;
		}

		CollapseIntefacesForWarlus();
		var wnd = MapCore.InterfaceManager.ShowInterface<NotebookWindowNGUI>(false);
		wnd.Initialize();
		_newsBubble.alpha = 0;
	}

	/// <summary>
	/// Opens the notebook initialized with the player of the given faction.
	/// </summary>
	public void ShowFaction(Faction faction)
	{
		CollapseIntefacesForWarlus();
		var wnd = MapCore.InterfaceManager.ShowInterface<NotebookWindowNGUI>(false);
		var player = MapCore.Map.GetPlayer(faction);
		_newsBubble.alpha = 0;
		wnd.Initialize(player);
	}
	
	public void OnBigWindowClose()
	{
		SquadMenu.Refresh();
		UnCollapseInterfacesForWarlus();
	}

	void OnResourceChange(ResourcesContainer resourcesContainer)
	{
	}

	/// <summary>
	/// Outside CampaignIndex 1, every click is forwarded to the indicators and refreshes the
	/// station frame. In CampaignIndex 1 a click is forwarded only when the tutorial count and
	/// point index match one of three pairs (2/83, 45/167, 62/166); the first and third pairs also
	/// clear step9softlock. For example, clicking point 83 at count 3 does nothing.
	/// </summary>
	public void MapPointSelect(MapPoint mapPoint)
	{
		if (MenuLoader.CampaignIndex != 1)
		{
			IndicatorGui.OnMapPointClick(mapPoint);
			StationFrameGui.Refresh();
		}

		if (MenuLoader.CampaignIndex == 1)
		{
			if (GlobalTutorial.tutorialcount == 2 && mapPoint.Index == 83)
			{
				GlobalTutorial.step9softlock = false;
				IndicatorGui.OnMapPointClick(mapPoint);
				StationFrameGui.Refresh();
			}

			if (GlobalTutorial.tutorialcount == 45 && mapPoint.Index == 167)
			{
				IndicatorGui.OnMapPointClick(mapPoint);
				StationFrameGui.Refresh();
			}

			if (GlobalTutorial.tutorialcount == 62 && mapPoint.Index == 166)
			{
				GlobalTutorial.step9softlock = false;
				IndicatorGui.OnMapPointClick(mapPoint);
				StationFrameGui.Refresh();
			}
		}
	}

	

	/// <summary>
	/// Refreshes panels and indicators for any player. On a human turn it then highlights map
	/// points with showOthers for a selected squad, or removes the highlight and uncentres the
	/// camera when none is selected.
	/// </summary>
	public void SquadSelect()
	{
		StationFrameGui.Refresh();
        SquadMenu.Refresh();

		RefreshTurnButton();
		IndicatorGui.Refresh();
        
		if (!MapCore.Map.CurrentPlayer.IsHuman)
			return;

		if (MapCore.Map.SelectedSquad != null)
			StartCoroutine(IndicatorGui.HighlightMapPoints(showOthers: true));
		else
		{
			IndicatorGui.HideMapPointHightLight();
			StartCoroutine(_mapCameraControlls.UnCentrate());
		}
	}

	/// <summary>
	/// Called when the position of any squad in the game has been changed
	/// </summary>
	public void SquadPositionChanged(Squad squad, bool isLeaving)
	{
		var selectedSquad = MapCore.Map.SelectedSquad;
		var squads = MapCore.Map.Squads;
		// Any assault squad, not only the selected one, makes the camera follow it while leaving
		// and stop following once it arrives.
		if (squad != null && squad.SquadType == SquadType.Assault)
		{
			if (isLeaving)
			{
				MapCameraControlls.FocusOnTarget(squad.SquadView.transform);
			}
			else
			{
				MapCameraControlls.CancelFocus();
			}
		}

		// if selected squad should be hided while in transit between stations
		if (selectedSquad != null && selectedSquad == squad && selectedSquad.Player.IsHuman)
		{
			if (isLeaving)
			{
				// need to hide marker on current map point
				squad.SquadView.ClearMarkers();
				IndicatorGui.HideMapPointHightLight();
			}
			else
			{
				StationFrameGui.Refresh();
				// On arrival, a squad that can still move gets its highlights back. Otherwise the
				// scan below runs and the squad is deselected.
				if (squad.CanMove)
				{
					StartCoroutine(IndicatorGui.HighlightMapPoints(true));
				}
				else
				{
					// anyCanMove becomes 1 if any squad on the map with a name can still move. If none can,
					// the end-turn button switches to its end label and animation.
					int anyCanMove = 0;
					for (int i = 0; i < squads.Count; i++)
					{
						if (squads[i].CanMove == true && squads[i].SquadName != SquadName.None)
						{
							Debug.Log(squads[i].SquadName);
							anyCanMove = 1;
						}
					}

					if (anyCanMove == 0)
					{
						EndTurnLabel.text = GlobalSettings.Localization.LocalizeString("ui-turns-end");
						EndTurnButton.gameObject.GetComponent<Animator>().Play("ButtonTurnAnim2");
					}

					// Deselects the arrived squad whether or not other squads can still move.
					MapCore.Map.DeselectSquad();
				}
			}
		}
		else if (selectedSquad != null && selectedSquad == squad && !isLeaving)
		{
			// Reached when a selected squad of a non-human player arrives; only the camera focus
			// is cancelled.
			this.MapCameraControlls.CancelFocus();
		}
	}

	/// <summary>
	/// Shows a cross rotated 45 degrees while a squad is selected, matching EndTurn's deselect
	/// behaviour, and an unrotated skip icon otherwise. RefreshSquads then refreshes the squad menu
	/// again once initialized.
	/// </summary>
	public void RefreshTurnButton()
	{
        SquadMenu.Refresh();

		if (MapCore.Map.SelectedSquad != null)
		{
			TurnButtonSprite.transform.eulerAngles = new Vector3(0, 0 , 45);
			TurnButtonSprite.spriteName = ("ui-icon-cross");

		}
		else
		{
			TurnButtonSprite.transform.eulerAngles = new Vector3(0, 0, 0);
			TurnButtonSprite.spriteName = ("ui-icon-skip");
		}
		RefreshSquads();
	}

	/// <summary>
	/// Resets squad indicators on the point's station only if it has a view; diplomatic indicators
	/// are reset only when the owner's faction is Hero. The station frame refreshes only when this
	/// point is the selected one.
	/// </summary>
	public void RefreshMapPoint(MapPoint mapPoint)
	{
		var station = mapPoint.GetStation();
		if (station != null && station.View != null)
		{
			station.View.ResetSquadIndicators(null);
			if (station.Owner.Faction == Faction.Hero)
				station.View.ResetStationDiplomaticIndicators();
		}

		if (MapCore.Map.SelectedMapPoint == mapPoint)
			StationFrameGui.Refresh();
	}

	/// <summary>
	/// Guarded by _initialized, so refreshes requested before SetToPlayer, including the delayed
	/// one from Update, do nothing.
	/// </summary>
	public void RefreshSquads()
	{
		if ( !_initialized )
			return;

		SquadMenu.Refresh();
		IndicatorGui.Refresh();
	}

	/// <summary>
	/// True while overview mode from EyeVisionTrigger is active; selectedsquad holds the squad
	/// deselected on entry until exit.
	/// </summary>
	public bool eyetrigger;
	Squad selectedsquad;
	public GameObject EyeBlocker;
	public GameObject DontForgetToSave;
	public void CheckAndSelectSquads(MapPoint point)
	{
		// Ignored in overview mode. The first visible squad at the point's station wins; garrisons are
		// not map squads. If its name is None, the method returns without selecting, even when another
		// squad is there.
		if (!eyetrigger)
		{
			IEnumerable<Squad> squads = _humanPlayer.Squads.Where(x => x.IsVisible && x.Movable);

			// The Where result is a deferred query: Count() and each ToArray() evaluate it again,
			// and the order follows _humanPlayer.Squads.
			for (int i = 0; i < squads.Count(); i++)
			{
				if (squads.ToArray()[i].CurrentStation == point.GetStation())
				{
					if (squads.ToArray()[i].SquadName != SquadName.None)
					{
						OnSquadClick(squads.ToArray()[i].SquadName);
					}

					return;
				}
			}
		}
	}

	/// <summary>
	/// Picks the first visible human squad with that name. It selects the squad, plays its boss's
	/// Selected sound, calls RememberUserOrhtoSize and centres on it. An unknown or hidden name
	/// does nothing.
	/// </summary>
	public void OnSquadClick(SquadName squadName)
	{
		Squad pressedSquad = _humanPlayer.Squads.FirstOrDefault(x => x.IsVisible && x.SquadName == squadName);
		
		if ( pressedSquad != null)
		{
				MapCore.MapCamera.CancelFocus();
				MapCore.Map.SelectSquad(pressedSquad);
				Persistant.Sounds.PlayAbstractUnitSound( pressedSquad.GetBoss, UnitSounds.Selected);
				_mapCameraControlls.RememberUserOrhtoSize();
				StartCoroutine( _mapCameraControlls.CentrateOn(pressedSquad.SquadView.transform, true) );

			// In CampaignIndex 1, tutorial count 2 restarts TutoralObject from 2, and count 44
			// destroys tutorial objects with different flags.
			if (MenuLoader.CampaignIndex == 1)
			{
				if (GlobalTutorial.tutorialcount == 2)
				{
					TutoralObject.DestroyObjects(false, false);
					TutoralObject.startwith = 2;
					TutoralObject.alreadystarted = false;
				}

				if (GlobalTutorial.tutorialcount == 44)
				{
					TutoralObject.DestroyObjects(true, false);
				}
			}
		}	
	}

	public void SetQuestBubbleStatus( bool isVisible )
	{
		_questBubble.gameObject.SetActive( isVisible );
	}

	/// <summary>
	/// Adds one newline-terminated line when news exists and one when an unviewed upkeep log shows
	/// at least one station with constructed buildings. With no lines, the bubble is hidden.
	/// </summary>
	public void CheckNewsBubble()
	{
		List<News> actualNews = MapCore.NewsManger.GetActualNews();
		string messages = string.Empty;

		if (actualNews.Count > 0)
		{
			messages += GlobalSettings.Localization.LocalizeString("notebook-bubble-news-available") + '\n';
		}

		if (_humanPlayer.UpkeepLog.Viewed == false)
		{
			if (_humanPlayer.UpkeepLog.StationUpkeepLogs.Any(x => x.ConstructedBuildings.Count > 0))
			{
				messages += GlobalSettings.Localization.LocalizeString("notebook-bubble-construction-compleated") + '\n';
			}
		}

		if (!string.IsNullOrEmpty(messages))
		{
			UILabel textBubble = _newsBubble.GetComponentInChildren<UILabel>();
			// Drops the final newline. For example, both conditions true give "A\nB\n", which is
			// shown as "A\nB".
			messages = messages.Remove(messages.Length - 1, 1);
			textBubble.text = messages;
			_newsBubble.alpha = 1;
		}
		else
		{
			_newsBubble.alpha = 0;
		}

	}

	/// <summary>
	/// Waits 0.3 seconds of scaled game time, so a change made during layout settles before the
	/// refresh.
	/// </summary>
	IEnumerator StartRefreshSquads()
	{
		yield return new WaitForSeconds(0.3f);
		RefreshSquads();
	}

	/// <summary>
	/// Starts at most one delayed refresh per set of the static flag, because the flag is cleared
	/// in the same frame.
	/// </summary>
	void Update()
	{
		if (needtorefreshsquads)
		{
			StartCoroutine(StartRefreshSquads());
			needtorefreshsquads = false;
		}
	}
}
