/*
 * Wheel slot that grants a fixed gold amount: the label shows the amount, set on Awake and on
 * inspector edits, and claiming adds the gold and raises a claim event carrying it.
 */
using UnityEngine;
using Game2258;

public class LuckyWheelCoinItem : LuckyWheelItem {

    public int amount;
    public bool IsBigBuck;

    // Use this for initialization
    void Awake () {
        textItem.text = amount.ToString ();
    }

    public override void ReceiveReward () {
        InstanceManager<MoneyManager>.Instance.AddGolds (amount, true);
        GlobalEventTrigger.TriggerEvent_OnClaimCoinLuckyWheel (new OnClaimCoinLuckyWheel () { amount = amount });
    }

    public override string GetTextReward () {
        return string.Format ("+{0} gold", amount);
    }

    void OnValidate () {
        if (textItem != null) {
            textItem.text = amount.ToString ();
        }
    }
}
