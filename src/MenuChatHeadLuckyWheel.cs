/*
 * Dialog that opens only while stored spins remain; Hide returns early when no live instance
 * exists, so it can be called whether or not the dialog is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using Game2258;

public class MenuChatHeadLuckyWheel : Dialog<MenuChatHeadLuckyWheel> {

    public static void Show () {
        if (InstanceManager<PersistentDataManager>.Instance.GetLuckyWheelTurnLeft () > 0) {
            MenuChatHeadLuckyWheel.Open ();
        }
    }

    public static void Hide () {
        if (!Dialog<MenuChatHeadLuckyWheel>.Instance) {
            return;
        }
        MenuChatHeadLuckyWheel.Close ();
    }
}
