// Stand-in for 2D Toolkit's tk2dUITime: the UI frame time, taken from the engine's Time.
using UnityEngine;

public static class tk2dUITime
{
    public static float deltaTime
    {
        get { return Time.deltaTime; }
    }
}
