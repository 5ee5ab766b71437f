// Stand-in for NGUI's UIToggle, UIProgressBar and EventDelegate: values kept, listeners told of changes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    /// <summary>The toggle whose onChange is running.</summary>
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool _value;

    public bool value
    {
        get { return _value; }
        // Unlike NGUI's UIToggle, this stub has no toggle groups, so turning one toggle on turns
        // no other off.
        set
        {
            if (_value == value)
                return;
            _value = value;
            UIToggle previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    float _value;

    public float value
    {
        get { return _value; }
        // This only stores the clamped value; NGUI's UIProgressBar also runs its onChange.
        set { _value = Mathf.Clamp01(value); }
    }
}

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback _callback;

    EventDelegate(Callback callback)
    {
        _callback = callback;
    }

    /// <summary>Adds the callback once; returns its delegate.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        var existing = list.FirstOrDefault(d => d._callback == callback);
        if (existing != null)
            return existing;
        var added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        foreach (var d in list.ToList())
            d._callback();
    }
}
