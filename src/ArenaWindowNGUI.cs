using UnityEngine;

/// <summary>
/// The arena; after a match it shows the result.
/// </summary>
public class ArenaWindowNGUI : BaseInterface
{
    [SerializeField]
    private UILabel _result;

    protected override bool IsBigWindow
    {
        get { return true; }
    }

    public void Initialize(bool aftermatch, bool winner)
    {
        _result.gameObject.SetActive(aftermatch);
        _result.text = GlobalSettings.Localization.LocalizeString(winner ? "arena-victory" : "arena-defeat");
    }
}
