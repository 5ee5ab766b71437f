/// <summary>
/// Names a way of moving; Walk is its single member.
/// </summary>
public enum MovementType
{
    Walk
}
