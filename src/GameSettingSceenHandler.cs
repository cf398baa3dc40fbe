/*
 * Runs the pause/settings overlay. Start wires the music toggle, the store rating link, the
 * leaderboard and three exits: Back (or a background tap), Replay and Menu. Each exit plays the
 * "menu_hide" clip and tweens the panel material's _Size from 6.24 to 0 before handing control to
 * the game or UI manager. The three exit coroutines share isLeaving, so only the first tap after a
 * show goes through, and OnScreenShow re-arms them. Each show and each remote-config update reload
 * an optional banner image and rebind its click.
 */
using DG.Tweening;
using Firebase.Analytics;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameSettingSceenHandler : InstanceManager<GameSettingSceenHandler>, IScreenEventsHandler
{
	public Button btnMusic;

	public Button btnRate;

	public Button btnLeaderboard;

	public Button btnReplay;

	public Button btnMenu;

	public Button btnBack;

	public Button background;

	public Button banner;

	public Image imgMusic;

	public Sprite spriteMusicOn;

	public Sprite spriteMusicOff;

	private Animator anim;

	private bool isLeaving;

	protected override void Awake()
	{
		base.Awake();
		anim = GetComponent<Animator>();
	}

	private void Start()
	{
		// The icon is set here, after each toggle and on every OnScreenShow, so it follows a sound
		// state changed elsewhere while the screen was hidden.
		imgMusic.sprite = ((!InstanceManager<SoundManager>.Instance.IsOn()) ? spriteMusicOff : spriteMusicOn);
		btnMusic.onClick.AddListener(delegate
		{
			InstanceManager<SoundManager>.Instance.ToogleSound();
			imgMusic.sprite = ((!InstanceManager<SoundManager>.Instance.IsOn()) ? spriteMusicOff : spriteMusicOn);
		});
		btnRate.onClick.AddListener(delegate
		{
			OneTracker.Instance.TriggerEvent(FireBaseEvent.EVENT_RATE_CLICK);
			Application.OpenURL("market://details?id=" + Application.identifier);
		});
		btnLeaderboard.onClick.AddListener(delegate
		{
			GooglePlayGame.Instance.ShowLeaderboard(false);
		});
		btnReplay.onClick.AddListener(delegate
		{
			StartCoroutine(OnReplay());
		});
		// The Menu button is optional. Unity's bool conversion is false for an unassigned or
		// destroyed button, so no listener is added then.
		if ((bool)btnMenu)
		{
			btnMenu.onClick.AddListener(delegate
			{
				StartCoroutine(OnMenu());
			});
		}
		btnBack.onClick.AddListener(delegate
		{
			StartCoroutine(OnBack());
		});
		// A tap on the background behind the panel acts exactly like Back.
		background.onClick.AddListener(delegate
		{
			StartCoroutine(OnBack());
		});
		// This subscription is removed in OnDestroy, so a destroyed screen is not called back.
		EventManager.Instance.AddListener<RemoteConfigUpdatedEvent>(OnRemoteConfigUpdated);
	}

	private IEnumerator OnBack()
	{
		// The first tap leaves; later taps wait for the screen's next show.
		if (isLeaving)
		{
			yield break;
		}
		isLeaving = true;
		anim.Play("menu_hide");
		Material mat = GetComponent<Image>().material;
		DOTween.To(delegate(float value)
		{
			mat.SetFloat("_Size", value);
		}, 6.24f, 0f, AnimatorUtilities.GetAnimLength(anim, "menu_hide"));
		// The game action fires 0.5 s before the hide clip ends, so the next state starts while
		// the panel is still fading. For example, a 1.2 s clip waits 0.7 s. Realtime waiting keeps
		// this working while the game is paused.
		yield return new WaitForSecondsRealtime(AnimatorUtilities.GetAnimLength(anim, "menu_hide") - 0.5f);
		InstanceManager<Game2258.GameManager>.Instance.OnGamePause(isPause: false);
	}

	private IEnumerator OnReplay()
	{
		// This uses the same single-use guard as OnBack, so a Back tap followed by a Replay tap
		// runs only the Back path.
		if (isLeaving)
		{
			yield break;
		}
		isLeaving = true;
		anim.Play("menu_hide");
		Material mat = GetComponent<Image>().material;
		DOTween.To(delegate(float value)
		{
			mat.SetFloat("_Size", value);
		}, 6.24f, 0f, AnimatorUtilities.GetAnimLength(anim, "menu_hide"));
		yield return new WaitForSecondsRealtime(AnimatorUtilities.GetAnimLength(anim, "menu_hide") - 0.5f);
		InstanceManager<Game2258.GameManager>.Instance.OnGameReplay();
	}

	private IEnumerator OnMenu()
	{
		if (isLeaving)
		{
			yield break;
		}
		isLeaving = true;
		anim.Play("menu_hide");
		Material mat = GetComponent<Image>().material;
		DOTween.To(delegate(float value)
		{
			mat.SetFloat("_Size", value);
		}, 6.24f, 0f, AnimatorUtilities.GetAnimLength(anim, "menu_hide"));
		yield return new WaitForSecondsRealtime(AnimatorUtilities.GetAnimLength(anim, "menu_hide") - 0.5f);
		// The Menu path only shows the home screen; it calls neither OnGamePause nor OnGameReplay.
		InstanceManager<Game2258.UIManager>.Instance.ShowHome();
	}

	private void OnRemoteConfigUpdated(RemoteConfigUpdatedEvent eventparam)
	{
		ShowBanner();
	}

	private void ShowBanner()
	{
		// Both the link and the image URL must be non-empty. Otherwise nothing is loaded, and the
		// banner keeps whatever sprite and click it already had.
		if (!string.IsNullOrEmpty(RemoteSettingsConfig.AdsBannerLink) && !string.IsNullOrEmpty(RemoteSettingsConfig.AdsBannerImage))
		{
			StartCoroutine(NetworkUtils.LoadImageFromUrl(RemoteSettingsConfig.AdsBannerImage, OnComplete, 0, 0));
		}
		void OnComplete(Sprite sprite)
		{
			// A failed load (null sprite) leaves the previous banner untouched.
			if (!(sprite == null))
			{
				banner.GetComponent<Image>().sprite = sprite;
				// The banner reloads on every show and every config update, so old listeners are
				// cleared first. Without this, one click would log and open the link several
				// times.
				banner.onClick.RemoveAllListeners();
				banner.onClick.AddListener(delegate
				{
					Parameter[] parameters = new Parameter[2]
					{
						new Parameter("image", RemoteSettingsConfig.AdsBannerImage),
						new Parameter("link", RemoteSettingsConfig.AdsBannerLink)
					};
					// The event name is formatted with "SETTING" to tag which screen the banner
					// click came from.
					OneTracker.Instance.TriggerEvent(string.Format(FireBaseEvent.EVENT_BANNER_ADS_CLICK, "SETTING"), parameters);
					Application.OpenURL(RemoteSettingsConfig.AdsBannerLink);
				});
			}
		}
	}

	public void OnScreenShow()
	{
		// Clearing the flag here is the only thing that lets the exit buttons work again after one
		// has been used.
		isLeaving = false;
		anim.Play("menu_show");
		ShowBanner();
		Material mat = GetComponent<Image>().material;
		DOTween.To(delegate(float value)
		{
			mat.SetFloat("_Size", value);
		}, 0f, 6.24f, AnimatorUtilities.GetAnimLength(anim, "menu_show"));
		imgMusic.sprite = ((!InstanceManager<SoundManager>.Instance.IsOn()) ? spriteMusicOff : spriteMusicOn);
	}

	/// <summary>
	/// Nothing is done on hide, because the exit coroutines already play the hide animation
	/// themselves.
	/// </summary>
	public void OnScreenHide()
	{
	}

	private void OnDestroy()
	{
		EventManager.Instance.RemoveListener<RemoteConfigUpdatedEvent>(OnRemoteConfigUpdated);
	}
}
