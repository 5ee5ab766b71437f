/// <summary>
/// Every squad that is not a garrison is a normal (assault, player) squad with a map view: Squad gives
/// a view only to Normal squads, while MapGUI reads the views of assault squads.
/// </summary>
public enum SquadType
{
    Normal = 0,
    Assault = Normal,
    Player = Normal,
    Garissoned = 1
}
