using UnityEngine;

/// <summary>
/// The player's account panel: the confirmation or notice window.
/// </summary>
public class AccountsManager : MonoBehaviour
{
    #region fields

    [SerializeField]
    private UIPanel _confirmPanel;

    [SerializeField]
    private UILabel _confirmLabel;

    [SerializeField]
    private GameObject _confirmButtons;

    #endregion

    #region properties

    /// <summary>
    /// Saves made to the server slot, counted 0..8.
    /// </summary>
    public static int savecount { get; set; }

    #endregion

    #region methods

    /// <summary>
    /// Shows (active) or hides the panel with the text; a confirmation shows its yes/no buttons, a
    /// notice does not.
    /// </summary>
    public void ActivateConfirmPanel(bool confirm, string text, bool active)
    {
        _confirmLabel.text = text;
        _confirmButtons.SetActive(confirm);
        _confirmPanel.alpha = active ? 1f : 0f;
    }

    #endregion
}
