using Firebase.Analytics;

/// <summary>
/// Sends the game's analytics events to Firebase Analytics.
/// </summary>
public class OneTracker : InstanceManager<OneTracker>
{
    public void TriggerEvent(string eventName)
    {
        FirebaseAnalytics.LogEvent(eventName);
    }

    public void TriggerEvent(string eventName, string parameterName, long value)
    {
        FirebaseAnalytics.LogEvent(eventName, new Parameter(parameterName, value));
    }

    public void TriggerEvent(string eventName, Parameter[] parameters)
    {
        FirebaseAnalytics.LogEvent(eventName, parameters);
    }

    /// <summary>
    /// Logs a screen view under the given screen name.
    /// </summary>
    public void TrackingScreen(string screenName)
    {
        FirebaseAnalytics.LogEvent("screen_view", "screen_name", screenName);
    }
}
