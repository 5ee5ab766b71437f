using UnityEngine;

/// <summary>
/// A page of a journal paper, whatever its context.
/// </summary>
public abstract class UIPaperPageBase : MonoBehaviour
{
    /// <summary>
    /// Ends the page's work when it is left.
    /// </summary>
    public abstract void Cleanup();
}
