/*
 * A countdown block. Each BlockSetEvent lowers its timer by one, and the warning animation starts
 * at three or fewer. At zero it greys the number, may play a sound and spawns an explosion under
 * itself. Once its destroy flag is set, Update waits a short delay, then shrinks, spins and
 * returns it to the spawner. OnEnable resets it so a bomb reused from the pool starts fresh, and
 * the remaining count goes into the saved block state.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions.Must;

public class Bomb : AbstractBlock
{
    public Sprite activeSprite;

    public Sprite disableSprite;

    public Animator anim;

    public GameObject explosionEffect;

    public AudioSource audioSource;

    public AudioClip clip;

    public TextMeshPro timerUI;

    private int bombTimer;

    /// <summary>
    /// Every write refreshes the number, its draw order and the warning check; OnEnable writes the
    /// field directly to skip this.
    /// </summary>
    public int BombTimer
    {
        get
        {
            return bombTimer;
        }
        set
        {
            bombTimer = value;
            timerUI.text = bombTimer.ToString();

            // logic sorting layer text
            timerUI.renderer.sortingLayerID = timerUI.transform.parent.GetComponent<Renderer>().sortingLayerID;
            timerUI.renderer.sortingOrder = timerUI.transform.parent.GetComponent<Renderer>().sortingOrder + 1;

            // The warning plays once per life: from 5, the drop to 3 starts it, and the drops to 2
            // and 1 don't restart it.
            if (BombTimer <= 3 && !isPlayingWarningAnim)
            {
                isPlayingWarningAnim = true;
                anim.Play("warning");
            }
        }
    }

    private bool isPlayingWarningAnim;

    private float time = DELAY_ANIMATION_TIME;


    protected override void Awake ()
    {
        base.Awake();
        // The listener stays registered until OnDestroy, so it is still called while the bomb sits
        // inactive in the pool.
        EventManager.Instance.AddListener<BlockSetEvent>(OnBlockSetEvent);
        isPlayingWarningAnim = false;
    }

    private void OnBlockSetEvent(BlockSetEvent eventparam)
    {
        // A bomb off the board (recycled into the pool) counts nothing.
        if (_isDestroy == true || !gameObject.activeInHierarchy)
        {
            return;
        }

        // Goes through the setter so the text and the warning update.
        BombTimer -= 1;
        if (BombTimer <= 0)
        {
            anim.enabled = false;
            timerUI.color = Color.grey;

            if (audioSource && clip && InstanceManager<SoundManager>.Instance.IsOn())
            {
                audioSource.PlayOneShot(clip);
            }

            // The explosion is parented to the bomb at its position, so it moves with the bomb and
            // goes with it when the bomb is removed.
            GameObject explosionObj = Instantiate(explosionEffect);
            Transform explosionET = explosionObj.transform;
            explosionET.SetParent(transform);
            explosionET.position = transform.position;

            // Hides the first sprite child, the icon; OnEnable looks it up including inactive
            // objects so it can show it again.
            GetComponentInChildren<SpriteRenderer>().gameObject.SetActive(false);
        }
    }

    protected virtual void OnEnable()
    {
        // Resets the count on every enable; writing the field skips the setter, so the text is not
        // updated here. A bomb spawned again from the pool starts as a new one: icon shown (an
        // explosion hid it), animator on, warning not yet played, full delay before its removal.
        bombTimer = InstanceManager<DroppingManager>.Instance.bombTimer;
        isPlayingWarningAnim = false;
        anim.enabled = true;
        time = DELAY_ANIMATION_TIME;

        SpriteRenderer icon = GetComponentInChildren<SpriteRenderer>(true);
        icon.gameObject.SetActive(true);
        icon.sprite = activeSprite;
    }

    private void Update()
    {
        if (!_isDestroy)
        {
            return;
        }

        // time starts at DELAY_ANIMATION_TIME and falls by frame time. Once it goes negative, the
        // tween starts a single time, guarded by _isDestroyTweening.
        if (time >= 0)
        {
            time -= Time.deltaTime;
        }
        else if (!_isDestroyTweening)
        {
            _isDestroyTweening = true;
            // Unparented, it stops following its old parent while it shrinks to zero and turns 160
            // degrees over ANIMATED_TIME. When the turn finishes, the spawner's Destroy takes the
            // object.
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
        
    }

    public override void ReceiveBlock()
    {
        base.ReceiveBlock();
        GetReward();
    }

    public override void ShowDisableState()
    {
        if (GetComponentInChildren<SpriteRenderer>())
        {
            GetComponentInChildren<SpriteRenderer>().sprite = disableSprite;
        }
    }
    public override GameState.BlockState SaveToBlockState()
    {
        // Stores the remaining count. The sprite-type slot is 0, where Coin stores its background
        // type.
        var saveState = new GameState.BlockState(BlockType.BOMB, Position, 0, bombTimer);
        return saveState;
    }

    private void OnDestroy()
    {
        isPlayingWarningAnim = false;
        EventManager.Instance.RemoveListener<BlockSetEvent>(OnBlockSetEvent);
    }
}
