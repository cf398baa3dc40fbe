using System;
using Spine.Unity;

public static class SpineGraphicUtils
{
    /// <summary>
    /// Plays the animation on track 0, replacing the current one. onComplete runs when a
    /// non-looping animation ends; a looping one never ends, so it is not called then.
    /// </summary>
    public static void PlayAnimation(this SkeletonGraphic skeletonGraphic, string animationName, bool loop = false, Action onComplete = null)
    {
        var entry = skeletonGraphic.AnimationState.SetAnimation(0, animationName, loop);
        if (!loop && onComplete != null)
        {
            entry.Complete += delegate { onComplete(); };
        }
    }
}
