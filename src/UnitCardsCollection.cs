/// <summary>
/// A premium unit card the player owns: its id and its unit's system name.
/// </summary>
public class UnitCardsCollection
{
    public float cardid;
    public string cardsys;

    /// <summary>
    /// The card unit's exp, kept when it dies.
    /// </summary>
    public int exp;

    public bool dead;
}
