using UnityEngine;

/// <summary>
/// Loads the original prefabs of the map scene.
/// </summary>
public class ResourceLoader
{
    public GameObject LoadOriginal(OriginalType type, string name)
    {
        return Resources.Load<GameObject>(type + "/" + name);
    }
}
