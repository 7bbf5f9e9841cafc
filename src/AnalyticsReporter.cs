using UnityEngine;

/// <summary>
/// Game events; there is no analytics service here, so they are written to the log.
/// </summary>
public static class AnalyticsReporter
{
    public static void Report (string category, string action, int value) {
        Debug.Log ("Analytics: " + category + " / " + action + " / " + value);
    }
}
