using UnityEngine;

/// <summary>
/// A list item that a window fills and clears; a cleared item is hidden until it is filled again.
/// </summary>
public class ControlledUIObject : MonoBehaviour
{
    public virtual void Clear()
    {
        gameObject.SetActive(false);
    }
}
