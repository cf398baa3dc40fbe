/*
 * Each frame, pins the object's x to its Start value while y moves freely.
 */
using UnityEngine;

public class TestFreezePosition : MonoBehaviour
{
    float originX = 0f;
    private void Start()
    {
        originX = transform.position.x;
    }
    void Update()
    {
        // Assigning a Vector2 to position also sets z to 0.
        var pos = new Vector2(originX, transform.position.y);
        transform.position = pos;
    }
}
