/*
 * On start, cancels the local notifications with ids 1, 2 and 3.
 */
using UnityEngine;
using Game2258;

public class LocalNotificationManager : MonoBehaviour {
    void Start () {
        LocalNotification.CancelNotification (1);
        LocalNotification.CancelNotification (2);
        LocalNotification.CancelNotification (3);
    }
}
