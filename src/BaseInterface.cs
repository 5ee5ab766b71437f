using System.Collections;
using UnityEngine;

/// <summary>
/// A window that an InterfaceManager shows.
/// </summary>
public class BaseInterface : MonoBehaviour
{
    public InterfaceManager Manager { get; set; }

    /// <summary>
    /// Windows that MapGUI opens after CollapseIntefacesForWarlus give the HUD back when they close.
    /// </summary>
    protected virtual bool IsBigWindow
    {
        get { return false; }
    }

    public virtual IEnumerator Close()
    {
        if (Manager != null)
        {
            Manager.RemoveInterface(this);
        }
        Destroy(gameObject);
        if (IsBigWindow)
        {
            MapCore.Map.MapGui.OnBigWindowClose();
        }
        yield break;
    }

    public virtual void OnButtonBackPush()
    {
        StartCoroutine(Close());
    }
}
