using UnityEngine;

/// <summary>
/// What lives across scenes: the sound player and the scene changes.
/// </summary>
public static class Persistant
{
    private static readonly SoundManager _sounds = new SoundManager();

    public static SoundManager Sounds
    {
        get { return _sounds; }
    }

    /// <summary>
    /// Leaving the map for another scene; saveProgress first writes the game to the server slot.
    /// </summary>
    public static void LoadLevel(string level, bool saveProgress)
    {
        if (saveProgress)
        {
            GameCore.SaveToFile(Constants.ServerSlot);
        }
        Application.LoadLevel(level);
    }
}
