/*
 * Shakes the camera by jittering its local rotation around the angle recorded at Start. The jitter
 * shrinks each frame until the amplitude runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    private Vector3 originEulerAngle;

    private float decay;

    private IEnumerator shakeCoroutine;

    private void Start()
    {
        originEulerAngle = gameObject.GetComponent<Camera>().transform.localEulerAngles;
    }

    public void ShakeCamera(float decay, float amplitude, Vector3 blockAxis)
    {
        // A new shake stops the running one first. Each frame starts from originEulerAngle, so no
        // offset builds up between shakes.
        if (shakeCoroutine != null)
        {
            StopCoroutine(shakeCoroutine);
        }
        this.decay = decay;
        shakeCoroutine = Shake(amplitude, blockAxis);
        StartCoroutine(shakeCoroutine);
    }

    private IEnumerator Shake(float amplitude, Vector3 blockAxis)
    {
        // The amplitude drops by decay each frame: amplitude 2 with decay 0.5 gives jittered
        // frames at 2, 1.5, 1 and 0.5, then a reset.
        while (amplitude > 0)
        {
            Vector3 rotationAmount = originEulerAngle;
            // blockAxis scales each axis: 0 holds it still and 1 allows the full range.
            rotationAmount.x += Random.Range(-amplitude, amplitude) * blockAxis.x;
            rotationAmount.y += Random.Range(-amplitude, amplitude) * blockAxis.y;
            rotationAmount.z += Random.Range(-amplitude, amplitude) * blockAxis.z;
            transform.localEulerAngles = rotationAmount;
            amplitude -= decay;
            yield return new WaitForEndOfFrame();
        }
        transform.localEulerAngles = originEulerAngle;
    }

    /// <summary>
    /// The loop reads the field every frame, so this changes the decay of a shake already running.
    /// </summary>
    public void SetDecay(float amount)
    {
        decay = amount;
    }
}
