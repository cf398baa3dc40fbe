/*
 * Show opens the dialog through the shared Instance, writes the description and replaces both
 * stored callbacks; each button runs its callback when one is set, then closes the dialog.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BottomMonoActionDialog : Dialog<BottomMonoActionDialog> {
    public TextMeshProUGUI textDescription;
    public Button buttonAccept;
    public Button buttonCancel;

    private Action onAccept;
    private Action onCancel;
    void Start () {
        buttonAccept.onClick.AddListener (OnClickButtonAccept);
        buttonCancel.onClick.AddListener (OnClickButtonCancel);
    }

    /// <summary>
    /// onCancel defaults to null, so the cancel button then only closes the dialog.
    /// </summary>
    public static void Show (string description, Action onAccept, Action onCancel = null) {
        Open ();
        Instance.textDescription.text = description;
        Instance.onAccept = onAccept;
        Instance.onCancel = onCancel;
    }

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
