/*
 * Shows a short message above all other canvases. Show cancels any running toast, then _Show
 * raises this object's canvas to one sorting order above the highest found, and _ShowMsg plays the
 * appear clip, waits, plays the disappear clip and hides the panel. Waits come from clip lengths
 * divided by playback speed, and SetEnabled(false) both hides the panel and stops coroutines.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Toast : InstanceManager<Toast>
{
    public GameObject panel;

    private Animator anim;

    override protected void Awake()
    {
        base.Awake();
        SetEnabled(false);
        anim = GetComponent<Animator>();
    }

    void PlayAnim(string name, float speed = 1f)
    {
        anim.speed = speed;
        anim.Play(name);
    }

    public static void Show(string msg, float lifeTime = 1f, float appearSpeed = 10f, float disappearSpeed = 5f)
    {
        // Cancelling first makes a new message replace a showing one at once.
        Instance.StopAllCoroutines();
        Instance.SetEnabled(false);
        Instance.StartCoroutine(Instance._Show(msg, lifeTime, appearSpeed, disappearSpeed));
    }

    IEnumerator _Show(string msg, float duration, float appearSpeed, float disappearSpeed)
    {
        var canvases = FindObjectsOfType<Canvas>();
        // With no canvas found, the panel is shown with no message set and no animation run.
        if (canvases == null || canvases.Length == 0)
        {
            SetFrontOrder(null);
            SetEnabled(true);
            yield break;
        }
        List<Canvas> canvasList = new List<Canvas>();
        foreach (var c in canvases) canvasList.Add(c);
        // Descending order puts the front-most canvas first; if that is this object's own canvas,
        // each toast raises its order by one more.
        canvasList = canvasList.OrderByDescending(c => c.sortingOrder).ToList();
        SetFrontOrder(canvasList[0]);

        SetEnabled(true);
        yield return StartCoroutine(_ShowMsg(msg, duration, appearSpeed, disappearSpeed));
    }

    IEnumerator _ShowMsg(string msg, float duration, float appearSpeed, float disappearSpeed)
    {
        GetComponentInChildren<TextMeshProUGUI>().text = msg;

        PlayAnim("toast_appear", appearSpeed);
        // Example: a 0.5 s clip at appearSpeed 10 plays in 0.05 s, matching this 0.5 / 10 wait.
        yield return new WaitForSeconds(GetAnimLength(anim, "toast_appear") / appearSpeed);
        yield return new WaitForSeconds(duration);
        PlayAnim("toast_disappear", disappearSpeed);
        yield return new WaitForSeconds(GetAnimLength(anim, "toast_disappear") / disappearSpeed);
        // One extra second passes after the disappear clip before the panel is hidden.
        yield return new WaitForSeconds(1f);

        SetEnabled(false);
    }

    void SetFrontOrder(Canvas topCanvas)
    {
        Canvas ownCanvas = GetComponent<Canvas>();
        if (ownCanvas == null)
            ownCanvas = gameObject.AddComponent<Canvas>();
        if (topCanvas)
        {
            ownCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
            ownCanvas.overrideSorting = true;
            // One above the top canvas draws the toast in front of it.
            ownCanvas.sortingOrder = topCanvas.sortingOrder + 1;
        }
    }

    public void SetEnabled(bool isEnabled)
    {
        panel.SetActive(isEnabled);

        if (!isEnabled)
        {
            StopAllCoroutines();
        }
    }

    public float GetAnimLength(Animator animator, string name)
    {
        var clips = animator.runtimeAnimatorController.animationClips;
        foreach (var clip in clips)
        {
            if (clip.name.Equals(name))
            {
                return clip.length;
            }
        }
        // An unmatched clip name yields 0, so the matching wait is skipped.
        return 0f;
    }
}
