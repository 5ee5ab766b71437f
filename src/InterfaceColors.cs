/*
 * Fixed colours for resource changes; each get builds a new Color.
 */
using UnityEngine;

public class InterfaceColors
{
    public Color ResourcePositive
    {
        get { return new Color(0.2f, 0.8f, 0.2f); }
    }

    public Color ResourceNegative
    {
        get { return new Color(0.9f, 0.2f, 0.2f); }
    }
}
