/*
 * Tells whether the game runs as a Windows Phone 8 player.
 */
using UnityEngine;

public static class PlatformChecker
{
    public static bool wp8platform
    {
        get { return Application.platform == RuntimePlatform.WP8Player; }
    }
}
