/// <summary>
/// Compile-time settings shared across the game. BattleCore centres the echelon columns on
/// EchelonCount: with 6 echelons, (6 - 1) / 2f = 2.5, so echelon 0 stands at -2.5 times the unit
/// spacing. CreateMovementKey turns Walk into "movement-walk".
/// </summary>
public static class Constants
{
    public const bool IsServerVersion = true;
    public const bool IsPremium = false;
    public const bool VisibilityDebug = false;

    public const int SaveSlotCount = 3;
    public const int ServerSlot = 9;

    public const int MaxSquadCapacity = 6;
    public const int MaxAssaultSquadPerPlayer = 3;
    public const int EchelonSize = 2;
    public const int EchelonCount = 6;

    public const float DefaultRegenerationRate = 0.05f;

    public const float LongPressDelay = 1.0f;
    public const float LongPressStartDelay = 0.3f;

    public static class Strings
    {
        public static string CreateMovementKey(MovementType movementType)
        {
            return "movement-" + movementType.ToString().ToLower();
        }
    }
}
