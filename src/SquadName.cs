/// <summary>
/// With None, SquadView shows the faction's icon; GarissonHuman names the human player's garrisons.
/// </summary>
public enum SquadName
{
    None,
    Light,
    Heavy,
    Storm,
    Shadow,
    GarissonHuman
}
