/// <summary>
/// The sounds a unit can play; only Selected is defined.
/// </summary>
public enum UnitSounds
{
    Selected
}
