using UnityEngine;

/// <summary>
/// One side of the journal: it holds one paper at a time.
/// </summary>
public class PaperController : MonoBehaviour
{
    #region fields

    private GameObject _paper;

    #endregion

    #region methods

    /// <summary>
    /// Replaces the paper with a new one from the prefab Resources "Papers/<T>".
    /// </summary>
    public T OpenPaper<T>() where T : Component
    {
        ClosePaper();
        _paper = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("Papers/" + typeof(T).Name));
        return _paper.GetComponent<T>();
    }

    public void ClosePaper()
    {
        if (_paper != null)
        {
            Destroy(_paper);
            _paper = null;
        }
    }

    #endregion
}
