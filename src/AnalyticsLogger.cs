using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's analytics events, handed to the analytics service.
/// </summary>
public static class AnalyticsLogger
{
    /// <summary>
    /// Sends the event with its parameters as the label ("key=value, ..."); log also writes it to
    /// the game's log.
    /// </summary>
    public static void LogEvent(string eventName, Dictionary<string, string> parameters, bool send, bool log)
    {
        string label = string.Join(", ", parameters.Select(x => x.Key + "=" + x.Value));
        if (send && GoogleAnalyticsV4.instance)
        {
            GoogleAnalyticsV4.instance.LogEvent("User with id: " + GoogleAnalytics.id, eventName, label, 0);
        }
        if (log)
        {
            Debug.Log(eventName + " " + label);
        }
    }
}
