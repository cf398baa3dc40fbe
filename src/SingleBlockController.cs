/*
 * Controls a single block's sprite and its removal. The SpriteRenderer is cached lazily through
 * the Sprite property, and the block switches between its origin sprite, a disabled sprite and
 * given sprites. It saves its sprite type and position to game state. Once marked destroyed, it
 * waits a delay, then shrinks and rotates before destroying itself.
 */
using DG.Tweening;
using UnityEngine;

public class SingleBlockController : AbstractBlock
{
    /// <summary>
    /// Filled lazily by the Sprite property. MouseDown and MouseUp read this field directly, so
    /// they rely on Sprite having been accessed first.
    /// </summary>
    SpriteRenderer _spriteRenderer;
    int _spriteIndex;
    int _spriteStateIndex;

    Sprite originSprite;
    /// <summary>
    /// Countdown before the destroy tween, decreased each frame once _isDestroy is set.
    /// </summary>
    float time = AbstractBlock.DELAY_ANIMATION_TIME;

    public Sprite Sprite
    {
        get
        {
            if (!_spriteRenderer)
            {
                _spriteRenderer = GetComponent<SpriteRenderer>();
            }
            return _spriteRenderer.sprite;
        }
        set
        {
            if (!_spriteRenderer)
            {
                _spriteRenderer = GetComponent<SpriteRenderer>();
            }
            _spriteRenderer.sprite = value;
        }
    }

    public Sprite OriginSprite
    {
        get { return originSprite; }
        set { originSprite = value; }
    }

    void Update()
    {
        if (_isDestroy)
        {
            // After the delay runs out, the scale and rotate tweens start once; Destroy takes
            // effect at the end of them.
            if (time >= 0)
            {
                time -= Time.deltaTime;
            }
            else if (!_isDestroyTweening)
            {
                _isDestroyTweening = true;
                // Detaching first lets the tween run on its own even if the former parent moves or
                // is removed.
                transform.SetParent(null);
                transform.DOScale(Vector3.zero, AbstractBlock.ANIMATED_TIME);
                transform.DOLocalRotate(new Vector3(0f, 0f, 160f), AbstractBlock.ANIMATED_TIME).OnComplete(delegate
                {
                    Destroy(gameObject);
                });
            }
        }
    }

    public void MouseDown()
    {
        _spriteRenderer.sortingOrder = 10;
        // Pushes the block outward by 25%, which MouseUp undoes. Example: (2, 0) becomes (2.5, 0)
        // and then (2, 0) again, so the calls must come in pairs.
        transform.localPosition *= 1.25f;
    }

    public void MouseUp()
    {
        _spriteRenderer.sortingOrder = 1;
        transform.localPosition /= 1.25f;
    }

    public override void ReceiveBlock()
    {
        base.ReceiveBlock();
        if (InstanceManager<TutManager>.Instance)
        {
            return;
        }
        // The counter is not increased while a tutorial is running.
        InstanceManager<MapManager>.Instance.SingleBlocksGetFromLastCoin++;
    }

    public override void ShowDisableState()
    {
        BlockSpriteType currentType = InstanceManager<MapManager>.Instance.GetSpriteType(OriginSprite);
        // The disabled sprite is looked up by the type of the origin sprite, not the current one.
        Sprite = InstanceManager<MapManager>.Instance.BlockSpriteDictionary[currentType].disableSprite;
    }

    public override GameState.BlockState SaveToBlockState()
    {
        // The sprite type is stored as its int value next to the block type and position.
        int spriteIndex = (int) InstanceManager<MapManager>.Instance.GetSpriteType(OriginSprite);
        GameState.BlockState blockState = new GameState.BlockState(BlockType.Single, Position, spriteIndex);
        return blockState;
    }

    public override void ResetFace()
    {
        Sprite = originSprite;
    }

    public override void ChangeSprite(Sprite newSprite)
    {
        Sprite = newSprite;
    }
}
