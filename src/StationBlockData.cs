/// <summary>
/// Holds the kinds of block StationBlockManager checks; MovementBlock is the only one.
/// </summary>
public class StationBlockData
{
    public enum BlockType
    {
        MovementBlock
    }
}
