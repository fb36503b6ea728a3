// Stands in for the global FirebaseAnalytics wrapper: every call is only logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FirebaseAnalytics
{
    public static void Init()
    {
        Debug.Log("FirebaseAnalytics.Init");
    }

    public static void SetEnabled(bool enabled)
    {
        Debug.Log("FirebaseAnalytics.SetEnabled " + enabled);
    }

    public static void SetMinimumSessionDuration(long milliseconds)
    {
        Debug.Log("FirebaseAnalytics.SetMinimumSessionDuration " + milliseconds);
    }

    public static void SetSessionTimeoutDuration(long milliseconds)
    {
        Debug.Log("FirebaseAnalytics.SetSessionTimeoutDuration " + milliseconds);
    }

    public static void SetUserId(string userId)
    {
        Debug.Log("FirebaseAnalytics.SetUserId " + userId);
    }

    public static void LogEvent(string name)
    {
        Debug.Log("FirebaseAnalytics.LogEvent " + name);
    }

    public static void LogEvent(string name, Dictionary<string, object> parameters)
    {
        Debug.Log("FirebaseAnalytics.LogEvent " + name + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
    }
}
