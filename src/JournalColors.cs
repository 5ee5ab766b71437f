/*
 * Fixed colours for journal income; each get builds a new Color.
 */
using UnityEngine;

public class JournalColors
{
    public Color PositiveIncome
    {
        get { return new Color(0.25f, 0.45f, 0.1f); }
    }

    public Color NegativeIncome
    {
        get { return new Color(0.6f, 0.1f, 0.1f); }
    }
}
