/// <summary>
/// The campaign the main menu started: 0 the main game, 1 the tutorial, 2 the second campaign.
/// </summary>
public static class MenuLoader
{
    public static int CampaignIndex { get; set; }
}
