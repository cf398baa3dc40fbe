/*
 * Confirmation popup: Show opens it through the shared Instance, sets the text and replaces both
 * stored callbacks; each button runs its callback when one is set, then closes. A null onCancel
 * makes cancel only close.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupCommon : Dialog<PopupCommon> {
    public TextMeshProUGUI textDescription;
    public Button buttonAccept;
    public Button buttonCancel;

    private Action onAccept;
    private Action onCancel;

    void Start () {
        buttonAccept.onClick.AddListener (OnClickButtonAccept);
        buttonCancel.onClick.AddListener (OnClickButtonCancel);
    }

    public static void Show (string description, Action onAccept, Action onCancel = null) {
        Open ();
        Instance.textDescription.text = description;
        Instance.onAccept = onAccept;
        Instance.onCancel = onCancel;
    }

    /// <summary>
    /// The callback runs before Hide closes the popup.
    /// </summary>
    void OnClickButtonAccept () {
        if (onAccept != null) {
            onAccept ();
        }
        Hide ();
    }

    void OnClickButtonCancel () {
        if (onCancel != null) {
            onCancel ();
        }
        Hide ();
    }

    public static void Hide () {
        Close ();
    }
}
