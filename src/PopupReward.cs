/*
 * Reward popup that plays a Spine animation chosen by reward type, shows the reward text and an
 * optional description, and closes itself after durationShow seconds with a half-second fade. Show
 * resets the fade, alpha and timer. Hide can come from the close button, from the timer's fade or
 * from a caller; it stops both, runs the stored OnHide and closes.
 */
using System;
using DG.Tweening;
using PeldaTro;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupReward : Dialog<PopupReward> {

    [Header ("Refs")]
    public TextMeshProUGUI textReward;
    public TextMeshProUGUI textDescription;
    public Button buttonClose;

    [Header ("Animation")]
    public SkeletonGraphic animator;

    [SpineAnimation]
    public string animationCoin;
    [SpineAnimation]
    public string animationBigCoin;
    [SpineAnimation]
    public string animationDoubleCoin;
    [SpineAnimation]
    public string animationRotateTurn;

    [Header ("Options")]
    public float durationShow = 5f;
    private Action OnHide;
    private CanvasGroup canvasGroup;

    protected override void Awake () {
        base.Awake ();
        // A CanvasGroup must be on the same object, since Show and Hide use it without a null
        // check.
        canvasGroup = GetComponent<CanvasGroup> ();
        buttonClose.onClick.AddListener (OnClickButtonClose);
    }

    void OnClickButtonClose () {
        Hide ();
    }

    /// <summary>
    /// Each Show stops a running fade-out, resets the alpha, restarts the auto-hide timer and
    /// replaces OnHide. A callback from an earlier Show that has not run yet is dropped.
    /// </summary>
    public static void Show (RewardAnimationType animationType, string textReward, Action OnHide = null, string textDescription = "") {
        Open ();
        // The description is hidden first so that an empty one in this call does not leave earlier
        // text showing.
        Instance.SetActiveTextDescription (false);
        if (!string.IsNullOrEmpty (textDescription)) {
            Instance.SetActiveTextDescription (true);
            Instance.textDescription.text = textDescription;
        }
        Instance.textReward.text = textReward;
        Instance.PlayAnimation (animationType);
        Instance.OnHide = OnHide;
        Instance.canvasGroup.DOKill ();
        Instance.canvasGroup.alpha = 1;
        Instance.CancelInvoke ();
        // Invoke finds DelayHide by its name, so renaming that method stops the auto-hide.
        Instance.Invoke ("DelayHide", Instance.durationShow);
    }

    void DelayHide () {
        // Fade completion calls Hide, which runs OnHide; a new Show kills this fade before it
        // ends.
        Instance.canvasGroup.DOFade (0, 0.5f).OnComplete (() => {
            Hide ();
        });
    }

    void PlayAnimation (RewardAnimationType type) {
        // A type with no case leaves the current animation running.
        switch (type) {
            case RewardAnimationType.SmallCoin:
                animator.PlayAnimation (animationCoin, true, null);
                break;
            case RewardAnimationType.BigCoin:
                animator.PlayAnimation (animationBigCoin, true, null);
                break;
            case RewardAnimationType.DoubleCoin:
                animator.PlayAnimation (animationDoubleCoin, true, null);
                break;
            case RewardAnimationType.RotateTurn:
                animator.PlayAnimation (animationRotateTurn, true, null);
                break;
        }
    }

    /// <summary>
    /// Cancels any pending DelayHide or running fade-out so a manual close is not followed by a
    /// second one. OnHide runs before Close.
    /// </summary>
    public static void Hide () {
        Instance.CancelInvoke ();
        Instance.canvasGroup.DOKill ();
        if (Instance.OnHide != null) {
            Instance.OnHide ();
        }
        Close ();
    }

    void SetActiveTextDescription (bool enable) {
        Instance.textDescription.gameObject.SetActive (enable);
    }

    /// <summary>
    /// Begins and ends an empty full-screen GUILayout area on each GUI event, drawing nothing.
    /// </summary>
    void OnGUI () {
        var style = new GUIStyle ();
        GUILayout.BeginArea (new Rect (0, 0, Screen.width, Screen.height), style);
        GUILayout.EndArea ();
    }
}
