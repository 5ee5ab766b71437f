/// <summary>
/// Tunnel leads into a hidden point and does not use up the turn's movement.
/// </summary>
public enum ConnectionType
{
    Normal,
    OnlyPlayer,
    Tunnel
}
