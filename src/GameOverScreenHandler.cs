/*
 * Runs the game-over screen. Awake wires the buttons once, and each OnScreenShow plays the show
 * animation, counts the score up and fills in the best score. The menu and replay buttons both
 * play the hide animation while tweening the material's "_Size" from 6.24 to 0. They then hand off
 * to UIManager.ShowHome or GameManager.OnGameReplay, and isLeaving lets only one of them run until
 * the next show.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Game2258;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameOverScreenHandler : AbstractGameEventsHandler<GameOverScreenHandler>, IScreenEventsHandler
{
    public Button btnMenu;
    public Button btnReplay;
    public Button btnRate;
    public Button btnMusic;
    public Button btnLeaderboard;

    public TextMeshProUGUI txtScore;
    public TextMeshProUGUI txtBest;

    public Image imgMusic;
    public Sprite spriteMusicOn;
    public Sprite spriteMusicOff;
		public SkeletonGraphic spineAnim;
    [SpineAnimation]
    public string gameOverTitle;
    private Animator anim;
    private bool isLeaving;

    private void Awake()
    {
        // The menu button is optional and is wired only when assigned.
        if (btnMenu)
        {
            btnMenu.onClick.AddListener(() => StartCoroutine(OnMenu()));
        }

        btnReplay.onClick.AddListener(OnBtnReplayClicked);

        btnRate.onClick.AddListener(() =>
        {
            OneTracker.Instance.TriggerEvent(FireBaseEvent.EVENT_RATE_CLICK);
            Application.OpenURL("market://details?id=" + Application.identifier);
        });

        imgMusic.sprite = SoundManager.Instance.IsOn() ? spriteMusicOn : spriteMusicOff;
        btnMusic.onClick.AddListener(() =>
        {
            SoundManager.Instance.ToogleSound();
            imgMusic.sprite = SoundManager.Instance.IsOn() ? spriteMusicOn : spriteMusicOff;
        });

        btnLeaderboard.onClick.AddListener(() => GooglePlayGame.Instance.ShowLeaderboard());

        anim = GetComponent<Animator>();
    }

    IEnumerator OnMenu()
    {
        // The first tap leaves; later taps wait for the screen's next show.
        if (isLeaving)
        {
            yield break;
        }
        isLeaving = true;
        anim.Play("menu_hide");
        var mat = GetComponent<Image>().material;
        DOTween.To((value) => { mat.SetFloat("_Size", value); }, 6.24f, 0f,
            AnimatorUtilities.GetAnimLength(anim, "menu_hide"));
        // The hand-off comes half a second before the hide clip ends, so a 1.5 s clip hands off
        // after 1 s. Real time is used, so a changed time scale does not stretch the wait.
        yield return new WaitForSecondsRealtime(
            AnimatorUtilities.GetAnimLength(anim, "menu_hide") - 0.5f);
        UIManager.Instance.ShowHome();
    }

    IEnumerator OnBack()
    {
        if (isLeaving)
        {
            yield break;
        }
        isLeaving = true;
        GameState.GetInstance().gameIsFinish = true;
        anim.Play("menu_hide");
        var mat = GetComponent<Image>().material;
        DOTween.To((value) => { mat.SetFloat("_Size", value); }, 6.24f, 0f,
            AnimatorUtilities.GetAnimLength(anim, "menu_hide"));
        yield return new WaitForSecondsRealtime(
            AnimatorUtilities.GetAnimLength(anim, "menu_hide") - 0.5f);
        GameManager.Instance.OnGameReplay();
    }

    void OnBtnReplayClicked()
    {
        StartCoroutine(OnBack());
    }

    public void SetScore(ulong value)
    {
        // Resetting first makes each show count up from the reset value rather than from the last
        // shown score.
        txtScore.GetComponent<NumberCounterEffect>().ResetValue();
        StartCoroutine(CountingScoreEffect(value));
    }

    IEnumerator CountingScoreEffect(ulong value)
    {
        // Counting starts one second after the screen shows and runs for three seconds, formatted
        // with group separators.
        yield return new WaitForSeconds(1f);
        txtScore.GetComponent<NumberCounterEffect>().AddValue((int) value, 3f, "N0");
    }

    public void OnScreenShow()
    {
        // Re-arms the leave buttons for this showing.
        isLeaving = false;
        anim.Play("menu_show");
        SetScore(ScoreManager.Instance.Score);
        txtBest.text = PersistentDataManager.Instance.BestScore.ToString("N0");
        var mat = GetComponent<Image>().material;
        DOTween.To((value) => { mat.SetFloat("_Size", value); }, 0f, 6.24f,
            AnimatorUtilities.GetAnimLength(anim, "menu_show")).OnComplete(() =>
        {
            // The title animation waits for the show tween to finish.
            spineAnim.PlayAnimation(gameOverTitle);
        });
        // Sound may have been toggled elsewhere since Awake.
        imgMusic.sprite = SoundManager.Instance.IsOn() ? spriteMusicOn : spriteMusicOff;
    }

    public void OnScreenHide()
    {
    }
}
