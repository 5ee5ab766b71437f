/*
 * Fills a unit card from a UnitContext: level, icon, health, combat stats, resistances, movement
 * type, experience bar, story text, and an action button set up for hire, dismiss or read-only.
 * Only the first entry in the context's error list decides whether that button is enabled, what
 * error text shows, and whether a click runs the action or opens the "NotEnoughBullets" interface.
 * Start finds the object tagged "Server". When the card was opened without back, Start also shows
 * premium coins and the boost price. A boost buys an item through the server, and its success
 * handler adds 1000 exp and redraws the card with Refresh. A hire click raises UnitHire at once,
 * while a dismiss click raises UnitDismiss only after a yes/no dialog; Cleanup drops both
 * delegates and the server handlers.
 */
using System.Globalization;
using UnityEngine;

public class TabUnitInfo : MonoBehaviour
{
	[SerializeField]
	private UILabel _level;

	[SerializeField]
	private UISprite _icon;

	[SerializeField]
	private UILabel _health;

	[SerializeField]
	private UILabel _initiative;

	[SerializeField]
	private UILabel _evasion;

	[SerializeField]
	private UILabel _accuracy;

	[SerializeField]
	private UILabel _actionPoints;

	[SerializeField]
	private UILabel _resPhysical;

	[SerializeField]
	private UILabel _resFire;

	[SerializeField]
	private UILabel _resLigtning;

	[SerializeField]
	private UILabel _resPoison;

	[SerializeField]
	private UILabel _movementType;

	[SerializeField]
	private UILabel _exp;

	[SerializeField]
	private UIProgressBar _expProgressBar;

	[SerializeField]
	private UILabel _story;

	[SerializeField]
	private UIButton _actionButton;

	[SerializeField]
	private UILabel _actionButtonText;

	[SerializeField]
	private UILabel _actionButtonError;

	[SerializeField]
	private UISprite _actionButtonSprite;

	/// <summary>
	/// Set by OnInitialized and read by GetServer and the action switch; when true, the boost
	/// button is never hidden and no coins are requested.
	/// </summary>
	bool windowwithback = false;

	public UIButton _boostButton;

	public UILabel _boostLabel;

	/// <summary>
	/// Raised by ActionButtonClick for Hire; subscribers come from outside and are cleared in
	/// Cleanup.
	/// </summary>
	public System.Action<UnitData> UnitHire;

	public System.Action<UnitData> UnitDismiss;

	private UnitContext _contextArg;

	public GameObject Gold;
	public GameObject Silver;
	public GameObject Zombie;
	public GameObject HellFire;

	private Server server;
	public UILabel PremCoins;

	/// <summary>
	/// Set to false only when the first error contains "no_money"; then the button stays clickable
	/// but opens the "NotEnoughBullets" interface instead of running the action.
	/// </summary>
	private bool _canhire = true;

	void Start()
	{
		// GetServer reads windowwithback, so whether it asks for the coins depends on whether
		// OnInitialized has already run when Start fires.
		GetServer();
	}

