/*
 * A board block worth CoinValue gold. Receiving it adds the gold, raises a claim event and fires a
 * one-shot OnCoinDestroy callback. Its background sprite is remembered so that disable and face
 * changes can be undone. Its saved state records that sprite's type, the value and a quest-reward
 * flag. Once its destroy flag is set, Update runs the same delayed shrink-and-spin removal as the
 * bomb.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions.Must;
using Game2258;

public class Coin: AbstractBlock {
    public SpriteRenderer bgBlock;
    public SpriteRenderer icCoin;
    public Sprite activeSprite;
    public Sprite disableSprite;
    public Sprite blockDisableSprite;
    public TextMeshPro textCoin;

    [HideInInspector]
    public bool IsRewardOfQuest;
        
    private int coinValue = 1;
    private UnityEngine.Sprite _originSprite;
    private float time = DELAY_ANIMATION_TIME;
    public Action OnCoinDestroy;
        
    /// <summary>
    /// Each enable resets the icon to its active sprite and draws it on the Block layer at order 2.
    /// </summary>
    protected virtual void OnEnable()
    {
        icCoin.sprite = activeSprite;
        icCoin.sortingLayerID =  SortingLayer.NameToID("Block");
        icCoin.sortingOrder = 2;
    }
    
    public Sprite OriginSprite
    {
        get
        {
            return _originSprite;
        }
        // Setting the value also shows it; ResetFace and saving both rely on the stored value.
        set
        {
            _originSprite = value;
            bgBlock.sprite = value;
        }
    }

    public int CoinValue
    {
        get
        {
            return coinValue;
        }
        set
        {
            coinValue = value;
            // A number shows only above 1: a value of 1 shows no text, and 3 shows "3".
            if (coinValue > 1)
            {
                textCoin.text = coinValue.ToString();
                textCoin.sortingLayerID =  SortingLayer.NameToID("Block");
                textCoin.sortingOrder = 2;
            } else
            {
                textCoin.text = string.Empty;
            }
        }
    }


    private void Update()
    {
        if (!_isDestroy)
        {
            return;
        }
        
        // The delay counts down once, then the guarded tween below starts a single time.
        if (time >= 0)
        {
            time -= Time.deltaTime;
        }
        else if (!_isDestroyTweening)
        {
            _isDestroyTweening = true;
            Transform.SetParent(null);
            Transform.DOScale(Vector3.zero, ANIMATED_TIME);
            Transform.DOLocalRotate(new Vector3(0f, 0f, 160f), ANIMATED_TIME).OnComplete(() =>
            {
                InstanceManager<SpawnerManager>.Instance.Destroy(gameObject);
            });
        }
    }

    public void GetReward()
    {
        InstanceManager<MoneyManager>.Instance.AddGolds(CoinValue, false);
        GlobalEventTrigger.TriggerEvent_OnClaimCoinOnBoard(new OnClaimCoinOnBoard { amount = CoinValue });
    }

    public override void ReceiveBlock()
    {
        base.ReceiveBlock();
        GetReward();
        OnCoinDestroy?.Invoke();
        // Cleared after the call, so the same handlers cannot run again on a later receive.
        OnCoinDestroy = null;
    }

    public override void ShowDisableState()
    {
        icCoin.sprite = disableSprite;
        bgBlock.sprite = blockDisableSprite;
    }

    public override GameState.BlockState SaveToBlockState()
    {
        // MapManager maps the remembered background back to its sprite type, stored as an int.
        BlockSpriteType spriteType = InstanceManager<MapManager>.Instance.GetSpriteType(OriginSprite);
        var saveState = new GameState.BlockState(BlockType.COIN, Position, (int)spriteType, CoinValue)
        {
            IsRewardOfQuest = IsRewardOfQuest
        };
        return saveState;
    }

    public override void ResetFace()
    {
        bgBlock.sprite = OriginSprite;
    }

    /// <summary>
    /// Leaves OriginSprite unchanged, so ResetFace can undo this.
    /// </summary>
    public override void ChangeSprite(Sprite newSprite)
    {
        bgBlock.sprite = newSprite;
    }
}
