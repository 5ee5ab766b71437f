/// <summary>
/// Hands out squad and unit indices above the highest ones loaded.
/// </summary>
public class IndexGenerator
{
    private int _squadIndex;
    private int _unitIndex;

    public IndexGenerator(int lastSquadIndex, int lastUnitIndex)
    {
        _squadIndex = lastSquadIndex;
        _unitIndex = lastUnitIndex;
    }

    public int GenerateSquadIndex()
    {
        return ++_squadIndex;
    }

    public int GenerateUnitIndex()
    {
        return ++_unitIndex;
    }
}
