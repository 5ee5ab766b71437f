/// <summary>
/// The journal's palette.
/// </summary>
public class ColorPalet
{
    /// <summary>
    /// Creates one shared palette the first time Instance is read and returns it after that. The
    /// public constructor still lets code make separate palettes, each with its own JournalColors.
    /// </summary>
    private static ColorPalet _instance;

    public static ColorPalet Instance
    {
        get { return _instance ?? (_instance = new ColorPalet()); }
    }

    public ColorPalet()
    {
        JournalColors = new JournalColors();
    }

    public JournalColors JournalColors { get; private set; }
}
