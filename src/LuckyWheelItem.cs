/*
 * Base wheel slot whose default reward does nothing and whose reward text is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class LuckyWheelItem : MonoBehaviour {
    public Text textItem;
    public Image icon;

    public virtual void ReceiveReward () {
        
    }

    public virtual string GetTextReward () {
        return string.Empty;
    }
}
