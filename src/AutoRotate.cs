/*
 * Spins its object around the Z axis by speed degrees on each physics step.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    public float speed;

    void FixedUpdate()
    {
        transform.eulerAngles += new Vector3(0, 0, speed);
    }
}
