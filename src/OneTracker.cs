using Firebase.Analytics;
using UnityEngine;

/// <summary>
/// Sends the game's analytics events to Firebase Analytics. Instance is the scene's OneTracker;
/// one is made on first use when the scene holds none.
/// </summary>
public class OneTracker : MonoBehaviour
{
    private static OneTracker instance;

    public static OneTracker Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<OneTracker>();
                if (instance == null)
                {
                    instance = new GameObject("OneTracker").AddComponent<OneTracker>();
                }
            }
            return instance;
        }
    }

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
