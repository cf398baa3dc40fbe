/*
 * Plays a toast animation on one Spine SkeletonGraphic, mapping each toast type to an animation
 * name picked in the inspector. Play returns false when no graphic is assigned or the chosen name
 * is empty. Otherwise it activates the graphic and starts the animation. Hide deactivates the
 * graphic.
 */
using System;
using Spine.Unity;
using UnityEngine;

public class Toaster : SingletonBehaviour<Toaster>
{
    public SkeletonGraphic animator;

    [SpineAnimation("", "", true, false)]
    public string gameOver;

    [SpineAnimation("", "", true, false)]
    public string great;

    [SpineAnimation("", "", true, false)]
    public string wonderful;

    [SpineAnimation("", "", true, false)]
    public string fantastic;

    [SpineAnimation("", "", true, false)]
    public string excellent;

    [SpineAnimation("", "", true, false)]
    public string questCleared;

    [SpineAnimation("", "", true, false)]
    public string survivalMode;

    [SpineAnimation("", "", true, false)]
    public string giftBoxFly;

    [SpineAnimation("", "", true, false)]
    public string giftBoxOpen;

    public bool Play(ToastType type, bool loop = false, Action onComplete = null)
    {
        if (!animator)
        {
            return false;
        }

        // Types without a case keep this null, so Play returns false for them.
        string animationName = null;
        switch (type)
        {
            case ToastType.GREAT: animationName = great;
                break;
            case ToastType.EXCELLENT: animationName = excellent;
                break;
            case ToastType.FANTASTIC: animationName = fantastic; 
                break;
            case ToastType.WONDERFUL: animationName = wonderful;
                break;
            case ToastType.GAME_OVER: animationName = gameOver;
                break;
            case ToastType.QUEST_CLEARED: animationName = questCleared;
                break;
            case ToastType.SURVIVAL_MODE: animationName = survivalMode;
                break;
            case ToastType.GIFT_BOX_FLY: animationName = giftBoxFly;
                break;
            case ToastType.GIFT_BOX_OPEN: animationName = giftBoxOpen;
                break;
        }

        if (TextUtil.Empty(animationName))
        {
            return false;
        }

        animator.gameObject.SetActive(true);
        // The loop and onComplete arguments are passed straight to SpineGraphicUtils.
        SpineGraphicUtils.PlayAnimation(animator, animationName, loop, onComplete);
        return true;

    }

    public void Hide()
    {
        // Safe to call with no graphic assigned.
        if (animator)
        {
            animator.gameObject.SetActive(false);
        }
    }
}
