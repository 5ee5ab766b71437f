using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A column of unit avatars (a squad or an echelon) with the anchor they are dropped on.
/// </summary>
public class EchelonGUI : MonoBehaviour
{
    #region fields

    [SerializeField]
    private DragAnchor _anchor;

    private readonly List<UnitAvatar> _units = new List<UnitAvatar>();

    #endregion

    #region properties

    public DragAnchor Anchor
    {
        get { return _anchor; }
    }

    public List<UnitAvatar> Units
    {
        get { return _units; }
    }

    public bool HasUnits
    {
        get { return _units.Count > 0; }
    }

    #endregion

    #region methods

    public void Initialize()
    {
        GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// The avatar leaves the column it is in for this one.
    /// </summary>
    public void AddUnit(UnitAvatar avatar)
    {
        avatar.transform.parent.GetComponent<EchelonGUI>()._units.Remove(avatar);
        avatar.transform.SetParent(transform, false);
        _units.Add(avatar);
    }

    /// <summary>
    /// Drops the avatars destroyed meanwhile and lays the rest out again.
    /// </summary>
    public void ShuffleUnits()
    {
        _units.RemoveAll(x => x == null);
        GetComponent<UIGrid>().Reposition();
    }

    public void Clear()
    {
        foreach (UnitAvatar avatar in _units)
        {
            Destroy(avatar.gameObject);
        }
        _units.Clear();
    }

    #endregion
}
