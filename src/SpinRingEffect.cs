/*
 * Fades a CanvasGroup in or out while DOTween ramps a speed that Update adds to the object's z
 * rotation each frame; spinning starts with ActiveRing and halts only when StopRing's speed tween
 * completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SpinRingEffect : MonoBehaviour
{
    private bool IsActive = false;
    private CanvasGroup ringCanvase = null;

    private float currentSpeed;

    public float maxSpeed = 5f;

    void Awake()
    {
        ringCanvase = gameObject.GetComponent<CanvasGroup>();
    }

    public void ActiveRing(float duration)
    {
        // Tweens of an earlier StopRing are killed, so its completion cannot stop this turn.
        ringCanvase.DOKill();
        this.DOKill();
        this.IsActive = true;
        // Speed restarts from zero so each activation ramps up from rest, whatever a stop tween
        // left behind.
        this.currentSpeed = 0f;
        ringCanvase.DOFade(1f, duration);
        DOTween.To(() => currentSpeed, x => currentSpeed = x, maxSpeed, duration).SetTarget(this);
    }

    public void StopRing(float duration)
    {
        ringCanvase.DOFade(0f, duration);
        // Tagging this component as target lets a later ActiveRing's DOKill remove this tween and
        // its OnComplete.
        DOTween.To(() => currentSpeed, x => currentSpeed = x, 0f, duration).SetTarget(this).OnComplete(()=>
        {
            IsActive = false;
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (IsActive == false) return;

        // Speed is degrees per second: at maxSpeed 5, one second adds 5 degrees.
        gameObject.transform.eulerAngles += new Vector3(0, 0, currentSpeed * Time.deltaTime);
    }
}
