// Stand-in for NGUI's TweenAlpha: jumps to the end value at once and applies it to the object's widget.
using UnityEngine;

public class TweenAlpha : MonoBehaviour
{
    public float value { get; set; } = 1;

    public void PlayReverse()
    {
        Apply(0);
    }

    void Apply(float alpha)
    {
        value = alpha;
        if (gameObject.Find(typeof(UIWidget)) is UIWidget widget)
            widget.alpha = alpha;
    }
}
