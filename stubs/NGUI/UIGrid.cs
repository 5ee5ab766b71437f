// Stand-in for NGUI's layout containers (UIGrid, UITable, UIScrollView): plain placement of active children.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;

    /// <summary>Places the active children in one row, cellWidth apart, in child order.</summary>
    public void Reposition()
    {
        int index = 0;
        foreach (var child in ActiveChildren(transform))
            child.localPosition = new Vector3(index++ * cellWidth, 0, 0);
    }

    internal static IEnumerable<Transform> ActiveChildren(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
            if (parent.GetChild(i).gameObject.activeSelf)
                yield return parent.GetChild(i);
    }
}

public class UITable : MonoBehaviour
{
    /// <summary>Places the active children in one column, each below the previous by its widget height (100 without one).</summary>
    public void Reposition()
    {
        float y = 0;
        foreach (var child in UIGrid.ActiveChildren(transform))
        {
            child.localPosition = new Vector3(0, y, 0);
            var widget = child.gameObject.Find(typeof(UIWidget)) as UIWidget;
            y -= widget != null ? widget.height : 100;
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition()
    {
        transform.localPosition = Vector3.zero;
    }
}
