/*
 * Holds the current score. The setter copies it to persistent data and the gameplay UI. When the
 * score passes the best score, the setter reports it to the leaderboard and, at most once per
 * game, shows the new-record effect, optionally after an ad. OnGameStart restores the saved score
 * and re-arms the once-per-game flag. OnGameOver disarms the flag and plays confetti when the
 * score reaches the best.
 */
using Game2258;
using PeldaTro;
using TMPro;
using UnityEngine;

public class ScoreManager : AbstractGameEventsHandler<ScoreManager>
{
    public Score scoreUI;
    ulong _score;
    /// <summary>
    /// True means the new-record effect is unavailable for now. It starts true, so no effect
    /// appears before the first OnGameStart.
    /// </summary>
    bool isShowNewRecordEffect = true;

    public ulong Score
    {
        get { return _score; }
        set
        {
            _score = value;
            InstanceManager<PersistentDataManager>.Instance.CurrentScore = value;
            if (InstanceManager<GamePlaySceenHandler>.Instance)
            {
                InstanceManager<GamePlaySceenHandler>.Instance.UpdateScoreUI(value);
            }

            if (value > InstanceManager<PersistentDataManager>.Instance.BestScore)
            {
                // The leaderboard is updated on every set above the best score, not only the first
                // time.
                GooglePlayGame.Instance.UpdatePlayerBestScore(Score);
                // The effect needs no tutorial manager, the flag still clear, and the
                // per-play-mode "first_game_over" key above 0.
                if (!InstanceManager<TutManager>.Instance && isShowNewRecordEffect == false && PlayerPrefs.GetInt("first_game_over" + InstanceManager<Config>.Instance.PlayMode(), 0) > 0)
                {
                    isShowNewRecordEffect = true;
                    // With the remote setting on, the effect waits for the ad to complete or fail
                    // to load. The OnReachNewHighScore event is raised only in the no-ad branch.
                    if (RemoteSettingsConfig.NewHighScoreAdsShow)
                    {
                        AdListenerContainer container = new AdListenerContainer
                        {
                            OnAdFailedToLoad = delegate (AdNetwork network, AdPlacement placement)
                            {
                                if (InstanceManager<Finder>.Instance && InstanceManager<Finder>.Instance.NewRecordEffect)
                                {
                                    InstanceManager<Finder>.Instance.NewRecordEffect.ShowEffect();
                        UIConfettiController.Instance.Show(InstanceManager<SoundManager>.Instance.Volume());
                                }
                            },
                            OnAdCompleted = delegate (AdNetwork network, AdPlacement placement, AdEndedEventArgs arg3)
                            {
                                if (InstanceManager<Finder>.Instance && InstanceManager<Finder>.Instance.NewRecordEffect)
                                {
                                    InstanceManager<Finder>.Instance.NewRecordEffect.ShowEffect();
                                    UIConfettiController.Instance.Show(InstanceManager<SoundManager>.Instance.Volume());
                                }
                            }
                        };
                        AdsController.Instance.ShowAd(AdPlacement.NewHighScore, container);
                    }
                    else if (InstanceManager<Finder>.Instance && InstanceManager<Finder>.Instance.NewRecordEffect)
                    {
                        InstanceManager<Finder>.Instance.NewRecordEffect.ShowEffect();
                        UIConfettiController.Instance.Show(InstanceManager<SoundManager>.Instance.Volume());
                        GlobalEventTrigger.TriggerEvent_OnReachNewHighScore(new OnReachNewHighScore());
                    }
                }
            }

        }
    }

    public override void OnGameStart()
    {
        base.OnGameStart();
        // The score is restored while the flag still holds its earlier value, and the flag is
        // cleared only afterwards.
        Score = PersistentDataManager.Instance.CurrentScore;
        isShowNewRecordEffect = false;
        if (RemoteSettingsConfig.NewHighScoreAdsShow)
        {
            // Preloads the high-score ad so it is ready if a record is reached.
            AdsController.Instance.Load(AdPlacement.NewHighScore, null);
        }
    }

    public override void OnGameOver()
    {
        base.OnGameOver();
        isShowNewRecordEffect = false;
        // A tie with the best score also triggers confetti. The confetti volume is 1 or 0
        // depending on whether sound is on.
        if (Score >= PersistentDataManager.Instance.BestScore)
        {
            ConfettiController.Instance.Show(SoundManager.Instance.IsOn() ? 1 : 0);
        }
    }

    public void ShowScoreUI(string score)
    {
        // Does nothing when no Score component is assigned.
        if (scoreUI)
        {
            scoreUI.Show(score);
        }
    }
}
