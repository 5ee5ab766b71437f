/// <summary>
/// SquadAILogic follows the named target point for Target; None and Random both give random points.
/// </summary>
public enum SquadBehaviour
{
    None,
    Random,
    Target
}
