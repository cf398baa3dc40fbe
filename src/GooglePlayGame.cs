/*
 * Connects the game to Google Play Games leaderboards. Start waits until a Config instance has a
 * non-empty leaderboard id, caches the game config, and signs in silently if an earlier sign-in
 * saved the gps_logged flag. Login activates the platform and authenticates; on success it saves
 * that flag, subscribes to a messaging topic, submits the stored best score and raises
 * OnLoginSuccess. Every score submission picks the classic or survival leaderboard from
 * Config.ClassicMode and sends PersistentDataManager's best score rather than a passed value.
 */
using System.Collections;
using Game2258;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

public class GooglePlayGame : SingletonBehaviour<GooglePlayGame>
{
    GameConfig gameConfig;

    public System.Action OnLoginSuccess;

    private IEnumerator Start()
    {
        if (!InstanceManager<Config>.Instance)
            yield break;

        // Polled once per frame; gameConfig is cached only after the id is filled in.
        while (TextUtil.Empty(InstanceManager<Config>.Instance.GameConfig.leaderboardid))
        {
            yield return null;
        }

        gameConfig = InstanceManager<Config>.Instance.GameConfig;

        if (PlayerPrefs.GetInt("gps_logged", 0) == 1)
        {
            StartCoroutine(Login(null));
        }
    }

    public void Login()
    {
        StartCoroutine(Login(null));
    }

    public IEnumerator Login(UnityEngine.Events.UnityAction<bool> callback)
    {
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        yield return new WaitForSeconds(0.1f);
        try
        {
            Social.localUser.Authenticate((bool success) =>
            {
                Debug.Log("login GPG " + success);
                // The callback receives failures too, because it runs before the early return
                // below.
                if (callback != null) callback.Invoke(success);

                if (!success)
                    return;

                PlayerPrefs.SetInt("gps_logged", 1);

                CloudMessageReceiver.SubscribeTopic("op-login-gpg");

                Social.ReportScore((long)InstanceManager<PersistentDataManager>.Instance.BestScore,
                        InstanceManager<Config>.Instance.ClassicMode ? gameConfig.leaderboardid : gameConfig.survivalLeaderboardid,
                        success1 =>
                        {
                            Debug.Log("post exp " + success1);
                        });

                if (OnLoginSuccess != null)
                    OnLoginSuccess.Invoke();
            });
        }
        catch (System.Exception)
        {

        }
    }

    public void UpdatePlayerBestScore(ulong score)
    {
        // Stored locally first so the best score is kept even when the player is not signed in;
        // the report then sends the manager's best score, not the argument.
        InstanceManager<PersistentDataManager>.Instance.SetPlayerBestScore(score);

        if (!Social.localUser.authenticated)
        {
            return;
        }

        Social.ReportScore((long)InstanceManager<PersistentDataManager>.Instance.BestScore,
                InstanceManager<Config>.Instance.ClassicMode ? gameConfig.leaderboardid : gameConfig.survivalLeaderboardid,
                success =>
                {
                    Debug.Log("post exp " + success);
                });
    }

    public void ShowLeaderboard(bool ShowAll = false)
    {
        Debug.Log("show leaderboard");

        if (!Social.localUser.authenticated)
        {
            // Signs in first and, on success, calls itself again with false, so this path opens
            // the single board for the current mode.
            StartCoroutine(Login((success) =>
            {
                if (success)
                {
                    ShowLeaderboard(false);
                }
            }));

            return;
        }

        Social.ReportScore((long)InstanceManager<PersistentDataManager>.Instance.BestScore,
                InstanceManager<Config>.Instance.ClassicMode ? gameConfig.leaderboardid : gameConfig.survivalLeaderboardid,
                success =>
                {
                    Debug.Log("post exp " + success);
                });

        if (ShowAll)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
        else
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(
                InstanceManager<Config>.Instance.ClassicMode ? gameConfig.leaderboardid : gameConfig.survivalLeaderboardid);
        }
    }
}
