using System;
using UnityEngine;

/// <summary>
/// A unit's portrait; it can be clicked and, where allowed, dragged to a DragAnchor.
/// </summary>
public class UnitAvatar : MonoBehaviour
{
    #region fields

    [SerializeField]
    private UISprite _portrait;
    [SerializeField]
    private UIProgressBar _health;
    [SerializeField]
    private UILabel _caption;

    #endregion

    #region properties

    public UnitData Unit { get; private set; }

    public bool CanDrag { get; private set; }

    #endregion

    public event Action<GameObject> Click;

    #region methods

    /// <summary>
    /// The caption under the portrait, e.g. a hire price; none when null.
    /// </summary>
    public void Initialize(UnitData unit, bool showHealth, string caption = null)
    {
        Unit = unit;
        _portrait.spriteName = unit.UnitOriginalData.AvatarName;
        _health.gameObject.SetActive(showHealth);
        _health.value = (float)unit.Health / unit.MaxHealth;
        _caption.text = caption ?? string.Empty;
    }

    public void SetDrag(bool canDrag)
    {
        CanDrag = canDrag;
    }

    /// <summary>
    /// NGUI click.
    /// </summary>
    private void OnClick()
    {
        if (Click != null)
        {
            Click(gameObject);
        }
    }

    #endregion
}
