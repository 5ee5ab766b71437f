/// <summary>
/// GetNormalPassableConnections walks through Hidden points; PathFinder passes them only when
/// asked.
/// </summary>
public enum PointType
{
    Normal,
    Hidden
}
