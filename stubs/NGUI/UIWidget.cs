// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite): they keep the values set.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color { get; set; } = Color.white;

    /// <summary>The colour's alpha, as in NGUI.</summary>
    public float alpha
    {
        get { return color.a; }
        set
        {
            Color c = color;
            c.a = value;
            color = c;
        }
    }

    public int height { get; set; } = 100;
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; } = "";
}
