// Stand-in for the Pushwoosh push plug-in on Android: keeps registration, tags and a token on this machine.
using System;
using System.Collections.Generic;

public class PushNotificationsAndroid
{
    static PushNotificationsAndroid _instance;
    readonly Dictionary<string, object> _tags = new Dictionary<string, object>();
    readonly string _token = "android-token-" + Guid.NewGuid().ToString("N");
    readonly string _hwid = "android-hwid-" + Guid.NewGuid().ToString("N");

    PushNotificationsAndroid()
    {
    }

    public static PushNotificationsAndroid Instance
    {
        get { return _instance ?? (_instance = new PushNotificationsAndroid()); }
    }

    /// <summary>The tags set: name → int, string or list.</summary>
    public IReadOnlyDictionary<string, object> Tags
    {
        get { return _tags; }
    }

    public bool Registered { get; private set; }

    /// <summary>How often the local notifications were cleared.</summary>
    public int ClearCount { get; private set; }

    public void registerForPushNotifications() { Registered = true; }
    public void unregisterForPushNotifications() { Registered = false; }
    public void setIntTag(string tagName, int tagValue) { _tags[tagName] = tagValue; }
    public void setStringTag(string tagName, string tagValue) { _tags[tagName] = tagValue; }
    public void setListTag(string tagName, List<object> tagValues) { _tags[tagName] = tagValues; }
    public void clearLocalNotifications() { ClearCount++; }
    public string getPushToken() { return _token; }
    public string getPushwooshHWID() { return _hwid; }
}
