/// <summary>
/// The game menu of the map.
/// </summary>
public class MapMenuNGUI : BaseInterface
{
    /// <summary>
    /// NGUI handler of the save button.
    /// </summary>
    public void OnSaveButtonPush()
    {
        MapCore.InterfaceManager.ShowInterface<SaveOrLooseMoney>();
    }
}
