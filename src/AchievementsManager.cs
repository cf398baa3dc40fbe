/*
 * Tracks tiered Google Play Games achievements and pays a coin reward when a tier's goal is
 * reached. Start builds the reward table, loads the ids already unlocked on this device from
 * PlayerPrefs, and subscribes to login and game events. After login, platform progress is fetched
 * into achievementsProgress; until that cache is filled, game events add nothing. Each event adds
 * an amount to every tier of one family through IncreaseAchievements and IncreaseAchievement.
 * Reaching a goal marks the tier unlocked, saves its id locally, unlocks it on the platform and
 * grants its reward once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game2258;
using GooglePlayGames;
using Newtonsoft.Json;
using UnityEngine.SocialPlatforms;
using Random = UnityEngine.Random;

/// <summary>
/// Reward for one achievement. AddDescription and SetRewardType return the same instance, so setup
/// can be chained after the constructor.
/// </summary>
public class AchievementReward
{
    public int rewardAmount;
    public string description;
    public RewardType rewardType;

    public AchievementReward(int rewardAmount)
    {
        this.rewardAmount = rewardAmount;
    }

    public AchievementReward AddDescription(string description)
    {
        this.description = description;
        return this;
    }

    public AchievementReward SetRewardType(RewardType rewardType)
    {
        this.rewardType = rewardType;
        return this;
    }
}
/// <summary>
/// Local copy of one platform achievement's step counts, filled when achievements load and advanced
/// by IncreaseAchievement.
/// </summary>
public class AchievementProgress
{
    public int totalGoal;
    public int current;
    public bool IsUnlocked;

    public override string ToString()
    {
        return $"Current: {current} - Total: {totalGoal} - Unlocked: {IsUnlocked}";
    }
}
public class AchievementsManager : SingletonBehaviour<AchievementsManager>
{
    public Sprite iconRotateTurn;
    public Sprite iconItemDoubleCoin;
    /// <summary>
    /// Keyed by achievement id and filled in Start with one reward for every tier id in the family
    /// arrays.
    /// </summary>
    public Dictionary<string, AchievementReward> rewards = new Dictionary<string, AchievementReward>();
    /// <summary>
    /// Stays empty until the first successful load after login, and IncreaseAchievement returns
    /// early while it is empty.
    /// </summary>
    Dictionary<string, AchievementProgress> achievementsProgress = new Dictionary<string, AchievementProgress>();
    private const string UNLOCKED_ACHIEVEMENT_SAVE_KEY = "UNLOCKED_ACHIEVEMENT_SAVE_KEY";
    /// <summary>
    /// Ids unlocked on this device, stored as a JSON list under the save key so unlocks survive
    /// restarts and can be sent to the platform again.
    /// </summary>
    private List<string> achievementsUnlocked = new List<string>();

    // The tiers of each family, lowest first.
    static readonly string[] explosionBombIds = { GPGSIds.achievement_explosion_bomb_5_times, GPGSIds.achievement_explosion_bomb_10_times, GPGSIds.achievement_explosion_bomb_20_times };
    static readonly string[] useMissileIds = { GPGSIds.achievement_use_missile_5_times, GPGSIds.achievement_use_missile_10_times, GPGSIds.achievement_use_missile_20_times };
    static readonly string[] rotateLuckyWheelIds = { GPGSIds.achievement_rotate_lucky_wheel_5_times, GPGSIds.achievement_rotate_lucky_wheel_10_times, GPGSIds.achievement_rotate_lucky_wheel_20_times };
    static readonly string[] highScoreIds = { GPGSIds.achievement_get_high_score_5_times, GPGSIds.achievement_get_high_score_10_times, GPGSIds.achievement_get_high_score_20_times };
    static readonly string[] completeGameIds = { GPGSIds.achievement_complete_game_5_times, GPGSIds.achievement_complete_game_10_times, GPGSIds.achievement_complete_game_50_times };
    static readonly string[] completeQuestIds = { GPGSIds.achievement_complete_quest_5_times, GPGSIds.achievement_complete_quest_10_times, GPGSIds.achievement_compete_quest_50_times };
    /// <summary>
    /// This family has four tiers, so its AddRewards call passes four goals.
    /// </summary>
    static readonly string[] destroyBlocksIds = { GPGSIds.achievement_destroy_100_blocks, GPGSIds.achievement_destroy_500_blocks, GPGSIds.achievement_destroy_1000_blocks, GPGSIds.achievement_destroy_5000_blocks };
    static readonly string[] luckyWheelCoinIds = { GPGSIds.achievement_claim_2000_coin_from_lucky_wheel, GPGSIds.achievement_claim_5000_coin_from_lucky_wheel, GPGSIds.achievement_claim_10000_coin_from_lucky_wheel };
    static readonly string[] doubleCoinIds = { GPGSIds.achievement_claim_2000_coin_when_double_time_active, GPGSIds.achievement_claim_5000_coin_when_double_coin_active, GPGSIds.achievement_claim_10000_coin_when_double_coin_active };

    protected override void Start()
    {
        base.Start();

        // Each {0} is replaced with its tier's goal, so the second bomb tier's description becomes
        // "Explode 10 bombs".
        AddRewards("Explode {0} bombs", explosionBombIds, 5, 10, 20);
        AddRewards("Use {0} missiles", useMissileIds, 5, 10, 20);
        AddRewards("Spin the lucky wheel {0} times", rotateLuckyWheelIds, 5, 10, 20);
        AddRewards("Reach a new high score {0} times", highScoreIds, 5, 10, 20);
        AddRewards("Complete {0} games", completeGameIds, 5, 10, 50);
        AddRewards("Complete {0} quests", completeQuestIds, 5, 10, 50);
        AddRewards("Destroy {0} blocks", destroyBlocksIds, 100, 500, 1000, 5000);
        AddRewards("Claim {0} coins from the lucky wheel", luckyWheelCoinIds, 2000, 5000, 10000);
        AddRewards("Claim {0} coins while double coin is on", doubleCoinIds, 2000, 5000, 10000);
        
        // Loaded before listeners are registered, so the unlocked list exists when the first event
        // arrives.
        LoadUnlockedAchievements();

        // Platform progress is fetched only after login succeeds.
        SingletonBehaviour<GooglePlayGame>.Instance.OnLoginSuccess += OnLoginSuccess;
        RegisterListeners();
    }

    /// <summary>A coin reward for each tier, its description naming the tier's goal.</summary>
    void AddRewards(string goal, string[] ids, params int[] goals)
    {
        // goals is read at the same index as ids, so it needs at least as many entries as ids or
        // indexing throws.
        for (int i = 0; i < ids.Length; i++)
        {
            // Every tier gets 500 coins, whatever its goal.
            rewards[ids[i]] = new AchievementReward(500).AddDescription(string.Format(goal, goals[i])).SetRewardType(RewardType.Coin);
        }
    }

    void LoadUnlockedAchievements()
    {
        string jsonValue = PlayerPrefs.GetString(UNLOCKED_ACHIEVEMENT_SAVE_KEY, string.Empty);

        achievementsUnlocked = JsonConvert.DeserializeObject<List<string>>(jsonValue);
        // A null result becomes an empty list, so later Contains and Add calls have a list to work
        // on.
        if (achievementsUnlocked == null)
        {
            achievementsUnlocked = new List<string>();
        }
    }

    void SaveUnlockedAchievements()
    {
        // The whole list is rewritten on each save, which happens right after each new unlock.
        string jsonValue = JsonConvert.SerializeObject(achievementsUnlocked);
        PlayerPrefs.SetString(UNLOCKED_ACHIEVEMENT_SAVE_KEY, jsonValue);
    }

    void OnLoginSuccess()
    {
        LoadAchievements();
    }

    void LoadAchievements()
    {
        // The load is asynchronous, and its results arrive in OnLoadAchiementsSuccess.
        PlayGamesPlatform.Instance.LoadAchievements(OnLoadAchiementsSuccess);
    }
    private void OnLoadAchiementsSuccess(IAchievement[] obj)
    {
        // Only the first load fills the cache. Later logins keep the local counts instead of
        // replacing them.
        if (achievementsProgress.Count > 0)
            return;

        achievementsProgress = new Dictionary<string, AchievementProgress>();
        foreach (var item in obj)
        {
            // Step counts come from GetAchievement for each id, while completion comes from the
            // loaded IAchievement.
            AchievementProgress tempAchievementProgress = new AchievementProgress()
            {
                current = PlayGamesPlatform.Instance.GetAchievement(item.id).CurrentSteps,
                totalGoal = PlayGamesPlatform.Instance.GetAchievement(item.id).TotalSteps,
                IsUnlocked = item.completed,
            };
            Debug.Log(tempAchievementProgress);
            
            if (achievementsUnlocked.Contains(item.id))
            {
                Debug.LogWarning("Unlocked: " + item.id );
            }

            // If an id appears twice in the loaded array, its first entry is kept.
            if (!achievementsProgress.ContainsKey(item.id))
            {
                achievementsProgress.Add(item.id, tempAchievementProgress);
            }

            // An id recorded as unlocked here but not completed on the platform is unlocked there
            // again, which keeps the platform in step with the local record.
            if (!item.completed && achievementsUnlocked.Contains(item.id))
            {
                PlayGamesPlatform.Instance.UnlockAchievement(item.id, null);
            }
        }
    }

    public void ShowAchievementUI()
    {
        Debug.Log("ShowAchievementUI");
       
        // When the player is not signed in, login runs as a coroutine and the UI opens only if it
        // succeeds. A failed login shows nothing.
        if (!Social.localUser.authenticated)
        {
            StartCoroutine(SingletonBehaviour<GooglePlayGame>.Instance.Login((success) =>
            {
                if (success)
                {
                    Social.ShowAchievementsUI();
                }
            }));
            return;
        }
        Social.ShowAchievementsUI();
    }

    void RegisterListeners()
    {
        EventManager.Instance.AddListener<OnReachNewHighScore>(OnReachNewHighScore);
        EventManager.Instance.AddListener<OnCompletedGame>(OnCompletedGame);
        EventManager.Instance.AddListener<OnQuestCompleted>(OnQuestCompleted);
        EventManager.Instance.AddListener<OnDestroyGrid>(OnDestroyGrid);
        EventManager.Instance.AddListener<OnClaimCoinLuckyWheel>(OnClaimCoinLuckyWheel);
        EventManager.Instance.AddListener<OnClaimCoinOnBoard>(OnClaimCoinOnBoard);

        // These three families count one per event.
        EventManager.Instance.AddListener<OnExplosionBombItem>(OnExplosionBombItem);
        EventManager.Instance.AddListener<OnUseMissile>(OnUseMissile);
        EventManager.Instance.AddListener<OnRotateLuckyWheel>(OnRotateLuckyWheel);
    }

    void OnClaimCoinLuckyWheel(OnClaimCoinLuckyWheel param)
    {
        int amount = param.amount;
        IncreaseAchievements(luckyWheelCoinIds, amount);
    }

    void OnClaimCoinOnBoard(OnClaimCoinOnBoard param)
    {
        // Only coins claimed while double coin is active count, and the claim is doubled, so a
        // claim of 50 adds 100 to each tier.
        if (!PersistentDataManager.Instance.IsItemDoubleCoinActived()) return;
        int amount = param.amount * 2;
        IncreaseAchievements(doubleCoinIds, amount);
    }

    void OnExplosionBombItem(OnExplosionBombItem param)
    {
        IncreaseAchievements(explosionBombIds, 1);
    }

    void OnUseMissile(OnUseMissile param)
    {
        IncreaseAchievements(useMissileIds, 1);
    }

    void OnRotateLuckyWheel(OnRotateLuckyWheel param)
    {
        IncreaseAchievements(rotateLuckyWheelIds, 1);
    }

    void OnReachNewHighScore(OnReachNewHighScore param)
    {
        IncreaseAchievements(highScoreIds, 1);
    }

    void OnCompletedGame(OnCompletedGame param)
    {
        IncreaseAchievements(completeGameIds, 1);
    }

    void OnQuestCompleted(OnQuestCompleted param)
    {
        IncreaseAchievements(completeQuestIds, 1);
    }
    
    void OnDestroyGrid(OnDestroyGrid param)
    {
        // Each cleared row or column counts as 10 blocks, so clearing 2 rows and 1 column adds 30.
        int amount = param.columns.Count * 10 + param.rows.Count * 10;
        IncreaseAchievements(destroyBlocksIds, amount);
    }

    void IncreaseAchievements(string[] ids, int amount)
    {
        // Every tier of a family gets the same amount, so all tiers advance together and lower
        // ones finish first. For example, after 5 completed games the 5-game tier unlocks while
        // the 10- and 50-game tiers stand at 5.
        foreach (string id in ids)
        {
            IncreaseAchievement(id, amount);
        }
    }

    void IncreaseAchievement(string id, int amount)
    {
        // Any of these guards drops the amount without storing it: the id is already unlocked
        // locally, the player is not signed in, there is no platform instance, the cache is not
        // loaded, or the platform did not list the id.
        if (achievementsUnlocked.Contains(id)) return;
        if (!Social.localUser.authenticated) return;
        if (PlayGamesPlatform.Instance == null) return;
        if (achievementsProgress.Count <= 0) return;
        if (!achievementsProgress.ContainsKey(id)) return;
        
        AchievementProgress tempAchievementProgress = achievementsProgress[id];
        if (tempAchievementProgress.IsUnlocked) return;

        // The count can pass the goal. For example, 95 plus 10 gives 105 against a goal of 100.
        tempAchievementProgress.current += amount;

        Debug.LogWarningFormat(
            "IncreaseAchievement  -{0}- : {1}/{2}",
            rewards[id].description,
            tempAchievementProgress.current,
            tempAchievementProgress.totalGoal);
        // The unlock is recorded and saved before the platform call. The check at the top then
        // stops further increments, so the reward is paid only once per id.
        if (tempAchievementProgress.current >= tempAchievementProgress.totalGoal)
        {
            tempAchievementProgress.IsUnlocked = true;
            achievementsUnlocked.Add(id);
            SaveUnlockedAchievements();
            PlayGamesPlatform.Instance.UnlockAchievement(id, null);

            GetReward(id);
        }
        
        // The platform step count goes up by the same amount on every call, including the call
        // that reached the goal. The result callback does nothing.
        PlayGamesPlatform.Instance.IncrementAchievement(
            id,
            amount,
            (success) =>
            {

            });
    }

    /// <summary>
    /// Pays out the reward stored under key and shows a popup with its description. An unknown key
    /// returns at once, and a reward type not handled below only logs.
    /// </summary>
    void GetReward(string key)
    {
        if (!rewards.ContainsKey(key)) return;

        var reward = rewards[key];
        switch (reward.rewardType)
        {
            case RewardType.Coin:
                InstanceManager<MoneyManager>.Instance.AddGolds(reward.rewardAmount, true);
                // "N0" formats the amount with digit grouping, so 5000 shows as "5,000" in
                // cultures that use commas.
                PopupReward.Show(RewardAnimationType.BigCoin,  reward.rewardAmount.ToString("N0"), null,reward.description);
                break;
            case RewardType.RotateTurn:
                InstanceManager<PersistentDataManager>.Instance.AddLuckyWheelTurn(reward.rewardAmount);
                PopupReward.Show(RewardAnimationType.RotateTurn, $"+{reward.rewardAmount} turn", null, reward.description);
                break;
            case RewardType.ItemDoubleCoin:
                InstanceManager<PersistentDataManager>.Instance.ActiveItemDoubleCoin((int)RemoteSettingsConfig.LuckyDoubleGoldInterval);
                // The interval is divided by 60 to show minutes, so 300 shows as "+5m double
                // coin".
                PopupReward.Show(RewardAnimationType.DoubleCoin, $"+{RemoteSettingsConfig.LuckyDoubleGoldInterval/60}m double coin", null, reward.description);
                break;
            default:
                
                break;
        }
        
        Debug.LogWarningFormat("ACHIEVEMENT SUCCESS:  {0}", reward.description);
    }

}
