/*
 * Wraps a unit's ability definition; PrimaryEffect, its first listed effect, gives the Value that
 * BattleController.Attack adds to the target's damage.
 */
using System.Linq;

/// <summary>
/// An ability of one unit.
/// </summary>
public class AbilityInfo
{
    public AbilityInfo(AbilityData originalData)
    {
        OriginalData = originalData;
    }

    public AbilityData OriginalData { get; private set; }

    public AbilityEffect PrimaryEffect
    {
        // Null when the data has no effects list or an empty one.
        get { return OriginalData.Effects == null ? null : OriginalData.Effects.FirstOrDefault(); }
    }

    public bool Raw
    {
        get { return OriginalData.Raw; }
    }
}
