// Stand-in for NGUI's NGUITools: adding children under a parent and destroying.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Instantiates the prefab under the parent with local position zero, no rotation, scale one and the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = Object.Instantiate(prefab);
        if (go != null && parent != null)
            Attach(go, parent);
        return go;
    }

    /// <summary>A Transform or GameObject: its object leaves its parent and is destroyed; another component: just it.</summary>
    public static void Destroy(Object obj)
    {
        if (!obj)
            return;
        if (obj is Transform t)
            obj = t.gameObject;
        if (obj is GameObject go)
            go.transform.parent = null;
        Object.Destroy(obj);
    }

    static void Attach(GameObject go, GameObject parent)
    {
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }
}
