/// <summary>
/// The four sides that a player, a relation or a station owner can belong to.
/// </summary>
public enum Faction
{
    Hero,
    Wild,
    Traders,
    Raiders
}
