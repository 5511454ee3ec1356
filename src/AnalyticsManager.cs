using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// Sends the game's custom events with their data to the analytics service.
/// </summary>
public static class AnalyticsManager
{
    public static void PayloadCustomEvent(string _eventName, Dictionary<string, object> _data)
    {
        Analytics.CustomEvent(_eventName, _data);
    }
}
