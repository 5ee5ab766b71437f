// Stand-in for the Pushwoosh push plug-in on iOS: keeps registration, tags and a token on this machine.
using System;
using System.Collections.Generic;

public static class PushNotificationsIOS
{
    static readonly Dictionary<string, object> _tags = new Dictionary<string, object>();
    static readonly string _token = "ios-token-" + Guid.NewGuid().ToString("N");
    static readonly string _hwid = "ios-hwid-" + Guid.NewGuid().ToString("N");

    /// <summary>The tags set: name → int, string or list.</summary>
    public static IReadOnlyDictionary<string, object> Tags
    {
        get { return _tags; }
    }

    public static bool Registered { get; private set; }

    /// <summary>How often the notification centre was cleared.</summary>
    public static int ClearCount { get; private set; }

    public static void registerForRemoteNotifications() { Registered = true; }
    public static void unregisterForRemoteNotifications() { Registered = false; }
    public static void setIntTag(string tagName, int tagValue) { _tags[tagName] = tagValue; }
    public static void setStringTag(string tagName, string tagValue) { _tags[tagName] = tagValue; }
    public static void setListTag(string tagName, List<object> tagValues) { _tags[tagName] = tagValues; }
    public static void clearNotificationCenter() { ClearCount++; }
    public static string getPushToken() { return _token; }
    public static string getPushwooshHWID() { return _hwid; }
}
