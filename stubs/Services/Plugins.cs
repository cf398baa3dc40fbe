// Stand-ins for two device plugins the game calls in the global namespace: the Android local
// notification plugin (LocalNotification, "notification" log channel) and the push messaging
// wrapper (CloudMessageReceiver, "push" log channel). Both only record what they are asked.
using Stubs;

public static class LocalNotification
{
    public static void CancelNotification(int id)
    {
        StubLog.Add("notification", "cancel " + id);
    }
}

public static class CloudMessageReceiver
{
    public static void SubscribeTopic(string topic)
    {
        StubLog.Add("push", "subscribe " + topic);
    }
}
