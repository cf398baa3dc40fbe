/*
 * Cycles a sprite renderer through a set of sprites at a fixed interval and can restore the sprite
 * it showed before blinking began. Blink starts or restarts the cycle, while ResetOrigin or
 * destroying the object puts the first sprite back.
 */
using UnityEngine;

public class BlockMarked : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;

    private Sprite[] spriteStates;

    private Sprite originSprite;

    private int curIndex;

    private float speed = 1f;

    public void Blink(SpriteRenderer spriteRenderer, Sprite[] spriteStates, float speed)
    {
        this.spriteRenderer = spriteRenderer;
        this.spriteStates = spriteStates;
        this.speed = speed;

        // Only the sprite seen on the first call is kept, so a later Blink still restores the true
        // original rather than a blink frame.
        if (originSprite == null)
        {
            originSprite = spriteRenderer.sprite;
        }

        // With one sprite or fewer there is nothing to alternate, so no repeat starts.
        if (spriteRenderer == null || spriteStates == null || spriteStates.Length <= 1)
        {
            return;
        }

        // A later call replaces the running repeat.
        CancelInvoke();
        // speed is the seconds between frames, not a rate, and the first frame is shown at once.
        InvokeRepeating("StartBlink", 0, speed);
    }

    private void StartBlink()
    {
        curIndex++;
        // Wraps the index: with three sprites it runs 1, 2, 0, 1 and so on.
        curIndex = curIndex % spriteStates.Length;
        // Null entries are skipped, so the previous sprite stays shown for that tick.
        if (spriteStates[curIndex])
        {
            spriteRenderer.sprite = spriteStates[curIndex];
        }
    }

    public void ResetOrigin()
    {
        if (originSprite != null)
        {
            spriteRenderer.sprite = originSprite;
        }
    }

    private void OnDestroy()
    {
        ResetOrigin();
        CancelInvoke();
    }
}
