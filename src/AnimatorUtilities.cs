/*
 * Looks up a clip by exact name in the animator's controller and returns its length in seconds, or
 * 0 when none matches.
 */
using UnityEngine;

public class AnimatorUtilities
{
    public static float GetAnimLength(Animator animator, string name)
    {
        AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
        foreach (AnimationClip clip in clips)
        {
            if (clip.name.Equals(name))
            {
                return clip.length;
            }
        }

        return 0;
    }
}
