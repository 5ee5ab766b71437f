/// <summary>
/// The push notification tags; the names are the tag names.
/// </summary>
public enum PushTag
{
    MetroAll,
    MetroChapters,
    MetroBullets
}
