/*
 * A big window whose label gets the localized help text when Initialize is called.
 */
using UnityEngine;

public class GlobalHelpNGUI : BaseInterface
{
    [SerializeField]
    private UILabel _text;

    protected override bool IsBigWindow
    {
        get { return true; }
    }

    public void Initialize()
    {
        _text.text = GlobalSettings.Localization.LocalizeString("help-text");
    }
}
