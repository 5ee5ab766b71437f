using System;
using UnityEngine;

/// <summary>
/// A place that unit avatars are dropped on.
/// </summary>
public class DragAnchor : MonoBehaviour
{
    /// <summary>
    /// The dropped avatar, the anchor of the column it came from, and this anchor.
    /// </summary>
    public event Action<GameObject, DragAnchor, DragAnchor> OnDragIn;

    #region methods

    public void ClearActions()
    {
        OnDragIn = null;
    }

    /// <summary>
    /// NGUI drop of a dragged object here; only avatars that may be dragged count.
    /// </summary>
    private void OnDrop(GameObject dragged)
    {
        UnitAvatar avatar = dragged.GetComponentInChildren<UnitAvatar>();
        if (avatar.CanDrag && OnDragIn != null)
        {
            OnDragIn(dragged, avatar.transform.parent.GetComponent<EchelonGUI>().Anchor, this);
        }
    }

    #endregion
}
