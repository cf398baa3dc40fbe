/*
 * Runs the lucky wheel screen: Show opens it, refreshes the gold and turn labels and subscribes to
 * gold, turn and remote config events, which Hide removes. A spin spends one stored turn and takes
 * its result from predicatedItems while the persisted gift counter is below that list's length,
 * then rotates at random. Back and spin stay locked until the wheel reports its finishing index,
 * which picks the item whose popup and reward are applied. With no turns left, or from the
 * free-turn button, the player is offered a rewarded ad for more turns, with a daily cap from
 * remote settings.
 */
using System.Collections.Generic;
using Game2258;
using PeldaTro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuLuckyWheel : Dialog<MenuLuckyWheel> {
    public LuckyWheelController luckyWheel;
    public Button buttonSpin;
    public Button buttonFreeTurn;
    public Button buttonBack;
    public Text textTotalGold;
    public TextMeshProUGUI textTurn;

    [Header ("Rewards")]
    public List<LuckyWheelItem> luckyWheelItems;
    /// <summary>
    /// Scripted result indexes used in order, one per spin, while the persisted gift counter is
    /// below the count; with three entries, the fourth spin onward is random.
    /// </summary>
    public List<int> predicatedItems;

    /// <summary>
    /// True from the start of a spin until OnWheelRotateComplete; spin, back and Hide do nothing
    /// meanwhile.
    /// </summary>
    bool IsRotating;
    /// <summary>
    /// The cap is read from remote settings when the wheel opens and is refreshed when a remote
    /// config update event arrives.
    /// </summary>
    private int maxWatchAdTimesPerday = (int) RemoteSettingsConfig.LuckyMaxAdWatchPerDay;

    void Start () {
        buttonSpin.onClick.AddListener (OnClickButtonSpin);
        buttonFreeTurn.onClick.AddListener (OnClickButtonFreeTurn);
        buttonBack.onClick.AddListener (OnClickButtonBack);
        InitWheel ();
    }

    void OnRemoteConfigUpdatedEvent (RemoteConfigUpdatedEvent eventparam) {
        maxWatchAdTimesPerday = (int) RemoteSettingsConfig.LuckyMaxAdWatchPerDay;
    }

    void OnLuckyWheelTurnChange (OnLuckyWheelTurnChange param) {
        SetTextTurn (InstanceManager<PersistentDataManager>.Instance.GetLuckyWheelTurnLeft ());
    }

    void SetTextTurn (int coin) {
        if (textTurn) {
            textTurn.text = string.Format ("TURN: {0}", coin);
        }
    }

    void OnClickButtonBack () {
        if (IsRotating) {
            return;
        }
        Hide ();
    }

    void OnClickButtonSpin () {
        if (IsRotating) {
            return;
        }
        // With no turns left, the spin press becomes an ad offer and nothing is spent.
        if (!IsEnoughMoneyToRotate ()) {
            AskForBuyTurn ();
            return;
        }
        RotateWheel ();
        // Set after the rotation starts; the wheel is made inactive for the spin and reactivated
        // in OnWheelRotateComplete.
        IsRotating = true;
        luckyWheel.SetActive (false);
        InstanceManager<PersistentDataManager>.Instance.AddLuckyWheelTurn (-1);
        GlobalEventTrigger.TriggerEvent_OnRotateLuckyWheel (new OnRotateLuckyWheel ());
    }

    void OnClickButtonFreeTurn () {
        AskForBuyTurn ();
    }

    void RotateWheel () {
        // The counter is read before any change: at or past the list end the rotation is random,
        // otherwise the entry at the counter is used and the counter advances, e.g. counter 1
        // spins to predicatedItems[1] and becomes 2.
        if (InstanceManager<PersistentDataManager>.Instance.GetLuckyWheelTotalGiftReceived () >= predicatedItems.Count) {
            luckyWheel.DoRandomRotate ();
        } else {
            var currentCounter = InstanceManager<PersistentDataManager>.Instance.GetLuckyWheelTotalGiftReceived ();
            luckyWheel.SpinWheel (predicatedItems[currentCounter]);
            InstanceManager<PersistentDataManager>.Instance.AddLuckyWheelTotalGifReceived (1);
        }
    }

    void AskForBuyTurn () {
        // Once the ad reward count reaches the cap, only an out-of-service notice shows and no ad
        // is offered.
        if (IsOverRewardAdsTime ()) {
            PopupCommon.Show ("Out of service!\nPlease come back later!", null);
            return;
        }
        PopupCommon.Show (string.Format ("Watch a short video to get {0} more turns?", RemoteSettingsConfig.LuckyTurnPerAds), () => {
            // Turns and the ad reward counter grow only for a completed view; a skipped ad grants
            // nothing.
            void onAdsCompleted (AdNetwork network, AdPlacement placement, AdEndedEventArgs arg3) {
                if (arg3.IsCompletedView) {
                    InstanceManager<PersistentDataManager>.Instance.AddLuckyWheelTurn ((int) RemoteSettingsConfig.LuckyTurnPerAds);
                    InstanceManager<PersistentDataManager>.Instance.AddLuckyWheelAdRewardCounter (1);
                    PopupReward.Show (RewardAnimationType.RotateTurn, string.Format ("+{0} turn", (int) RemoteSettingsConfig.LuckyTurnPerAds));
                }
            }
            var adListenerContainer = new AdListenerContainer {
                OnAdCompleted = onAdsCompleted
            };
            // The ad is requested only after the prompt is accepted, and the tracking event fires
            // on that request whatever the ad's outcome.
            AdsController.Instance.ShowAd (AdPlacement.LuckyWheel, adListenerContainer);
            OneTracker.Instance.TriggerEvent ("LUCKY_WHEEL_WATCH_ADS");
        }, null);
    }

    /// <summary>
    /// Compares the persisted ad reward count with the cap: with a cap of 5, a count of 5 returns
    /// true.
    /// </summary>
    bool IsOverRewardAdsTime () {
        return InstanceManager<PersistentDataManager>.Instance.GetLuckyWheelAdRewardCounter () >= maxWatchAdTimesPerday;
    }
    bool IsEnoughMoneyToRotate () {
        return InstanceManager<PersistentDataManager>.Instance.GetLuckyWheelTurnLeft () > 0;
    }

    /// <summary>
    /// Sizes the wheel to the item list so finishing indexes map into luckyWheelItems; the finish
    /// handler is attached once, from Start.
    /// </summary>
    void InitWheel () {
        luckyWheel.InitRewards (luckyWheelItems.Count);
        luckyWheel.EventWheelRotateFinish_Post += OnWheelRotateComplete;
    }

    /// <summary>
    /// itemIndex must be a valid position in luckyWheelItems. The popup shows and IsRotating clears
    /// before ReceiveReward applies the reward.
    /// </summary>
    void OnWheelRotateComplete (int itemIndex) {
        luckyWheel.SetActive (false);
        var item = luckyWheelItems[itemIndex];
        PopupReward.Show (GetRewardAnimationType (item), item.GetTextReward (), () => {
        }, string.Empty);
        luckyWheel.SetActive (true);
        IsRotating = false;
        item.ReceiveReward ();
    }

    /// <summary>
    /// Coin items choose by IsBigBuck; any other type, including the base class, falls back to
    /// SmallCoin.
    /// </summary>
    RewardAnimationType GetRewardAnimationType (LuckyWheelItem item) {
        if (item is LuckyWheelCoinItem) {
            LuckyWheelCoinItem coinItem = (LuckyWheelCoinItem) item;
            if (coinItem.IsBigBuck) {
                return RewardAnimationType.BigCoin;
            } else {
                return RewardAnimationType.SmallCoin;
            }
        } else if (item is LuckyWheelItemDoubleCoin) {
            return RewardAnimationType.DoubleCoin;
        } else if (item is LuckyWheelItemTurn) {
            return RewardAnimationType.RotateTurn;
        }

        return RewardAnimationType.SmallCoin;
    }

    /// <summary>
    /// Labels are filled only after Open, through Instance; Init adds the event listeners again on
    /// each Show.
    /// </summary>
    public static void Show () {
        MenuLuckyWheel.Open ();
        Instance.textTotalGold.text = InstanceManager<PersistentDataManager>.Instance.GetGolds ().ToString ("N0");
        Instance.luckyWheel.SetActive (true);
        Instance.SetTextTurn (InstanceManager<PersistentDataManager>.Instance.GetLuckyWheelTurnLeft ());
        InstanceManager<PersistentDataManager>.Instance.CheckNextDayTime ();
        Instance.Init ();
        OneTracker.Instance.TriggerEvent ("LUCKY_WHEEL_MENU");
    }

    /// <summary>
    /// The free-turn button's state is set only here, from the cap as read when the menu opens.
    /// </summary>
    private void Init () {
        EventManager.Instance.AddListener<OnGoldChange> (OnGoldChange);
        EventManager.Instance.AddListener<OnLuckyWheelTurnChange> (OnLuckyWheelTurnChange);
        EventManager.Instance.AddListener<RemoteConfigUpdatedEvent> (OnRemoteConfigUpdatedEvent);
        AdsController.Instance.Load (AdPlacement.LuckyWheel, null);
        maxWatchAdTimesPerday = (int) RemoteSettingsConfig.LuckyMaxAdWatchPerDay;
        buttonFreeTurn.interactable = !IsOverRewardAdsTime ();
    }

    /// <summary>
    /// Ignored while spinning, so listeners stay subscribed until a later Hide succeeds.
    /// </summary>
    public static void Hide () {
        if (Dialog<MenuLuckyWheel>.Instance.IsRotating) {
            return;
        }
        EventManager.Instance.RemoveListener<OnGoldChange> (Instance.OnGoldChange);
        EventManager.Instance.RemoveListener<OnLuckyWheelTurnChange> (Instance.OnLuckyWheelTurnChange);
        EventManager.Instance.RemoveListener<RemoteConfigUpdatedEvent> (Instance.OnRemoteConfigUpdatedEvent);
        MenuLuckyWheel.Close ();
    }

    /// <summary>
    /// Uses the total carried by the event rather than reading the stored gold.
    /// </summary>
    void OnGoldChange (OnGoldChange param) {
        if (textTotalGold) {
            textTotalGold.text = param.currentTotalGolds.ToString ("N0");
        }
    }

    void SetDelayAdRewardsForTurn () { }

    /// <summary>
    /// Back presses take the same path as the back button and are ignored during a spin.
    /// </summary>
    public override void OnBackPressed () {
        OnClickButtonBack ();
    }

    void Update () {
    }
}
