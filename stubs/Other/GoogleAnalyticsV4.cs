// Stand-in for the Google Analytics v4 plug-in: records the events logged instead of sending them.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    readonly List<string> _events = new List<string>();

    public static GoogleAnalyticsV4 instance { get; private set; }

    /// <summary>The events logged, each "category|action|label|value".</summary>
    public IReadOnlyList<string> Events
    {
        get { return _events; }
    }

    public void LogEvent(string category, string action, string label, long value)
    {
        string record = category + "|" + action + "|" + label + "|" + value;
        _events.Add(record);
        Debug.Log("Analytics event: " + record);
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (ReferenceEquals(instance, this))
            instance = null;
    }
}
