using UnityEngine;

/// <summary>
/// Shows whose turn it is.
/// </summary>
public class TurnFrameGUI : MonoBehaviour
{
    [SerializeField]
    private UILabel _label;

    public void Refresh(Player player)
    {
        _label.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateFactionNameKey(player.Faction));
    }
}
