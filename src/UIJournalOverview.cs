/// <summary>
/// A journal window over the map; closing it gives the HUD back.
/// </summary>
public class UIJournalOverview : BaseInterface
{
    protected override bool IsBigWindow
    {
        get { return true; }
    }
}
