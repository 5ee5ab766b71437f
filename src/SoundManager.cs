using UnityEngine;

/// <summary>
/// Plays the game's sounds; this build has no audio, so a played clip is written to the log.
/// </summary>
public class SoundManager
{
    /// <summary>
    /// A unit type's own clip for the event, e.g. "stalker-selected".
    /// </summary>
    public void PlayAbstractUnitSound(UnitData unit, UnitSounds sound)
    {
        Debug.Log("Sound: " + unit.UnitOriginalData.SystemName + "-" + sound.ToString().ToLower());
    }
}
