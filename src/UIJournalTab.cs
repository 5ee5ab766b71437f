using UnityEngine;

/// <summary>
/// A journal tab: its left paper, in the scene, shows the context; the right paper is opened on demand.
/// </summary>
public abstract class UIJournalTab<TLeft, TArg> where TLeft : Component
{
    #region fields

    private readonly PaperController _right;

    #endregion

    #region properties

    public TLeft LeftPaperControl { get; private set; }

    public TArg ContextArg1 { get; private set; }

    #endregion

    #region methods

    protected UIJournalTab(PaperController left, PaperController right)
    {
        LeftPaperControl = left.GetComponentInChildren<TLeft>();
        _right = right;
    }

    public void Initialize(TArg arg1)
    {
        ContextArg1 = arg1;
        OnInitialized(arg1);
    }

    protected abstract void OnInitialized(TArg arg1);

    public T CreateRightPaper<T>() where T : Component
    {
        return _right.OpenPaper<T>();
    }

    public void DestroyRightPaper()
    {
        _right.ClosePaper();
    }

    #endregion
}
