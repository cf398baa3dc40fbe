using DG.Tweening;
using UnityEngine;

public class HelpItem : AbstractBlock {

	public SpriteRenderer icon;

	public HELPS help;

	public Sprite activeSprite;

	public Sprite disableSprite;

	float time = DELAY_ANIMATION_TIME;

	//--------------------------------------------
	// Can destory
	//--------------------------------------------
	public void UnlockHelp () {
		InstanceManager<SpawnerManager>.Instance.Destroy (this.gameObject);
	}

	protected virtual void OnEnable () {
		// Resets to the active sprite each time the piece is enabled, since ShowDisableState may
		// have swapped it.
		icon.sprite = activeSprite;
	}

	void Update () {
		if (!_isDestroy) {
			return;
		}
		// Counts down the delay first, then starts the scale-up and fade once; UnlockHelp destroys
		// the object at the end.
		if (time >= 0) {
			time -= Time.deltaTime;
		} else if (!_isDestroyTweening) {
			_isDestroyTweening = true;
			// Detached from the parent so the doubling of scale is not affected by the parent's
			// transform.
			Transform.SetParent (null);
			Transform.DOScale (Transform.localScale * 2.0f, ANIMATED_TIME).OnComplete (
				UnlockHelp
			);
			foreach (var spriteRenderer in GetComponentsInChildren<SpriteRenderer>()) {
				spriteRenderer.DOFade (0, ANIMATED_TIME);
			}
		}
	}

	//------------------------------------------------
	public override void ReceiveBlock () {
		base.ReceiveBlock ();
		// Collecting the piece registers its help type, unless it is already available.
		InstanceManager<HelpsManager>.Instance.AddAvailableHelp (
			help
		);
	}

	//---------------------------------------
	//MARK:- Abstract block
	//---------------------------------------
	public override void ShowDisableState () {
		icon.sprite = disableSprite;
	}


	//---------
	//MARK:- Save
	//---------
	public override GameState.BlockState SaveToBlockState () {
		// Defaults to HELP1 so any help value not listed below still saves as a valid block.
		BlockType type = BlockType.HELP1;
		switch (help) {
		case HELPS.HELPS1:
			type = BlockType.HELP1;
			break;
		case HELPS.HELPS2:
			type = BlockType.HELP2;
			break;
		case HELPS.HELPS3:
			type = BlockType.HELP3;
			break;
		case HELPS.HELPS4:
			type = BlockType.HELP4;
			break;
		}
		// The last argument is always 0 for help pieces.
		GameState.BlockState blockState = new GameState.BlockState (
			type, Position, 0
		);
		return blockState;
	}
}
