using UnityEngine;

/// <summary>
/// A clickable item that its selection group selects alone.
/// </summary>
public class UISelector : MonoBehaviour
{
    #region fields

    [SerializeField]
    private GameObject _highlight;

    private bool _selected;
    private SelectionGroup _group;

    #endregion

    #region properties

    public bool Selected
    {
        get { return _selected; }
        set
        {
            _selected = value;
            _highlight.SetActive(value);
        }
    }

    /// <summary>
    /// A disabled selector ignores clicks.
    /// </summary>
    public bool Enabled { get; set; }

    #endregion

    #region methods

    public void PushSelectionGroup(SelectionGroup group)
    {
        _group = group;
        group.AddSelector(this);
    }

    public void Select()
    {
        if (!Enabled || Selected)
        {
            return;
        }
        Selected = true;
        _group.Select(this);
    }

    /// <summary>
    /// NGUI click.
    /// </summary>
    private void OnClick()
    {
        Select();
    }

    #endregion
}
