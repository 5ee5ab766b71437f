/// <summary>
/// The tutorial campaign's progress.
/// </summary>
public static class GlobalTutorial
{
    /// <summary>
    /// The tutorial's current step; it moves on when the player has done what a step asks.
    /// </summary>
    public static int tutorialcount { get; set; }

    /// <summary>
    /// Set while a step holds the player until the expected action, which clears it.
    /// </summary>
    public static bool step9softlock { get; set; }
}
