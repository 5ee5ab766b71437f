/// <summary>
/// An ability as a card lists it.
/// </summary>
public class UIAbilityInfo
{
    public UIAbilityInfo(AbilityInfo ability, int turnsLeft)
    {
        Ability = ability;
    }

    public AbilityInfo Ability { get; private set; }
}
