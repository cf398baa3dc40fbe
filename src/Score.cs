/*
 * Shows a short toast-style message. Show cancels any running sequence, hides the panel and starts
 * a coroutine. That coroutine sets the text, plays the appear clip at the given speed and waits
 * for its scaled length. It then holds for the lifetime, plays the disappear clip the same way and
 * hides the panel. Clip lengths are looked up by name in the animator controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

using TMPro;

public class Score : MonoBehaviour {

    public GameObject panel;

    Animator anim;

	// Use this for initialization
	void Awake () {
        // The panel starts hidden until Show is called.
        SetEnabled(false);
        anim = GetComponent<Animator>();
    }

    void PlayAnim(string name, float speed = 1)
    {
        anim.speed = speed;
        anim.Play(name);
    }

    public void Show(string msg, float lifeTime = 1, float appearSpeed = 0.2f, float disappearSpeed = 1)
    {
        // Stopping first means a new Show restarts the toast instead of running two sequences at
        // once.
        StopAllCoroutines();
        SetEnabled(false);
        StartCoroutine(_Show(msg, lifeTime, appearSpeed, disappearSpeed));
    }

    IEnumerator _Show(string msg, float duration, float appearSpeed, float disappearSpeed)
    {
        SetEnabled(true);
        yield return StartCoroutine(_ShowMsg(msg, duration, appearSpeed, disappearSpeed));
    }
    IEnumerator _ShowMsg(string msg, float duration, float appearSpeed, float disappearSpeed)
    {
        GetComponentInChildren<TextMeshProUGUI>().text = msg;
        PlayAnim("toast_appear", appearSpeed);
        // The wait is the clip length divided by the playback speed. Example: a 0.5 s clip at the
        // default appearSpeed of 0.2 waits 2.5 s.
        yield return new WaitForSeconds(GetAnimLength(anim, "toast_appear") / appearSpeed);
        yield return new WaitForSeconds(duration);
        PlayAnim("toast_disappear", disappearSpeed);
        yield return new WaitForSeconds(GetAnimLength(anim, "toast_disappear") / disappearSpeed);
        SetEnabled(false);
    }

    /// <summary>
    /// Adds a Canvas if none exists. With a top canvas given, it renders as an overlay sorted one
    /// above that canvas, for example order 5 becomes 6.
    /// </summary>
    void SetFrontOrder(Canvas topCanvas)
    {
        Canvas canvas = GetComponent<Canvas>();
        if (canvas == null)
        {
            canvas = gameObject.AddComponent<Canvas>();
        }
        if (topCanvas)
        {
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.overrideSorting = true;
            canvas.sortingOrder = topCanvas.sortingOrder + 1;
        }
    }

    public void SetEnabled(bool isEnabled)
    {
        panel.SetActive(isEnabled);
        if (!isEnabled)
        {
            // Disabling also stops coroutines, so the SetEnabled(false) at the end of _ShowMsg
            // ends the sequence.
            StopAllCoroutines();
        }
    }


    public float GetAnimLength(Animator animator, string name)
    {
        // Returns the length of the first clip whose name matches exactly, or 0 if none matches,
        // which makes the matching wait instant.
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
