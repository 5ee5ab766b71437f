using System.Collections.Generic;

/// <summary>
/// A unit offered to a card with its action and the reasons the action is unavailable.
/// </summary>
public class UnitContext
{
    public UnitContext()
    {
        Errors = new List<string>();
    }

    public UnitData Unit { get; set; }

    public UnitAction Action { get; set; }

    public List<string> Errors { get; private set; }
}
