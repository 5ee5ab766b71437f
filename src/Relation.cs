/// <summary>
/// Zero and below count as hostile (SquadManager.GetHostileSquads).
/// </summary>
public enum Relation
{
    Enemy = -1,
    Neutral = 0,
    Friend = 1
}
