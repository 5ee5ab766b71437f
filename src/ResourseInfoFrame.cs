/*
 * Shows the player's money on the bullets label and the food, subscribing to resource changes in
 * Initialize and redrawing both labels on each change.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The human's bullets and food, with the frame's buttons.
/// </summary>
public class ResourseInfoFrame : MonoBehaviour
{
    #region fields

    [SerializeField]
    private UIPanel _panel;

    [SerializeField]
    private UILabel _bullets;

    [SerializeField]
    private UILabel _food;

    [SerializeField]
    private List<UIButton> _buttons;

    #endregion

    #region methods

    public void Initialize(Player player)
    {
        player.OnResourceChange += ShowResources;
        ShowResources(player.Resources);
    }

    public void SetButtonEnabled(bool isEnabled)
    {
        foreach (UIButton button in _buttons)
        {
            button.isEnabled = isEnabled;
        }
    }

    public void SetActive(bool isActive)
    {
        // Hiding works through the panel alpha, so the objects stay active and the labels keep
        // updating.
        _panel.alpha = isActive ? 1f : 0f;
    }

    private void ShowResources(ResourcesContainer resources)
    {
        // Money is the value shown on the bullets label.
        _bullets.text = resources.Money.ToString();
        _food.text = resources.Food.ToString();
    }

    #endregion
}
