/// <summary>
/// The unit characteristic that an AbilityEffect's Value changes, such as Health.
/// </summary>
public enum CharacteristicType
{
    Health,
    Movement
}
