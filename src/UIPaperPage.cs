/// <summary>
/// A journal page shown for a context.
/// </summary>
public abstract class UIPaperPage<T> : UIPaperPageBase
{
    #region properties

    protected T Context { get; private set; }

    #endregion

    #region methods

    public void Initialize(T context)
    {
        Context = context;
        OnInitialized(context);
    }

    protected abstract void OnInitialized(T context);

    #endregion
}
