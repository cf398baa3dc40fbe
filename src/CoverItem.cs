/*
 * Shows or hides each direct child while this object stays active; deeper descendants keep their
 * own flags.
 */
using UnityEngine;

public class CoverItem : MonoBehaviour {

    public void Show() {
        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    public void Hide() {
        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
