/// <summary>
/// The action a UnitContext carries; Hire goes to HireUnitSelected, the others to ViewUnitSelected.
/// </summary>
public enum UnitAction
{
    Hire,
    Dismiss,
    ReadOnly
}
