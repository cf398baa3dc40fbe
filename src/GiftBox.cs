/*
 * Shows a gift box Spine animation that crosses the screen in three equal phases: it slides in
 * from the left to the centre, holds, then slides out to the right and hides. The first tap pauses
 * the movement and plays the open animation, which hides the box when it completes. One second
 * after that tap, the callback passed to Show runs. Show clears the tap guard and kills tweens
 * left from an earlier pass.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GiftBox : InstanceManager<GiftBox>
{
	public SkeletonGraphic animator;

	[SpineAnimation("", "", true, false)]
	public string giftBoxFly;

	[SpineAnimation("", "", true, false)]
	public string giftBoxOpen;

	private UnityAction OnClick;

	private bool isClicked;

	private void Awake()
	{
		// The box is tappable only if a child Button exists.
		if ((bool)GetComponentInChildren<Button>())
		{
			GetComponentInChildren<Button>().onClick.AddListener(delegate
			{
				if (!isClicked)
				{
					isClicked = true;
					transform.DOPause();
					Play(GiftBoxType.GIFT_BOX_OPEN, loop: false, Hide);
					// Invoke by method name delays the callback by 1 s, independent of how long
					// the open animation lasts.
					Invoke("OnClickGift", 1f);
				}
			});
		}
		Hide();
	}

	public void Show(float duration = 21f, UnityAction onClick = null)
	{
		Hide();
		// Moves left from an earlier show, running or paused, end here.
		base.transform.DOKill();
		isClicked = false;
		OnClick = onClick;
		base.transform.localPosition = new Vector3(-Screen.width, -400f, 0f);
		Play(GiftBoxType.GIFT_BOX_FLY, loop: true);
		// With the default 21 s, the box reaches the centre at 7 s and waits there until 14 s. It
		// then leaves over the last 7 s.
		base.transform.DOLocalMoveX(0f, duration / 3f);
		base.transform.DOLocalMoveX(Screen.width, duration / 3f).SetDelay(duration / 3f * 2f).OnComplete(delegate
		{
			Hide();
		});
	}

	private void OnClickGift()
	{
		if (OnClick != null)
		{
			OnClick();
		}
	}

	private bool Play(GiftBoxType type, bool loop = false, Action onComplete = null)
	{
		// Returns false when there is no animator or the chosen animation name is empty. Callers
		// here ignore the result.
		if (!animator)
		{
			return false;
		}
		string text = null;
		switch (type)
		{
		case GiftBoxType.GIFT_BOX_FLY:
			text = giftBoxFly;
			break;
		case GiftBoxType.GIFT_BOX_OPEN:
			text = giftBoxOpen;
			break;
		}
		if (TextUtil.Empty(text))
		{
			return false;
		}
		animator.gameObject.SetActive(value: true);
		animator.PlayAnimation(text, loop, onComplete);
		return true;
	}

	public void Hide()
	{
		if ((bool)animator)
		{
			((Component)animator).gameObject.SetActive(value: false);
		}
	}
}
