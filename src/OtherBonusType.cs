/// <summary>
/// Kinds of other bonuses; healthRegen is its single member here.
/// </summary>
public enum OtherBonusType
{
    healthRegen
}
