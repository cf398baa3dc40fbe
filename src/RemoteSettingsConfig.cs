/*
 * Holds game and advertising settings as static properties that any code can read without a
 * reference to the component. Start first sets hard-coded defaults, then picks a source from
 * remoteConfigSource. The Firebase path checks dependencies, registers those defaults with
 * Firebase Remote Config, fetches and copies values back into the statics. Any other source
 * subscribes to Unity's RemoteSettings.Updated, whose handler reads each key with the current
 * value as its fallback. Both paths end by raising RemoteConfigUpdatedEvent, so listeners re-read
 * the statics after every update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase;
using Firebase.RemoteConfig;
using UnityEngine;
using Random = UnityEngine.Random;

public class RemoteSettingsConfig : SingletonBehaviour<RemoteSettingsConfig>
{
    /// <summary>
    /// Chooses the Firebase path or the Unity RemoteSettings path in Start; it is read only there.
    /// </summary>
    public RemoteConfigSource remoteConfigSource;
    /// <summary>
    /// When true, every received key is also written to the log after an update.
    /// </summary>
    public bool DEBUG;

    public static bool PauseAdsEnable { get; private set; }
    public static long PauseAdsInterval { get; private set; }
    public static bool GifBoxEnable { get; private set; }
    public static long GifBoxPerSession { get; private set; }
    /// <summary>
    /// Unlike most settings here, this and the other settings with public setters can also be
    /// written from outside the class.
    /// </summary>
    public static long GiftBoxGoldAds { get; set; }
    public static bool SuggestAdsShow { get; private set; }
    public static bool BannerAdsShow { get; private set; }

    public static bool GameOverAdsShow { get; private set; }
    public static long GameOverAdsInterval { get; private set; }
    public static bool NewHighScoreAdsShow { get; private set; }

    public static string PriorityAdNetwork { get; private set; }

    public static bool AdmobEnable { get; private set; }

    public static bool FANEnable { get; private set; }

    public static bool UnityAdsEnable { get; private set; }

    public static long MoveAdsInterval { get; private set; }
    public static long RevivePrice { get; private set; }
    public static string AdsBannerImage { get; set; }
    public static string AdsBannerLink { get; set; }
    public static long FreeGoldAds { get; set; }
    public static long FreeGoldAdsPerDay { get; set; }
    
    public static long LuckyTurnPerAds { get; set; }
    public static long LuckyMaxAdWatchPerDay { get; set; }
    public static long LuckyDoubleGoldInterval { get; set; }

    /// <summary>
    /// Stays UnavailableOther until the Firebase dependency check finishes and stores its result.
    /// </summary>
    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

    private void Start()
    {
        // These values must be set before the switch below, since both paths use them as fallbacks
        // for keys with no remote value.
        PauseAdsEnable = false;
        PauseAdsInterval = 2;
        
        MoveAdsInterval = 120;
        RevivePrice = 100;
        FreeGoldAds = 300;
        GiftBoxGoldAds = 500;
        FreeGoldAdsPerDay = 5;
        
        LuckyTurnPerAds = 1;
        LuckyMaxAdWatchPerDay = 3;
        LuckyDoubleGoldInterval = 1800;

        GifBoxEnable = true;
        GifBoxPerSession = 5;
        
        SuggestAdsShow = false;
        BannerAdsShow = true;

        GameOverAdsShow = false;
        GameOverAdsInterval = 1;
        NewHighScoreAdsShow = false;

        PriorityAdNetwork = "Unity";

        AdmobEnable = false;

        FANEnable = false;

        UnityAdsEnable = true;

        AdsBannerImage = string.Empty;
        AdsBannerLink = string.Empty;

        switch (remoteConfigSource)
        {
            case RemoteConfigSource.FIREBASE:
                // This continuation can run on a worker thread, and so can InitializeFirebase and
                // the fetch callbacks; RemoteConfigUpdatedEvent is handed to the main thread.
                FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
                {
                    // Result blocks only briefly here, because ContinueWith runs after the check
                    // has finished.
                    dependencyStatus = task.Result;
                    if (dependencyStatus == DependencyStatus.Available)
                    {
                        InitializeFirebase();
                    }
                    else
                    {
                        Debug.LogError(
                            "Could not resolve all Firebase dependencies: " + dependencyStatus);
                    }
                });
                break;
            default:
                // Values keep the defaults above until Unity raises its Updated event.
                RemoteSettings.Updated += UnityRemoteSettingsUpdated;
                break;
        }
    }

    private void InitializeFirebase()
    {
        // Keys here must match the strings read in FirebaseRemoteSettingsUpdated, or a read falls
        // back to Firebase's empty value instead of these defaults.
        var defaults = new Dictionary<string, object>();
        defaults.Add("pause_ads_interval", PauseAdsInterval);
        defaults.Add("move_ads_interval", MoveAdsInterval);
        defaults.Add("revive_price", RevivePrice);
        defaults.Add("free_gold_ads_amount", FreeGoldAds);
        defaults.Add("gift_box_gold_ads_amount", GiftBoxGoldAds);
        defaults.Add("free_gold_ads_per_day", FreeGoldAdsPerDay);
        defaults.Add("lucky_turn_per_ads",LuckyTurnPerAds);
        defaults.Add("lucky_max_ad_watch_per_day",LuckyMaxAdWatchPerDay);
        defaults.Add("lucky_double_gold_interval",LuckyDoubleGoldInterval);
        defaults.Add("suggest_show_ads", SuggestAdsShow);
        defaults.Add("pause_show_ads", PauseAdsEnable);
        defaults.Add("gift_box_enable", GifBoxEnable);
        defaults.Add("gift_box_per_session", GifBoxPerSession);
        defaults.Add("top_banner_show_ads", BannerAdsShow);
        defaults.Add("game_over_show_ads", GameOverAdsShow);
        defaults.Add("game_over_show_ads_interval", GameOverAdsInterval);
        defaults.Add("new_high_score_show_ads", NewHighScoreAdsShow);
        defaults.Add("priority_ad_network", PriorityAdNetwork);
        defaults.Add("ads_banner_image", AdsBannerImage);
        defaults.Add("ads_banner_link", AdsBannerLink);
        defaults.Add("admob_enable", AdmobEnable);
        defaults.Add("fan_enable", FANEnable);
        defaults.Add("unity_ads_enable", UnityAdsEnable);

        // Defaults are registered before FetchData, so reads made before a fetch succeeds still
        // return the values set in Start.
        FirebaseRemoteConfig.SetDefaults(defaults);

        Debug.Log("RemoteConfig configured and ready!");

        FetchData();
    }


    private void UnityRemoteSettingsUpdated()
    {
        Debug.Log("Remote setting updated");
        // GetInt returns an int, so each long setting is cast down for the fallback and widened
        // again when stored.
        PauseAdsInterval = RemoteSettings.GetInt("pause_ads_interval", (int)PauseAdsInterval);
        MoveAdsInterval = RemoteSettings.GetInt("move_ads_interval", (int)MoveAdsInterval);
        RevivePrice = RemoteSettings.GetInt("revive_price", (int)RevivePrice);
        FreeGoldAds = RemoteSettings.GetInt("free_gold_ads_amount", (int)FreeGoldAds);
        GiftBoxGoldAds = RemoteSettings.GetInt("gift_box_gold_ads_amount", (int)GiftBoxGoldAds);
        FreeGoldAdsPerDay = RemoteSettings.GetInt("free_gold_ads_per_day", (int)FreeGoldAdsPerDay);
        LuckyTurnPerAds = RemoteSettings.GetInt("lucky_turn_per_ads", (int)LuckyTurnPerAds);
        LuckyMaxAdWatchPerDay = RemoteSettings.GetInt("lucky_max_ad_watch_per_day", (int)LuckyMaxAdWatchPerDay);
        LuckyDoubleGoldInterval = RemoteSettings.GetInt("lucky_double_gold_interval", (int)LuckyDoubleGoldInterval);
        SuggestAdsShow = RemoteSettings.GetBool("suggest_show_ads", SuggestAdsShow);
        PauseAdsEnable = RemoteSettings.GetBool("pause_show_ads", PauseAdsEnable);
        GifBoxEnable = RemoteSettings.GetBool("gift_box_enable", GifBoxEnable);
        GifBoxPerSession = RemoteSettings.GetInt("gift_box_per_session", (int)GifBoxPerSession);
        BannerAdsShow = RemoteSettings.GetBool("top_banner_show_ads", BannerAdsShow);
        GameOverAdsShow = RemoteSettings.GetBool("game_over_show_ads", GameOverAdsShow);
        GameOverAdsInterval = RemoteSettings.GetInt("game_over_show_ads_interval", (int)GameOverAdsInterval);
        NewHighScoreAdsShow = RemoteSettings.GetBool("new_high_score_show_ads", NewHighScoreAdsShow);
        PriorityAdNetwork = RemoteSettings.GetString("priority_ad_network", PriorityAdNetwork);
        AdsBannerImage = RemoteSettings.GetString("ads_banner_image", AdsBannerImage);
        AdsBannerLink = RemoteSettings.GetString("ads_banner_link", AdsBannerLink);
        AdmobEnable = RemoteSettings.GetBool("admob_enable", AdmobEnable);
        FANEnable = RemoteSettings.GetBool("fan_enable", FANEnable);
        UnityAdsEnable = RemoteSettings.GetBool("unity_ads_enable", UnityAdsEnable);

        // Raised after every key has been read, so listeners never see a partly updated set.
        EventManager.Instance.TriggerEvent(new RemoteConfigUpdatedEvent());

        if (!DEBUG)
            return;
        Debug.Log("Remote setting from Unity:");
        // GetRemoteValue tries each type in turn, because Unity RemoteSettings offers no typed
        // lookup for an unknown key.
        foreach (var key in RemoteSettings.GetKeys())
        {
            Debug.Log("    " + key + ": " + GetRemoteValue(key));
        }
    }

    private string GetRemoteValue(string key)
    {
        // Order is string, bool, float, int; each later getter runs only when TextUtil.Empty
        // judges the text so far empty.
        string value = RemoteSettings.GetString(key);
        if (TextUtil.Empty(value))
        {
            value = RemoteSettings.GetBool(key).ToString();
        }

        if (TextUtil.Empty(value))
        {
            value = RemoteSettings.GetFloat(key).ToString();
        }

        if (TextUtil.Empty(value))
        {
            value = RemoteSettings.GetInt(key).ToString();
        }

        return value;
    }

    /// <summary>
    /// Raises RemoteConfigUpdatedEvent after all values are read, just as the Unity path does, on
    /// the main thread, since its listeners use the engine.
    /// </summary>
    private void FirebaseRemoteSettingsUpdated()
    {
        Debug.Log("remote setting updated");

        // Reading every key rebuilds every static, so a key missing on the server takes the
        // default registered in InitializeFirebase.
        PauseAdsInterval = FirebaseRemoteConfig.GetValue("pause_ads_interval").LongValue;
        MoveAdsInterval = FirebaseRemoteConfig.GetValue("move_ads_interval").LongValue;
        RevivePrice = FirebaseRemoteConfig.GetValue("revive_price").LongValue;
        FreeGoldAds = FirebaseRemoteConfig.GetValue("free_gold_ads_amount").LongValue;
        GiftBoxGoldAds = FirebaseRemoteConfig.GetValue("gift_box_gold_ads_amount").LongValue;
        FreeGoldAdsPerDay = FirebaseRemoteConfig.GetValue("free_gold_ads_per_day").LongValue;
        LuckyTurnPerAds = FirebaseRemoteConfig.GetValue("lucky_turn_per_ads").LongValue;
        LuckyMaxAdWatchPerDay = FirebaseRemoteConfig.GetValue("lucky_max_ad_watch_per_day").LongValue;
        LuckyDoubleGoldInterval = FirebaseRemoteConfig.GetValue("lucky_double_gold_interval").LongValue;
        SuggestAdsShow = FirebaseRemoteConfig.GetValue("suggest_show_ads").BooleanValue;
        PauseAdsEnable = FirebaseRemoteConfig.GetValue("pause_show_ads").BooleanValue;
        GifBoxEnable = FirebaseRemoteConfig.GetValue("gift_box_enable").BooleanValue;
        GifBoxPerSession = FirebaseRemoteConfig.GetValue("gift_box_per_session").LongValue;
        BannerAdsShow = FirebaseRemoteConfig.GetValue("top_banner_show_ads").BooleanValue;
        GameOverAdsShow = FirebaseRemoteConfig.GetValue("game_over_show_ads").BooleanValue;
        GameOverAdsInterval = FirebaseRemoteConfig.GetValue("game_over_show_ads_interval").LongValue;
        NewHighScoreAdsShow = FirebaseRemoteConfig.GetValue("new_high_score_show_ads").BooleanValue;
        PriorityAdNetwork = FirebaseRemoteConfig.GetValue("priority_ad_network").StringValue;

        AdsBannerImage = FirebaseRemoteConfig.GetValue("ads_banner_image").StringValue;
        AdsBannerLink = FirebaseRemoteConfig.GetValue("ads_banner_link").StringValue;
        AdmobEnable = FirebaseRemoteConfig.GetValue("admob_enable").BooleanValue;
        FANEnable = FirebaseRemoteConfig.GetValue("fan_enable").BooleanValue;
        UnityAdsEnable = FirebaseRemoteConfig.GetValue("unity_ads_enable").BooleanValue;
        
        UnityThreadHelper.Dispatcher.Dispatch(() => EventManager.Instance.TriggerEvent(new RemoteConfigUpdatedEvent()));
    }

    public void DisplayData()
    {
        Debug.Log("Current Data:");
        // Logs just these two flags, read straight from Firebase rather than from the statics.
        Debug.Log("fan_enable: " + FirebaseRemoteConfig.GetValue("fan_enable").BooleanValue);
        Debug.Log("game_over_show_ads: " + FirebaseRemoteConfig.GetValue("game_over_show_ads").BooleanValue);
    }

    public void DisplayAllKeys()
    {
        Debug.Log("Remote setting from Firebase:");
        System.Collections.Generic.IEnumerable<string> keys = FirebaseRemoteConfig.Keys;
        foreach (string key in keys)
        {
            // Every value is logged through StringValue, whatever its type.
            Debug.Log("    " + key + ": " + FirebaseRemoteConfig.GetValue(key).StringValue);
        }
    }

    public void FetchData()
    {
        Debug.Log("Fetching data...");
        // TimeSpan.Zero allows no cached result, so each call asks the server again, subject to
        // the throttling reported in FetchComplete.
        Task fetchTask = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
        fetchTask.ContinueWith(FetchComplete);
    }

    private void FetchComplete(Task fetchTask)
    {
        // Cancel and fault are tested before IsCompleted, because a task that faulted or was
        // canceled also reports IsCompleted as true.
        if (fetchTask.IsCanceled)
        {
            Debug.Log("Fetch canceled.");
        }
        else if (fetchTask.IsFaulted)
        {
            Debug.Log("Fetch encountered an error.");
        }
        else if (fetchTask.IsCompleted)
        {
            Debug.Log("Fetch completed successfully!");
            // Only a successful fetch copies values into the statics and raises the update event.
            FirebaseRemoteSettingsUpdated();
            if (DEBUG)
                DisplayAllKeys();
        }

        // Info is read on every outcome, so fetch status is logged even when the task faulted.
        var info = FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                // ActivateFetched runs only when the last fetch status is Success.
                FirebaseRemoteConfig.ActivateFetched();
                Debug.Log(String.Format("Remote data loaded and ready (last fetch time {0}).", info.FetchTime));
                break;
            case LastFetchStatus.Failure:
                // Failure reasons other than Error and Throttled log nothing.
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        Debug.Log("Fetch failed for unknown reason");
                        break;
                    case FetchFailureReason.Throttled:
                        Debug.Log("Fetch throttled until " + info.ThrottledEndTime);
                        break;
                }

                break;
            case LastFetchStatus.Pending:
                Debug.Log("Latest Fetch call still pending.");
                break;
        }
    }
}