	public void OnInitialized(UnitContext arg, bool back = false)
	{
		windowwithback = back;
		_contextArg = arg;
		var unit = arg.Unit;
		// The four checks are separate substring matches, so a name containing several keywords
		// turns on each matching marker; any match hides the action button.
		if (unit.Name.Contains("gold"))
		{
			Gold.SetActive(true);
			_actionButton.gameObject.SetActive(false);
		}
		if (unit.Name.Contains("silver"))
		{
			Silver.SetActive(true);
			_actionButton.gameObject.SetActive(false);
		}
		if (unit.Name.Contains("zombie"))
		{
			Zombie.SetActive(true);
			_actionButton.gameObject.SetActive(false);
		}
		if (unit.Name.Contains("hellfire"))
		{
			HellFire.SetActive(true);
			_actionButton.gameObject.SetActive(false);
		}
		_level.text = GlobalSettings.Localization ["ui-level"] + " " + unit.Level.ToString(CultureInfo.InvariantCulture);
		_icon.spriteName = unit.UnitOriginalData.AvatarName.ToLower();
		// Health shows as current over maximum, e.g. "35 / 50".
		_health.text = string.Format("{0} / {1}", unit.Health, unit.MaxHealth);
		_initiative.text = unit.Initiative.ToString(CultureInfo.InvariantCulture);
		_evasion.text = unit.Evasion.ToString(CultureInfo.InvariantCulture) + "%";
		_accuracy.text = unit.Accuracy.ToString(CultureInfo.InvariantCulture) + "%";

		FillResistance(_resPhysical, unit.PhysicResistance);
		FillResistance(_resFire, unit.FireResistance);
		FillResistance(_resLigtning, unit.LightningResistance);
		FillResistance(_resPoison, unit.PoisonResistance);

		_movementType.text = GlobalSettings.Localization[Constants.Strings.CreateMovementKey(unit.MovementType)];

		FillExp(_exp, _expProgressBar, unit);

		_story.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateUnitStoryKey(unit));
		switch (arg.Action)
		{
		case UnitAction.Hire:
                // For Hire, the boost button is hidden unless the card was opened with back.
                if (!windowwithback)
                {
                    _boostButton.gameObject.SetActive(false);
                }
			_actionButtonText.text = GlobalSettings.Localization.LocalizeString ("ui_button_hire");
			_actionButtonSprite.spriteName = "ui-panel-green";
			break;
		case UnitAction.Dismiss:
                // For dismiss and read-only, the boost button stays visible if the card has back
                // or the human player owns the unit.
                if (!windowwithback && !MapCore.Map.GetHumanPlayer().HaveUnit(unit))
                {
                    _boostButton.gameObject.SetActive(false);
                }
			_actionButtonText.text = GlobalSettings.Localization.LocalizeString ("ui_button_dismiss");
			_actionButtonSprite.spriteName = "ui-panel-red";
			break;

		case UnitAction.ReadOnly:
                if (!windowwithback && !MapCore.Map.GetHumanPlayer().HaveUnit(unit))
                {
                    _boostButton.gameObject.SetActive(false);
                }
			_actionButton.gameObject.SetActive (false);
			_actionButtonError.gameObject.SetActive(false);
			break;
		}
		// Only Errors[0] is read; any later errors are ignored.
		if (arg.Errors != null && arg.Errors.Count > 0) {
			_actionButton.isEnabled = false;
			string error = arg.Errors [0];
			string localizeFaction = string.Empty;
			// Error format is key, then '*', then a Faction member name; the part after '*' must
			// parse as a Faction or Enum.Parse throws, and the key alone is what gets localized.
			if (error.StartsWith("no_reputation_for_hire")) {
				string[] split = error.Split (new char[] { '*' },System.StringSplitOptions.RemoveEmptyEntries);
				error = split [0];
				localizeFaction = " " + GlobalSettings.Localization.LocalizeString (GlobalSettings.CreateFactionNameKey((Faction)System.Enum.Parse(typeof(Faction),split [1])));
				_actionButtonError.text = GlobalSettings.Localization.LocalizeString (error) + localizeFaction;
			}
			// The no_money case is a substring match, so it undoes the disabling above: the button
			// is enabled again and no error text shows.
			if (error.Contains("no_money")) {
				_canhire = false;
				_actionButton.isEnabled = true;
				_actionButtonError.text = string.Empty;
			} else {
				_canhire = true;
				_actionButtonError.text = GlobalSettings.Localization.LocalizeString (error) + localizeFaction;
			}
		} else {
            _actionButton.isEnabled = true;
			_actionButtonError.text = string.Empty;
		}
	}

	void GetServer()
	{
		// The boost button needs the server with or without back; only the coins wait for no back.
		var g = GameObject.FindGameObjectWithTag("Server");
		if (g != null)
		{
			server = g.GetComponent<Server>();
		}
		// The server lookup above runs either way; if no tagged object exists, nothing here runs
		// and the label keeps its old text.
		if (!windowwithback)
		{
			if (g != null)
			{
				// The cached static count shows at once, then a fresh request is sent;
				// SetCoinsTabUnit updates the label on the reply and unsubscribes itself.
				server.OnRecieveUserCoins += SetCoinsTabUnit;
				PremCoins.text = Server.useronlinecoins.ToString();
				server.infomag.GetUserCoins();
				if (_boostLabel != null)
				{
                    string label = GlobalSettings.Localization["ui-buy-exp"];

                    // The localized text's "{0}" is replaced with the boost price from the
                    // purchase manager.
                    label = label.Replace("{0}", server.purchasemag.GetPrice(Metro2033Product.BoostExp).ToString());
					_boostLabel.text = label;
				}

			}
		}

	}

	/// <summary>
	/// Redraws what an exp gain can change; movement type, story and button state stay as
	/// OnInitialized set them.
	/// </summary>
	void Refresh()
	{
		FillExp(_exp, _expProgressBar, _contextArg.Unit);
		_level.text = GlobalSettings.Localization ["ui-level"] + " " + _contextArg.Unit.Level.ToString(CultureInfo.InvariantCulture);
		_icon.spriteName = _contextArg.Unit.UnitOriginalData.AvatarName.ToLower();
		_health.text = string.Format("{0} / {1}", _contextArg.Unit.Health, _contextArg.Unit.MaxHealth);
		_initiative.text = _contextArg.Unit.Initiative.ToString(CultureInfo.InvariantCulture);
		_evasion.text = _contextArg.Unit.Evasion.ToString(CultureInfo.InvariantCulture) + "%";
		_accuracy.text = _contextArg.Unit.Accuracy.ToString(CultureInfo.InvariantCulture) + "%";

		FillResistance(_resPhysical, _contextArg.Unit.PhysicResistance);
		FillResistance(_resFire, _contextArg.Unit.FireResistance);
		FillResistance(_resLigtning, _contextArg.Unit.LightningResistance);
		FillResistance(_resPoison, _contextArg.Unit.PoisonResistance);
	}

	private void SetCoinsTabUnit()
	{
		PremCoins.text = Server.useronlinecoins.ToString();
		server.OnRecieveUserCoins -= SetCoinsTabUnit;
	}

	/// <summary>
	/// This runs once per successful purchase. It re-requests the coin count, grants 1000 exp and
	/// redraws the card.
	/// </summary>
	private void BoostExpSuccessfull()
	{
        if (GoogleAnalyticsV4.instance)
        {
            GoogleAnalyticsV4.instance.LogEvent("User with id: " + GoogleAnalytics.id,
                                  "Successfully buy product: BoostExp",
                                  string.Empty, 0);
        }
        // The coin reply reaches SetCoinsTabUnit, which BoostExp attached before buying.
        server.infomag.GetUserCoins();
		_contextArg.Unit.AddExp(1000);
		Refresh();
	}

	public void BoostExp()
	{
		// Each handler is attached once, however often the user clicks. The success handler stays
		// attached until Cleanup, so each purchase that succeeds grants its exp once.
		server.OnRecieveUserCoins -= SetCoinsTabUnit;
		server.OnRecieveUserCoins += SetCoinsTabUnit;
		server.OnRecievePurchaseItemSuccessfull -= BoostExpSuccessfull;
		server.OnRecievePurchaseItemSuccessfull += BoostExpSuccessfull;
		// The purchase result arrives later through the server events attached above.
		server.infomag.BuyItem(Metro2033Product.BoostExp);
	}

	/// <summary>
	/// topLevel is one more than the threshold count, and level L reads XpLvls[L-1]. With 3
	/// thresholds, a level 2 unit with 150 exp and XpLvls[1]=300 shows "150 / 300" and 0.5. At
	/// level 4 with 900 exp, the denominator is the current exp, so it shows "900 / 900" and a full
	/// bar.
	/// </summary>
	private void FillExp(UILabel exp, UIProgressBar progress, UnitData unit)
	{
		var currentExp = unit.XmlData.Exp;
		var topLevel = unit.UnitOriginalData.XpLvls.Count + 1;
		int nextLevelXp = currentExp;
		if (unit.Level < topLevel)
		{
			nextLevelXp = unit.UnitOriginalData.XpLvls[unit.Level - 1];
		}
		exp.text = string.Format("{0} / {1}", currentExp, nextLevelXp);
		progress.value = (float)currentExp / nextLevelXp;
	}

	private void FillResistance(UILabel label, float value)
	{
		// The cast truncates toward zero, so -12.7 shows "-12%"; zero counts as positive and gets
		// the positive colour.
		label.text = (int)value + "%";
		if (value < 0)
		{
			label.color = ColorPalet.Instance.JournalColors.NegativeIncome;
		}
		else
		{
			label.color = ColorPalet.Instance.JournalColors.PositiveIncome;
		}
	}

	public void ActionButtonClick()
	{
		if (_canhire)
		{
			// ReadOnly matches no case, so a click does nothing.
			switch (_contextArg.Action)
			{
			case UnitAction.Hire:
				if (UnitHire != null)
				{
					UnitHire(_contextArg.Unit);
				}
				break;
			case UnitAction.Dismiss:
				WaitForConfurm();
				break;
			}
		}
		else
		{
			MapCore.InterfaceManager.ShowInterface("NotEnoughBullets");
		}
	}

	public void WaitForConfurm()
	{
        var dialog = MapCore.InterfaceManager.ShowInterface<DialogWindowNGUI>(false);
		string confurmString = GlobalSettings.Localization.LocalizeString("ui-yes");
		dialog.Initialize(string.Empty, GlobalSettings.Localization.LocalizeString("dilog_window_confurm"), 
		                    GlobalSettings.Localization.LocalizeString("ui-no"), confurmString);

		// The dialog passes back the clicked button's text; only a case-insensitive match with the
		// localized "yes" raises UnitDismiss.
		dialog.OnButtonClick += delegate(string confurmation) {
			if (confurmation.Equals(confurmString, System.StringComparison.InvariantCultureIgnoreCase)) {
				if (UnitDismiss != null) {
					UnitDismiss(_contextArg.Unit);
				}
			}
		};
	}

	/// <summary>
	/// Dropping subscribers stops a discarded card from calling back into the journal tab, and
	/// detaching from the server stops it from acting on later replies.
	/// </summary>
	public void Cleanup()
	{
		UnitHire = null;
		UnitDismiss = null;
		if (server != null)
		{
			server.OnRecieveUserCoins -= SetCoinsTabUnit;
			server.OnRecievePurchaseItemSuccessfull -= BoostExpSuccessfull;
		}
	}

}
