/*
 * Runs a boss event screen fed by the server. AddBossToGame splits the server's boss string into
 * CurrentBoss entries, and Prepare turns them into one attacking squad for the wild faction while
 * gathering the human player's mobile, non-garrisoned squads as defenders; GoToBattle passes both
 * to the battle manager at map point 666 and spends a try. Static fields hold state between
 * battles: when _showMegaBossResult is set, Update reports megabossdamage, asks for the
 * leaderboard and opens the result panel, whose countdown keeps the start button off while
 * waitcount runs down. SetLeaders turns the leaderboard reply into a ranked list.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;


public class MegaBoss : MonoBehaviour
{
	public Server server;
	public UILabel NewTryLabel;
	public UIPanel MegaBossBenefit;
	public UILabel MegaBossBenefitLabel;
	public UIPanel MegaBossResult;
	public UILabel LeaderBord;
	public UILabel CurrentDamage;
	public UIButton StartButton;
	
	/// <summary>
	/// Index of the unit flagged as main boss, set in Prepare; if several are flagged, the last one
	/// wins.
	/// </summary>
	public static int mainbossindex;

	/// <summary>
	/// Sent to the server by Update and shown through Math.Abs, so a negative value shows as its
	/// size.
	/// </summary>
	public static int megabossdamage;
	/// <summary>
	/// Static, so the benefit window is filled and shown at most once while the program runs.
	/// </summary>
	public static bool playerhavebenefit;
	
	public static bool PlayerInBattle;
	public static bool _showMegaBossResult;
	
	/// <summary>
	/// Seconds left before the start button comes back; NewTryCountCor counts it down.
	/// </summary>
	public static int waitcount;
	/// <summary>
	/// Tries left; GoToBattle takes one each time, and at zero or below the result panel keeps the
	/// start button disabled.
	/// </summary>
	public static int tryindex = 50;

	private string _bossstring;
	/// <summary>
	/// Set false by GoToBattle; from then on Update hides this panel every frame and AddBossToGame
	/// ignores new boss data.
	/// </summary>
	public static bool _showMegaBossButton=true;
	public UISprite bossicon;
	public UISprite bossiconResult;
	public UILabel BossGroupName;
	public UILabel bosshealth;
	public UILabel LastUserHit;
	public UILabel WaitCountLabel;

	private Player bossplayer;
	private Player Human;
	/// <summary>
	/// Filled by AddBossToGame and read by Prepare, so Prepare must not run before a boss string
	/// has been parsed.
	/// </summary>
	private CurrentBoss[] bosssquad;
	
	private Squad attackSquad;
	private Squad defendSquad;
	
	private List<Squad> preselectedAttackers;
	private List<Squad> preselectedDefenders;
	
	private MapPoint _mappoint;
	
	private void Start()
	{
		// The handlers run whenever the server raises these events, so the screen reacts to boss
		// data, leaderboard replies and benefit notices without polling.
		server.OnRecieveMegaBoss += AddBossToGame;
		server.OnRecieveBossLeaderBoard += SetLeaders;
		server.OnRecieveMegaBossBenefit += PlayerHaveBossBenefit;
	}
	/// <summary>
	/// The placeholders are replaced in the label's own text, so a second pass would find none; the
	/// flag also keeps the benefit from being saved again. {1} takes userbenefitforboss and {0} the
	/// final place, and the benefit is stored under "megabossbenefit".
	/// </summary>
	void PlayerHaveBossBenefit()
	{
		if(!playerhavebenefit)
		{
			MegaBossResult.alpha=0f;
			playerhavebenefit = true;
			string _benefittext = MegaBossBenefitLabel.text;
			_benefittext = _benefittext.Replace("{1}",Convert.ToString(Server.userbenefitforboss));
			_benefittext = _benefittext.Replace("{0}",Convert.ToString(Server.userbenefitforbossfinalplace));
			MegaBossBenefitLabel.text = _benefittext;
			
			PlayerPrefs.SetInt("megabossbenefit",Server.userbenefitforboss);
			PlayerPrefs.Save();
			
			MegaBossBenefit.alpha=1f;
		}
	}
	public void CloseBenefitWindow()
	{
		MegaBossBenefit.alpha=0f;
	}
	/// <summary>
	/// Each run shows waitcount, lowers it by one if nonzero, waits a second and starts itself
	/// again while it is above zero. With waitcount 3 the label reads 2, 1, 0 over three seconds
	/// and the button is re-enabled after the third; with 0 it waits one second and re-enables.
	/// </summary>
	IEnumerator NewTryCountCor()
	{
		WaitCountLabel.text = waitcount.ToString();
		if(waitcount!=0)
		{
			StartButton.enabled=false;
			StartButton.state = UIButtonColor.State.Disabled;
			waitcount--;
			WaitCountLabel.text = waitcount.ToString();
		}
		yield return new WaitForSeconds(1f);
		if(waitcount>0)
		StartCoroutine(NewTryCountCor());
		else
		{
			StartButton.enabled=true;
			StartButton.state = UIButtonColor.State.Normal;
		}
	}
	public void ShowMegaBossResult()
	{
		string _trytext = GlobalSettings.Localization["ui_boss_chooseyour"];
		_trytext = _trytext.Replace("{0}",tryindex.ToString());
		NewTryLabel.text = _trytext;

		MegaBossResult.alpha=1f;
		LastUserHit.text = Math.Abs(megabossdamage).ToString();
		// With no tries left the countdown is skipped and the button stays disabled.
		if(tryindex>0)
			StartCoroutine(NewTryCountCor());
		else
			StartButton.enabled=false;
	}
	public void CloseMegaBossResult()
	{
		MegaBossResult.alpha=0f;
	}
	/// <summary>
	/// Does nothing until the map's SquadManager exists. Each boss unit is built from the database
	/// entry named by its sysname with its xp and health, then added to a squad owned by the wild
	/// faction at point 666; the main boss also sets mainbossindex and the health label.
	/// </summary>
	public void Prepare()
	{
		if (MapCore.Map.SquadManager != null)
		{

			bossplayer = MapCore.Map.GetPlayer(Faction.Wild);
			preselectedAttackers = new List<Squad>();
			preselectedDefenders = new List<Squad>();
			
			
			_mappoint = new MapPoint();
			// The first squad of a fresh MapPoint, if it has any, is dropped.
			if(_mappoint.Squads.Count()>0)
			_mappoint.Squads.RemoveRange(0, 1);
			
			attackSquad = MapCore.Map.SquadManager.NewSquadForMegaBoss(bossplayer, MapCore.Map.GetPoint(666), SquadType.Assault, null, null);
			
			
			for(int i = 0; i<bosssquad.Length; i++)
			{
				UnitXMLData _tempUnitData = new UnitXMLData(GameCore.DataBase.Units[bosssquad[i].bosssysname], bosssquad[i].bossxp,true, null);
				UnitData _tempUnit = new UnitData(_tempUnitData, null, bosssquad[i].bosshealth);
				if(bosssquad[i].mainboss)
				{
					mainbossindex = _tempUnit.Index;
					bosshealth.text = _tempUnit.Health.ToString();
				}
				attackSquad.AddNewUnit(_tempUnit, -1);
			}
			preselectedAttackers.Add(attackSquad);


			Human = MapCore.Map.GetHumanPlayer();
			foreach (var item in Human.Squads)
			{
				if(item.SquadType!=SquadType.Garissoned && item.CanMove == true)           //add only mobile human squads
				preselectedDefenders.Add(item);
			}
			// The boss panel is shown only once both squad lists are ready.
			GetComponent<UIPanel>().alpha=1f;
		}
	}
	public void GoToBattle()
	{
		// preselectedDefenders is created only in Prepare, so this needs Prepare to have run; with
		// no mobile squads the player gets the "ui_boss_freshmeat" message instead of a battle.
		if(preselectedDefenders.Count>0)
		{
			MegaBossResult.alpha=0f;
			_showMegaBossButton=false;
			tryindex--;
			_mappoint = MapCore.Map.GetPoint(666);
			StartCoroutine(MapCore.Map.BattleManager.HandleMegaBossPhase(attackSquad, preselectedDefenders, _mappoint));
		}
		else
			server.accmag.ActivateConfirmPanel(false, GlobalSettings.Localization["ui_boss_freshmeat"], true);
	}
	/// <summary>
	/// Acts only in scene index 2 and while the boss button is still shown.
	/// </summary>
	void AddBossToGame()
	{
		if(Application.loadedLevel==2)
		if(_showMegaBossButton)
		{
			_bossstring = server.BossString;
			
			string[] separators = new string[]{"$"};	
			string[] boss = _bossstring.Split(separators, StringSplitOptions.None);
			// Field 1 is the unit count and field 2 the group name; each unit then takes six
			// fields starting at field 3: sysname, icon, health, time, xp and the main-boss flag.
			int _squadcount = Convert.ToInt32(boss[1]);
			BossGroupName.text = boss[2];
			bosssquad = new CurrentBoss[_squadcount];
			// The six positions move up by 6 before every unit after the first, so unit 0 reads
			// fields 3 to 8, unit 1 fields 9 to 14, unit 2 fields 15 to 20.
			int[] _indexes = new int[6] { 3,4,5,6,7,8 };
			for(int i = 0; i<bosssquad.Length; i++)
			{
				CurrentBoss _newunit = new CurrentBoss();
				if(i>0)
				{
					for(int j = 0; j<_indexes.Length; j++)
					{
						_indexes[j] +=6;
					}
				}
				_newunit.bosssysname = boss[_indexes[0]];
				_newunit.bossicon = boss[_indexes[1]];
				_newunit.bosshealth = Convert.ToInt32(boss[_indexes[2]]);
				_newunit.bosstime = Convert.ToInt32(boss[_indexes[3]]);
				_newunit.bossxp = Convert.ToInt32(boss[_indexes[4]]);
				Debug.Log(boss[_indexes[5]]);
				// Convert.ToBoolean accepts only "True" or "False" text, in any letter case, and
				// throws otherwise.
				_newunit.mainboss = Convert.ToBoolean(boss[_indexes[5]]);
				if(_newunit.mainboss)
				{
					// The main boss supplies the icon for both panels and the health shown.
					bossicon.spriteName = _newunit.bossicon;
					bossiconResult.spriteName = bossicon.spriteName;
					bosshealth.text =_newunit.bosshealth.ToString();
				}
				bosssquad[i]=_newunit;
			}
			// Prepare is called only after bosssquad is filled, then the leaderboard is asked for.
			Prepare();
			server.infomag.GetBossLeaderBoard();
		}
	}
	/// <summary>
	/// Field 0 is a name, odd fields are damage values kept as absolute numbers, and the other even
	/// fields are names wrapped in color markup; at most 15 of each are kept. For "A$120$B$-300"
	/// the pairs are A with 120 and B with 300.
	/// </summary>
	public void SetLeaders()
	{
		string _bossleaderstring= server.BossLeaderBoardString;
		string[] _fields;
		string[] _userstring = new string[15];
		double[] _userdamage= new double[15];
		string[] separators = new string[]{"$"};	
		_fields = _bossleaderstring.Split(separators, StringSplitOptions.None);
		int[] _indexes = new int[15];
		int _damagecount =0;
		int _namecount=0;
		for(int i = 0; i<_fields.Length; i++)
		{
			
			if(i==0)
			{
				_userstring[_namecount] = _fields[i];
				_namecount++;
			}
			else
			if(i%2!=0)
			{
				if(_damagecount<15)
				{
					_userdamage[_damagecount] = Math.Abs(Convert.ToDouble(_fields[i]));
					_damagecount++;
				}
			}
			else
			{
				if(_namecount<15)
				{
					_userstring[_namecount] = "[c][397D02]"+_fields[i]+"[-][/c]";
					_namecount++;
				}
			}
		}
		// Sorting by damage carries the names along, and reversing both gives descending order.
		// The example above yields B's colored name with 300 in row 1 and A with 120 in row 2,
		// then thirteen rows with no name and damage 0 from the unused slots.
		Array.Sort(_userdamage, _userstring);
		Array.Reverse(_userdamage);
		Array.Reverse(_userstring);
		for(int i=0; i<_userstring.Length; i++)
		{
			_userstring[i] = (i+1)+". "+_userstring[i]+": "+_userdamage[i]+Environment.NewLine;
		}

		LeaderBord.text = ConvertStringArrayToString(_userstring);
	}
	/// <summary>
	/// Joins with no separator, since each row already ends with a newline.
	/// </summary>
	public string ConvertStringArrayToString(string[] array)
    {
        StringBuilder builder = new StringBuilder();
        foreach (string value in array)
        {
            builder.Append(value);
        }
        return builder.ToString();
    }
	private void Update()
	{
		if(_showMegaBossResult)
		{
			// Clearing the flag first gives one report per setting of the flag.
			_showMegaBossResult = false;
			server.infomag.SendBossHit(megabossdamage);
			server.infomag.GetBossLeaderBoard();
			ShowMegaBossResult();
		}
		if(!_showMegaBossButton)
			GetComponent<UIPanel>().alpha=0f;
	}
}
