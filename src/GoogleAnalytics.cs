using System;
using UnityEngine;

/// <summary>
/// The user's analytics id, made once per install.
/// </summary>
public static class GoogleAnalytics
{
    public static string id
    {
        get
        {
            if (!PlayerPrefs.HasKey("analyticsid"))
            {
                PlayerPrefs.SetString("analyticsid", Guid.NewGuid().ToString("N"));
            }
            return PlayerPrefs.GetString("analyticsid");
        }
    }
}
