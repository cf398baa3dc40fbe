/*
 * Wheel slot that grants extra spins: the label reads "X" plus the amount, and claiming adds that
 * many turns to the stored count that the wheel menu spends.
 */
using UnityEngine;
using Game2258;

public class LuckyWheelItemTurn : LuckyWheelItem {

    public int amount;

    // Use this for initialization
    void Awake () {
        textItem.text = string.Format ("X{0}", amount.ToString ());
    }

    public override void ReceiveReward () {
        InstanceManager<PersistentDataManager>.Instance.AddLuckyWheelTurn (amount);
    }

    public override string GetTextReward () {
        return string.Format ("+{0} turn", amount);
    }

    void OnValidate () {
        if (textItem != null) {
            textItem.text = string.Format ("X{0}", amount.ToString ());
        }
    }
}
