/// <summary>
/// Names a squad's AI, as SquadData saves it; Basic is the only value.
/// </summary>
public enum SquadAiName
{
    Basic
}
