/// <summary>
/// A unit in battle: a copy of its squad unit's data, which the battle damages, its side and its view.
/// </summary>
public class UnitCombatController
{
    #region properties

    public UnitData Data { get; private set; }

    public Squad Squad { get; private set; }

    public Side Side { get; private set; }

    public UnitView View { get; private set; }

    /// <summary>
    /// The row on the field: EchelonCount rows, half a side, a squad's echelon 0 in front, so the two
    /// fronts meet in the middle (left 2-1-0, right 3-4-5).
    /// </summary>
    public int Echelon { get; private set; }

    #endregion

    #region methods

    public UnitCombatController(UnitData data, Squad squad, Side side, UnitView view)
    {
        Data = data;
        Squad = squad;
        Side = side;
        View = view;
        Echelon = side == Side.Left
            ? Constants.EchelonCount / 2 - 1 - data.XmlData.Echelon
            : Constants.EchelonCount / 2 + data.XmlData.Echelon;
        view.Initialize(this);
    }

    #endregion
}
