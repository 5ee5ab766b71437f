/// <summary>
/// A building slot of a station. The station's buildings stand in the first slots.
/// </summary>
public class Slot
{
}
