/*
 * Wheel slot that activates doubled gold for the remote-configured interval, passing the whole
 * value on while the labels show it divided by 60 as minutes.
 */
using UnityEngine;
using Game2258;

public class LuckyWheelItemDoubleCoin : LuckyWheelItem {


    // Use this for initialization
    void Awake () {
        // The cast applies before the division, and integer division drops the remainder: an
        // interval of 150 gives "2m".
        textItem.text = string.Format ("{0}m", (int)RemoteSettingsConfig.LuckyDoubleGoldInterval / 60);
    }

    public override void ReceiveReward () {
        InstanceManager<PersistentDataManager>.Instance.ActiveItemDoubleCoin ((int)RemoteSettingsConfig.LuckyDoubleGoldInterval);
    }

    public override string GetTextReward () {
        return string.Format ("X2 gold \nin {0} minutes", (int)RemoteSettingsConfig.LuckyDoubleGoldInterval / 60);
    }

    void OnValidate () {
        if (textItem != null) {
            textItem.text = string.Format ("{0}m", (int)RemoteSettingsConfig.LuckyDoubleGoldInterval / 60);
        }
    }
}
