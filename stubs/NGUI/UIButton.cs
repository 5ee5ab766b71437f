// Stand-in for NGUI's buttons (UIButtonColor, UIButton): they keep their state and enabled flag.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Disabled
    }

    public State state { get; set; }
}

public class UIButton : UIButtonColor
{
    bool _isEnabled = true;

    /// <summary>Setting it also shows the button as Normal or Disabled.</summary>
    public bool isEnabled
    {
        get { return _isEnabled; }
        set
        {
            _isEnabled = value;
            state = value ? State.Normal : State.Disabled;
        }
    }
}
