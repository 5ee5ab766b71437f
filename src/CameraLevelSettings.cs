using UnityEngine;

/// <summary>
/// A battle level's camera: the default view and the zoom limits with their pan borders.
/// </summary>
public class CameraLevelSettings
{
    public CameraSizeSettings MinSize { get; set; }

    public CameraSizeSettings MaxSize { get; set; }

    /// <summary>
    /// The starting field of view.
    /// </summary>
    public float DefaultFocus { get; set; }

    public Vector3 DefaultPosition { get; set; }

    /// <summary>
    /// Euler angles.
    /// </summary>
    public Vector3 DefaultRotation { get; set; }
}
