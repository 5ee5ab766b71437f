/// <summary>
/// A unit type that a building offers for hire.
/// </summary>
public class UnitToHire
{
    public UnitToHire(string unitName)
    {
        UnitName = unitName;
    }

    public string UnitName { get; private set; }

    public string AvatarName
    {
        get { return GameCore.DataBase.Units[UnitName].AvatarName; }
    }
}
