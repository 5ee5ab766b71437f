/// <summary>
/// Folder of an original prefab; ResourceLoader joins it with the prefab name.
/// </summary>
public enum OriginalType
{
    MapObjects
}
