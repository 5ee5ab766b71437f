/// <summary>
/// BattleController.Attack uses the first ability whose behaviour is Attack and whose target is
/// Enemy.
/// </summary>
public enum AbilityBehavior
{
    Attack,
    Summon
}
