// Stand-in for the community Interpolate easing script: the easing curves the game uses.
public class Interpolate
{
    public enum EaseType
    {
        EaseInOutCubic
    }

    /// <summary>The eased value of t (0..1) between 0 and 1.</summary>
    public static float Ease01(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.EaseInOutCubic:
                if (t < 0.5f)
                    return 4 * t * t * t;
                float u = 2 * t - 2;
                return 0.5f * u * u * u + 1;
            default:
                return t;
        }
    }
}
