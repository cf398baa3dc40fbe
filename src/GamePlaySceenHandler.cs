/*
 * Runs the in-game HUD: it shows score, best score and gold, wires the pause, help, free-gold,
 * lucky-wheel and timer buttons, and shows quest progress and a double-gold timer panel through
 * one Animator. Gold-priced helps go through HelpHandler: a click checks the price, marks the help
 * as current and dims the other help buttons, and gold is taken only when the help's callback
 * reports completion. Revives reuse the same path with cancelling turned off and are tracked by
 * isReviving. Screen show and hide, remote config updates and game start decide which ads are
 * preloaded or shown, and a self-restarting coroutine chain offers gift boxes at growing intervals
 * while the screen is visible. Buttons are wired in OnEnable and unwired in OnDisable, while
 * event-bus listeners live from Start to OnDestroy.
 */
using Game2258;
using PeldaTro;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GamePlay screen handler, dealing with all logic about gameplay screen
/// </summary>
public class GamePlaySceenHandler : InstanceManager<GamePlaySceenHandler>, IScreenEventsHandler
{
    public TextMeshProUGUI txtScore;                   // text to display current game score

    public TextMeshProUGUI txtBest;                    // text to display best score
    
    public Button btnPause;                      // button to toggle setting popup

    public Button btnMoreGold;                    // button to show ads to gift free gold

    public TextMeshProUGUI txtRewardCount;                // text to display reward count

    public Button buttonLuckyWheel;               // button to show lucky wheel

    /// <summary>
    /// Must hold a button for each of HELPS1 to HELPS4, because OnEnable and OnDisable index all
    /// four directly and would throw on a missing key.
    /// </summary>
    public HelpButtonDictionary _helpButtonDictionary; // helps dictionary to map help with appropriate button

    public Button btnHelpInfo;

    public TextMeshProUGUI txtMoney;                   // text to display current money

    [Header("Quest")]
    public GameObject QuestPanel;

    public GameObject RewardPanel;

    public GameObject QuestFactoryPanel;

    /// <summary>
    /// Each entry is matched against a quest's type and subType; null entries are skipped by
    /// StartQuest and UpdateQuestProgress.
    /// </summary>
    public QuestDetail[] questContents;

    [Header("Create Quest")]
    public TextMeshProUGUI txtCreateQuestTitle;             // title text for create quest in progress

    public TextMeshProUGUI txtCreateQuestMessage;           // message for creating quest in progress

    /// <summary>
    /// Plays the quest and timer panel clips; ShowTimerPanel and ShowQuestPanel do nothing when
    /// this is unassigned.
    /// </summary>
    public Animator anim;

    public TimerPanel TimerPanel;

    /// <summary>
    /// Intro pointer for the quest panel; Start destroys it when the intro was already seen or
    /// quests are off, and StartQuest shows it only once.
    /// </summary>
    public GameObject hand;

    /// <summary>
    /// Set by the first remote config event; OnScreenShow and OnScreenHide touch the bottom banner
    /// only once this is true, because before that the banner settings are not yet known.
    /// </summary>
    private bool isRemoteConfigUpdated;

    /// <summary>
    /// True between OnScreenShow and OnScreenHide; gates the gift box chain, the banner in
    /// OnRemoteConfigUpdated and the lucky wheel head.
    /// </summary>
    private bool isShowing;

    /// <summary>
    /// True while a revive help is pending; it makes the help dialog non-cancellable, suppresses
    /// the free-gold offer and blocks gift boxes until a help completes.
    /// </summary>
    private bool isReviving;

    /// <summary>
    /// Gift boxes shown so far; no method here resets it, so it counts across games for this
    /// object's lifetime and sets both the per-session cap and the growing delay.
    /// </summary>
    private int giftBoxShowCounter = 0;

    /// <summary>The gift box chain's running link, or the one the screen's hide stopped.</summary>
    private Coroutine giftBoxCoroutine;

    /// <summary>
    /// True while the quest panel is in view and false while ShowTimerPanel has swapped the timer
    /// panel in; OnScreenShow resets it to true.
    /// </summary>
    private bool isQuestPanelShowing = true;

    private int testToasterCounter = 0;

    /// <summary>
    /// Called when the script is first time online
    /// Use this to init reference, variable or call additional method to help script initialized
    /// </summary>
    void Start()
    {
        // The remote config listener is added only if it is absent, so a second registration
        // cannot make OnRemoteConfigUpdated run twice per event.
        if (!EventManager.Instance.IsListenerRegisted<RemoteConfigUpdatedEvent>(OnRemoteConfigUpdated))
        {
            EventManager.Instance.AddListener<RemoteConfigUpdatedEvent>(OnRemoteConfigUpdated);
        }

        EventManager.Instance.AddListener<OnGoldChange>(OnGoldChange);
        EventManager.Instance.AddListener<OnReviveByItem>(OnReviveByItem);
        EventManager.Instance.AddListener<OnLuckyWheelTurnChange>(OnLuckyWheelTurnChange);

        if (buttonLuckyWheel)
        {
            buttonLuckyWheel.onClick.AddListener(()=> {
                MenuLuckyWheel.Show();
            });
        }

        if (btnMoreGold)
        {
            btnMoreGold.onClick.AddListener(OnClickedBtnMoreGold);

            AdsController.Instance.Load(AdPlacement.MoreGold);
        }

        if (TimerPanel)
        {
            // A tap on the timer button swaps panels and swaps back after 15 seconds.
            TimerPanel.btnShow.onClick.AddListener(()=> { ShowTimerPanel(15); });
        }

        // The hand is removed when the quest intro pref is already non-zero or quests are
        // disabled; StartQuest's null check then skips the intro.
        if (PlayerPrefs.GetInt("quest_intro", 0) != 0 || !InstanceManager<Config>.Instance.enableQuestSystem)
        {
            Destroy(hand);
        }

        // These ad placements are preloaded now from whatever remote values exist;
        // OnRemoteConfigUpdated repeats the same loads once fresh values arrive.
        if (RemoteSettingsConfig.PauseAdsEnable)
        {
            AdsController.Instance.Load(AdPlacement.AppResume);
        }

        if (RemoteSettingsConfig.GameOverAdsShow)
        {
            AdsController.Instance.Load(AdPlacement.GameOver);
        }

        if (RemoteSettingsConfig.GifBoxEnable && InstanceManager<Config>.Instance.enableCoinSystem)
        {
            AdsController.Instance.Load(AdPlacement.GiftBox);
        }

        AdsController.Instance.Load(AdPlacement.Revive);
    }

    /// <summary>
    /// Toggles between the quest panel and the timer panel by playing the matching clip and
    /// flipping isQuestPanelShowing. With hideInSeconds above zero, a coroutine swaps back later,
    /// but only if the timer panel is still in view by then. Nothing happens without an Animator,
    /// so the flag stays in step with the clips.
    /// </summary>
    private void ShowTimerPanel(float hideInSeconds = 0)
    {
        if (anim)
        {
            anim.Play(isQuestPanelShowing ? "gameplay_hide_quest_panel" : "gameplay_show_quest_panel");
            isQuestPanelShowing = !isQuestPanelShowing;

            if (hideInSeconds > 0)
            {
                StartCoroutine(AutoHideTimerPanel(hideInSeconds));
            }
        }
    }

    IEnumerator AutoHideTimerPanel(float hideInSeconds)
    {
        if (hideInSeconds <= 0)
        {
            yield break;
        }

        yield return new WaitForSeconds(hideInSeconds);

        // If a tap or CompletedQuest already swapped back, calling again here would re-open the
        // timer panel, so the check keeps the auto-hide from toggling twice.
        if (!isQuestPanelShowing)
        {
            ShowTimerPanel();
        }
    }

    /// <summary>
    /// Marks remote config as known, reloads the ad placements whose switches may have changed, and
    /// updates the bottom banner. Outside the tutorial the banner is shown only while the screen is
    /// visible and both banner switches allow it; otherwise it is hidden. During the tutorial the
    /// banner is left as is.
    /// </summary>
    private void OnRemoteConfigUpdated(RemoteConfigUpdatedEvent eventparam)
    {
        isRemoteConfigUpdated = true;

        if (RemoteSettingsConfig.PauseAdsEnable)
        {
            AdsController.Instance.Load(AdPlacement.AppResume);
        }

        if (RemoteSettingsConfig.GameOverAdsShow)
        {
            AdsController.Instance.Load(AdPlacement.GameOver);
        }

        if (RemoteSettingsConfig.GifBoxEnable && InstanceManager<Config>.Instance.enableCoinSystem)
        {
            AdsController.Instance.Load(AdPlacement.GiftBox);
        }

        if (!InstanceManager<TutManager>.Instance && isShowing && InstanceManager<Config>.Instance.showBottomBanner && RemoteSettingsConfig.BannerAdsShow)
        {
            AdsController.Instance.ShowAd(AdPlacement.BottomBanner);
        }
        else if(!InstanceManager<TutManager>.Instance)
        {
            AdsController.Instance.HideAd(AdPlacement.BottomBanner);
        }
    }

    /// <summary>
    /// Called each frame
    /// Use this to update the game state in real time
    /// </summary>
    void Update()
    {
        
    }

    /// <summary>
    /// Called when the object is enabled
    /// I usually use this to register button events, register sth to manager etc...
    /// </summary>
    private void OnEnable()
    {
        // Each button invokes the parameterless overload of its handler, which passes isCancelable
        // true; the same method groups must be passed to RemoveListener in OnDisable to match.
        _helpButtonDictionary[HELPS.HELPS1].onClick.AddListener(OnClickedBtnHelp1);

        _helpButtonDictionary[HELPS.HELPS2].onClick.AddListener(OnClickedBtnHelp2);

        _helpButtonDictionary[HELPS.HELPS3].onClick.AddListener(OnClickedBtnHelp3);

        _helpButtonDictionary[HELPS.HELPS4].onClick.AddListener(OnClickedBtnHelp4);

        btnPause.onClick.AddListener(OnClickedBtnPause);

        if (btnHelpInfo)
            btnHelpInfo.onClick.AddListener(OnClickedBtnHelpInfo);
    }

    /// <summary>
    /// Sets each current help's price label and enables its button only if the player can afford
    /// it, for example cost 100 with 80 gold gives a disabled button. It also clears any leftover
    /// revive state, then, outside the tutorial, shows the lucky wheel head and restarts the gift
    /// box chain.
    /// </summary>
    public void OnGameStart()
    {
        if (InstanceManager<Config>.Instance.enableHelpSystem)
        {
            foreach (var item in InstanceManager<HelpsManager>.Instance.currentHelps)
            {
                if (!_helpButtonDictionary.ContainsKey(item.help))
                    continue;

                _helpButtonDictionary[item.help].GetComponent<HelpButton>().SetPrice(item.Config.moneyCost);
                _helpButtonDictionary[item.help].GetComponent<HelpButton>().SetEnabled(item.Config.moneyCost <= InstanceManager<MoneyManager>.Instance.GetCurrentGolds());
            }
        }
        
        isReviving = false;

        if (!InstanceManager<TutManager>.Instance)
        {
            if (InstanceManager<Config>.Instance.enableLuckyWheel)
            {
                MenuChatHeadLuckyWheel.Show();
            }

            if (RemoteSettingsConfig.GifBoxEnable && InstanceManager<Config>.Instance.enableCoinSystem)
            {
                // A new game starts the chain afresh in place of the one before.
                if (giftBoxCoroutine != null)
                {
                    StopCoroutine(giftBoxCoroutine);
                }
                giftBoxCoroutine = StartCoroutine(ShowGiftBox());
            }
        }
    }

    /// <summary>
    /// Offers gold for a rewarded ad unless today's ad counter has reached FreeGoldAdsPerDay, in
    /// which case an out-of-service popup is shown instead. Gold, the reward popup and the counter
    /// increment happen only when the ad reports a completed view, so a skipped or failed ad gives
    /// nothing.
    /// </summary>
    private void ShowDialogFreeGold()
    {
        if (InstanceManager<PersistentDataManager>.Instance.GetFreeGoldAdsCounter() >= RemoteSettingsConfig.FreeGoldAdsPerDay)
        {
            PopupCommon.Show("Out of service!\nPlease come back later!", null);
            return;
        }

        BottomMonoActionDialog.Show(string.Format("Watch a short video for {0} gold free",RemoteSettingsConfig.FreeGoldAds), () =>
        {
            AdsController.Instance.ShowAd(AdPlacement.MoreGold, new AdListenerContainer
            {
                OnAdCompleted = (network, placement, arg3) =>
                {
                    if (arg3.IsCompletedView)
                    {
                        InstanceManager<MoneyManager>.Instance.AddGolds((int)RemoteSettingsConfig.FreeGoldAds, true);

                        //popup reward
                        PopupReward.Show(RewardAnimationType.BigCoin, string.Format("+{0} gold", RemoteSettingsConfig.FreeGoldAds));

                        InstanceManager<PersistentDataManager>.Instance.AddFreeGoldAdsCounter(1);

                        OneTracker.Instance.TriggerEvent("DIALOG_FREE_GOLD_REWARDED");
                    }
                },
                OnAdFailedToLoad = (network, placement) =>
                {
                }
            });

            OneTracker.Instance.TriggerEvent("DIALOG_FREE_GOLD_APPLY");
        });

        OneTracker.Instance.TriggerEvent("DIALOG_FREE_GOLD_SHOW");
    }

    private void OnClickedBtnMoreGold()
    {
        // During the tutorial gameplay buttons are ignored.
        if (InstanceManager<TutManager>.Instance)
        {
            return;
        }

        ShowDialogFreeGold();

        OneTracker.Instance.TriggerEvent("BUTTON_FREE_GOLD_CLICK");
    }

    /// <summary>
    /// Shuffle help. With enough gold it becomes the current help and HelpHandler shows its dialog;
    /// on completion the captured price is charged and the map is cleared and reshuffled.
    /// Cancelling only removes the overlay and hides the dialog, with no charge. The dialog is
    /// cancellable only when the caller allows it and no revive is pending.
    /// </summary>
    private void OnClickedBtnHelp4(bool isCancelable = true)
    {
        if (InstanceManager<TutManager>.Instance)
        {
            return;
        }

        // The price is read and cast once at click time, so the completion callback charges this
        // value even if gold changes in between.
        int price = (int)InstanceManager<HelpsManager>.Instance.helpConfigDict[HELPS.HELPS4].moneyCost;
        if (price <= InstanceManager<MoneyManager>.Instance.GetCurrentGolds())
        {
            InstanceManager<HelpsManager>.Instance.CurrentHelp = HELPS.HELPS4;
            InstanceManager<HelpHandler>.Instance.Show("Shuffle new tiles", (bool isCompleted) =>
            {
                // Called with no argument, so every help button's overlay is removed whether the
                // help completed or was cancelled.
                ShowHelpButtonOverlay();

                if (isCompleted)
                {
                    // A completed help ends any pending revive, which lets gift boxes and the
                    // free-gold offer work again.
                    isReviving = false;

                    InstanceManager<MoneyManager>.Instance.AddGolds(-price,true);

                    InstanceManager<MapManager>.Instance.ClearBlocks();
                    InstanceManager<MapManager>.Instance.ShuffleBlocks();
                }

                InstanceManager<HelpHandler>.Instance.Hide();
                
            },isCancelable && !isReviving);

            // Dims every help button except this one while its dialog is open.
            ShowHelpButtonOverlay(HELPS.HELPS4);
        }
        else
        {
            //display the pop to ask more gold
            if(!isReviving && InstanceManager<HelpsManager>.Instance.CurrentHelp == HELPS.NONE)
            {
                ShowDialogFreeGold();
            }

            Debug.Log("NOT ENOUGH MONEY");
        }

        OneTracker.Instance.TriggerEvent("HELP_CHANGE_CLICK");
    }

    /// <summary>
    /// Column help, built the same way as the shuffle handler but with no map call on completion;
    /// only the captured price is charged.
    /// </summary>
    private void OnClickedBtnHelp3(bool isCancelable = true)
    {
        if (InstanceManager<TutManager>.Instance)
        {
            return;
        }

        int price = (int)InstanceManager<HelpsManager>.Instance.helpConfigDict[HELPS.HELPS3].moneyCost;
        if (price <= InstanceManager<MoneyManager>.Instance.GetCurrentGolds())
        {
            InstanceManager<HelpsManager>.Instance.CurrentHelp = HELPS.HELPS3;
            InstanceManager<HelpHandler>.Instance.Show("Destroys a column", (bool isCompleted) =>
            {
                ShowHelpButtonOverlay();

                if (isCompleted)
                {
                    isReviving = false;

                    InstanceManager<MoneyManager>.Instance.AddGolds(-price,true);
                }

                InstanceManager<HelpHandler>.Instance.Hide();

            },isCancelable && !isReviving);

            ShowHelpButtonOverlay(HELPS.HELPS3);
        }
        else
        {
            //display the pop to ask more gold
            if (!isReviving && InstanceManager<HelpsManager>.Instance.CurrentHelp == HELPS.NONE)
            {
                ShowDialogFreeGold();
            }
            Debug.Log("NOT ENOUGH MONEY");
        }

        OneTracker.Instance.TriggerEvent("HELP_MISSLE_COLUMN_CLICK");
    }

    /// <summary>
    /// Line help, built the same way as the column help with its own price and tracking event.
    /// </summary>
    private void OnClickedBtnHelp2(bool isCancelable = true)
    {
        if (InstanceManager<TutManager>.Instance)
        {
            return;
        }

        int price = (int)InstanceManager<HelpsManager>.Instance.helpConfigDict[HELPS.HELPS2].moneyCost;
        if (price <= InstanceManager<MoneyManager>.Instance.GetCurrentGolds())
        {
            InstanceManager<HelpsManager>.Instance.CurrentHelp = HELPS.HELPS2;
            InstanceManager<HelpHandler>.Instance.Show("Destroys a line", (bool isCompleted) =>
            {
                ShowHelpButtonOverlay();

                if (isCompleted)
                {
                    isReviving = false;

                    InstanceManager<MoneyManager>.Instance.AddGolds(-price,true);
                }

                InstanceManager<HelpHandler>.Instance.Hide();

            },isCancelable && !isReviving);

            ShowHelpButtonOverlay(HELPS.HELPS2);
        }
        else
        {
            //display the pop to ask more gold
            if (!isReviving && InstanceManager<HelpsManager>.Instance.CurrentHelp == HELPS.NONE)
            {
                ShowDialogFreeGold();
            }

            Debug.Log("NOT ENOUGH MONEY");
        }

        OneTracker.Instance.TriggerEvent("HELP_MISSLE_ROW_CLICK");
    }

    /// <summary>
    /// 5x5 help, built the same way as the other help handlers; OnReviveByItem calls it with
    /// isCancelable false.
    /// </summary>
    private void OnClickedBtnHelp1(bool isCancelable = true)
    {
        if (InstanceManager<TutManager>.Instance)
        {
            return;
        }

        int price = (int)InstanceManager<HelpsManager>.Instance.helpConfigDict[HELPS.HELPS1].moneyCost;
        if (price <= InstanceManager<MoneyManager>.Instance.GetCurrentGolds())
        {
            InstanceManager<HelpsManager>.Instance.CurrentHelp = HELPS.HELPS1;
            InstanceManager<HelpHandler>.Instance.Show("Destroys 5x5 blocks", (bool isCompleted) =>
            {
                ShowHelpButtonOverlay();

                if (isCompleted)
                {
                    isReviving = false;

                    InstanceManager<MoneyManager>.Instance.AddGolds(-price,true);
                }

                InstanceManager<HelpHandler>.Instance.Hide();

            },isCancelable && !isReviving);

            ShowHelpButtonOverlay(HELPS.HELPS1);
        }
        else
        {
            //display the pop to ask more gold
            if (!isReviving && InstanceManager<HelpsManager>.Instance.CurrentHelp == HELPS.NONE)
            {
                ShowDialogFreeGold();
            }

            Debug.Log("NOT ENOUGH MONEY");
        }

        OneTracker.Instance.TriggerEvent("HELP_BOMB_CLICK");
    }

    /// <summary>
    /// Revives by granting the 5x5 help for free: the dialog cannot be cancelled and no gold is
    /// deducted, and overlays are cleared only on completion. When the help system is off,
    /// MapManager revives directly instead.
    /// </summary>
    public void ReviveByAds()
    {
        isReviving = true;

        if (InstanceManager<Config>.Instance.enableHelpSystem)
        {
            InstanceManager<HelpsManager>.Instance.CurrentHelp = HELPS.HELPS1;
            InstanceManager<HelpHandler>.Instance.Show("Destroys 5x5 blocks", (bool isCompleted) =>
            {
                if (isCompleted)
                {
                    isReviving = false;
                    ShowHelpButtonOverlay();
                    InstanceManager<HelpHandler>.Instance.Hide();
                }

            }, false);

            ShowHelpButtonOverlay(HELPS.HELPS1);
        }
        else
        {
            InstanceManager<MapManager>.Instance.Revive();
        }
    }

    /// <summary>
    /// Removes every overlay when help is NONE; otherwise it removes the overlay only from that
    /// help's button and shows it on all the others.
    /// </summary>
    private void ShowHelpButtonOverlay(HELPS help = HELPS.NONE)
    {
        foreach (var item in _helpButtonDictionary)
        {
            if (item.Key == help || help == HELPS.NONE)
            {
                item.Value.GetComponent<HelpButton>().ShowOverlay(false);
                continue;
            }

            item.Value.GetComponent<HelpButton>().ShowOverlay(true);
        }
    }

    /// <summary>
    /// Called when the screen show
    /// I usually call this in manager's ShowScreen
    /// The screen active state usually managed by manager
    /// </summary>
    public void OnScreenShow()
    {
        isShowing = true;
        isQuestPanelShowing = true;

        // The N0 format adds group separators and no decimals, so 12345 shows as 12,345 in a
        // culture using commas.
        txtBest.text = InstanceManager<PersistentDataManager>.Instance.BestScore.ToString("N0");
        // Pause is hidden on the first play.
        btnPause.gameObject.SetActive(!InstanceManager<PersistentDataManager>.Instance.IsFirstTimePlaying);

        if (InstanceManager<TutManager>.Instance)
        {
            txtCreateQuestTitle.text = "HOW TO PLAY";
            txtCreateQuestMessage.text = "Drag and Drop the Tile into\nthe game board to clear the Blocks";
        }
        else
        {
            txtCreateQuestTitle.text = "QUEST FACTORY";
            txtCreateQuestMessage.text = "Collect all gold blocks\nto start a new quest";
        }

        if (!InstanceManager<TutManager>.Instance && isRemoteConfigUpdated && InstanceManager<Config>.Instance.showBottomBanner && RemoteSettingsConfig.BannerAdsShow)
        {
            AdsController.Instance.ShowAd(AdPlacement.BottomBanner);
        }

        // A gift box chain stopped by the screen's hide starts again from its first wait.
        if (giftBoxCoroutine != null)
        {
            // A non-null handle means a chain existed before the hide, so a new one begins with
            // its full 120 second wait instead of resuming mid-wait.
            giftBoxCoroutine = StartCoroutine(ShowGiftBox());
        }

        //update quest panel info
        if (InstanceManager<Config>.Instance.enableQuestSystem)
        {
            // The quest panel starts hidden on each show; StartQuest or UpdateQuestProgress brings
            // it in.
            ShowQuestPanel(false);

            SetTimerPanel(InstanceManager<PersistentDataManager>.Instance.IsItemDoubleCoinActived());
        }
    }

    /// <summary>
    /// Called when the screen hide
    /// I usually call this in manager's HideScreen
    /// The screen active state usually managed by manager
    /// </summary>
    public void OnScreenHide()
    {
        isShowing = false;

        if (!InstanceManager<TutManager>.Instance && isRemoteConfigUpdated && InstanceManager<Config>.Instance.showBottomBanner && RemoteSettingsConfig.BannerAdsShow)
        {
            AdsController.Instance.HideAd(AdPlacement.BottomBanner);
        }

        // Stopping the chain here also stops its pending waits; the handle is kept, which is what
        // OnScreenShow checks to restart it.
        if (InstanceManager<Config>.Instance.enableCoinSystem && giftBoxCoroutine != null)
        {
            StopCoroutine(giftBoxCoroutine);
        }
    }

    private void OnClickedBtnPause()
    {
        if (InstanceManager<TutManager>.Instance)
        {
            return;
        }

        InstanceManager<UIManager>.Instance.ShowSetting();
    }

    private void OnClickedBtnHelpInfo()
    {
        HelpInfoPopup.Show();
    }

    /// <summary>
    /// Called when the object is disabled
    /// I usually use this to un-register button events, un-register sth to manager etc...
    /// </summary>
    private void OnDisable()
    {
        btnPause.onClick.RemoveListener(OnClickedBtnPause);
        _helpButtonDictionary[HELPS.HELPS1].onClick.RemoveListener(OnClickedBtnHelp1);
        _helpButtonDictionary[HELPS.HELPS2].onClick.RemoveListener(OnClickedBtnHelp2);
        _helpButtonDictionary[HELPS.HELPS3].onClick.RemoveListener(OnClickedBtnHelp3);
        _helpButtonDictionary[HELPS.HELPS4].onClick.RemoveListener(OnClickedBtnHelp4);

        if (btnHelpInfo)
            btnHelpInfo.onClick.RemoveListener(OnClickedBtnHelpInfo);
    }

    /// <summary>
    /// Parameterless overloads exist so the methods fit a button's no-argument click listener; each
    /// forwards with isCancelable true.
    /// </summary>
    private void OnClickedBtnHelp1()
    {
        OnClickedBtnHelp1(true);
    }

    private void OnClickedBtnHelp2()
    {
        OnClickedBtnHelp2(true);
    }

    private void OnClickedBtnHelp3()
    {
        OnClickedBtnHelp3(true);
    }

    private void OnClickedBtnHelp4()
    {
        OnClickedBtnHelp4(true);
    }

    /// <summary>
    /// One link of the gift box chain. It waits 120 seconds, shows a box if the game is still
    /// running, visible and not in a revive, then waits longer and starts the next link, storing it
    /// in giftBoxCoroutine so show, hide and game start can stop or restart it. The chain ends once
    /// the counter exceeds GifBoxPerSession or when any guard fails.
    /// </summary>
    private IEnumerator ShowGiftBox()
    {
        if (giftBoxShowCounter > RemoteSettingsConfig.GifBoxPerSession)
        {
            yield break;
        }

        yield return new WaitForSeconds(120);

        // A box is never shown during a revive, after the game has finished, or while this screen
        // is hidden. Returning here ends the chain until the next game or the screen's next show.
        if (isReviving || GameState.GetInstance().gameIsFinish || !isShowing)
        {
            yield break;
        }

        // The click callback reads giftBoxShowCounter when it runs, not when the box appeared. If
        // the value is 1, 4, 7 and so on, 200 gold is given directly; any other value plays a
        // rewarded ad worth GiftBoxGoldAds on a completed view.
        InstanceManager<GiftBox>.Instance.Show(21,()=> {

            if(giftBoxShowCounter % 3 == 1)
            {
                //free gold 200
                InstanceManager<MoneyManager>.Instance.AddGolds(200, true);
                PopupReward.Show(RewardAnimationType.BigCoin, string.Format("+{0} gold", 200));

                OneTracker.Instance.TriggerEvent("GIFT_BOX_FREE_GOLD");
            }
            else
            {
                AdsController.Instance.ShowAd(AdPlacement.MoreGold, new AdListenerContainer
                {
                    OnAdCompleted = (network, placement, arg3) =>
                    {
                        if (arg3.IsCompletedView)
                        {
                            InstanceManager<MoneyManager>.Instance.AddGolds((int)RemoteSettingsConfig.GiftBoxGoldAds, true);

                            //popup reward
                            PopupReward.Show(RewardAnimationType.BigCoin, string.Format("+{0} gold", RemoteSettingsConfig.GiftBoxGoldAds));

                            OneTracker.Instance.TriggerEvent("GIFT_BOX_GOLD_REWARDED");
                        }
                    },
                    OnAdFailedToLoad = (network, placement) =>
                    {
                    }
                });

                OneTracker.Instance.TriggerEvent("GIFT_BOX_SHOW_ADS");
            }

            OneTracker.Instance.TriggerEvent("GIFT_BOX_CLICK");

        });

        giftBoxShowCounter++;

        OneTracker.Instance.TriggerEvent("GIFT_BOX_SHOW");

        // The wait grows by 60 seconds per box shown: after the first box the counter is 1, giving
        // 240 seconds, and after the second it is 2, giving 300.
        yield return new WaitForSeconds(180 + giftBoxShowCounter * 60);

        giftBoxCoroutine = StartCoroutine(ShowGiftBox());
    }
    #region IScreenEventsHandler implementation
    void IScreenEventsHandler.OnScreenShow()
    {
        OnScreenShow();
    }
    #endregion

    /// <summary>
    /// Update golds UI
    /// </summary>
    /// <param name="golds"></param>
    public void UpdateMoneyUI(int golds)
    {
        txtMoney.text = golds.ToString();
    }

    /// <summary>
    /// Update score text
    /// </summary>
    /// <param name="score"></param>
    public void UpdateScoreUI(ulong score)
    {
        // The score counter animates to the new value using 3 as its interval argument.
        txtScore.GetComponent<NumberCounterEffect>().ToValue((int)score, 3);

        // The best text follows the score while this run equals or beats the stored best.
        if(score >= InstanceManager<PersistentDataManager>.Instance.BestScore)
        {
            txtBest.GetComponent<NumberCounterEffect>().ToValue((int)score, 3);
        }
    }

    public void SetEnabledHelpButton(HELPS help, bool isEnabled)
    {
        _helpButtonDictionary[help].GetComponent<HelpButton>().SetEnabled(isEnabled);
    }

    public void UpdateHelpButtonUI(HELPS help, float progress)
    {
    }

    /// <summary>
    /// With double gold active the timer panel gets the remaining time and hides itself 3 seconds
    /// after its callback fires, and a coroutine schedules two peeks at it; otherwise the panel is
    /// hidden.
    /// </summary>
    private void SetTimerPanel(bool inDoubleGoldMode)
    {
        //update remaining time if double mode is available
        if (inDoubleGoldMode)
        {
            TimerPanel.Show(InstanceManager<PersistentDataManager>.Instance.GetDoubleCoinRemainingTime(), () => {
                StartCoroutine(TimerPanel.Hide(3f));
            });

            StartCoroutine(FirstTimeShowTimePanel());
        }
        else
        {
            TimerPanel.Hide();
        }
    }

    /// <summary>
    /// If 45 or more seconds remain, the timer panel is swapped in after 5 seconds for 10 seconds.
    /// The remaining time is then read again to swap it in at about 15 seconds left, for 16
    /// seconds. For example, 60 seconds left gives a peek at 5 seconds, then about 55 left, a 40
    /// second wait, and a peek at 15 left. Both peeks happen only if the quest panel is in view at
    /// that moment.
    /// </summary>
    IEnumerator FirstTimeShowTimePanel()
    {
        if(InstanceManager<PersistentDataManager>.Instance.GetDoubleCoinRemainingTime() >= 45)
        {
            yield return new WaitForSeconds(5);

            if (isQuestPanelShowing)
            {
                ShowTimerPanel(10);
            }
        }

        yield return new WaitForSeconds(InstanceManager<PersistentDataManager>.Instance.GetDoubleCoinRemainingTime() - 15);

        if (isQuestPanelShowing)
        {
            ShowTimerPanel(16);
        }
    }

    /// <summary>
    /// Handle OnGoldChange event
    /// </summary>
    ///<param name="parameters"> Parameters attached for this event</param>
    private void OnGoldChange(OnGoldChange parameters)
    {
        // Only the price-based enabled state is refreshed here; the price labels come from
        // OnGameStart. Helps with no mapped button are skipped.
        foreach (var item in InstanceManager<HelpsManager>.Instance.currentHelps)
        {
            if (!_helpButtonDictionary.ContainsKey(item.help))
                continue;

            _helpButtonDictionary[item.help].GetComponent<HelpButton>().SetEnabled(item.Config.moneyCost <= InstanceManager<MoneyManager>.Instance.GetCurrentGolds());
        }
    }

    /// <summary>
    /// A revive by item reuses the chosen help's click path with cancelling off, and isReviving is
    /// set first so the dialog is non-cancellable and the free-gold offer is skipped if gold runs
    /// short. Unknown helps leave isReviving set with no dialog.
    /// </summary>
    private void OnReviveByItem(OnReviveByItem parameters)
    {
        isReviving = true;

        switch (parameters.help)
        {
            case HELPS.HELPS1:
                OnClickedBtnHelp1(false);
                break;
            case HELPS.HELPS2:
                OnClickedBtnHelp2(false);
                break;
            case HELPS.HELPS3:
                OnClickedBtnHelp3(false);
                break;
            case HELPS.HELPS4:
                OnClickedBtnHelp4(false);
                break;
            default:
                break;
        }
    }

    private void OnLuckyWheelTurnChange(OnLuckyWheelTurnChange param)
    {
        // With no turns left the head is hidden even while the screen is hidden; with turns left
        // it is shown only on a visible screen.
        if(InstanceManager<PersistentDataManager>.Instance.GetLuckyWheelTurnLeft() <= 0)
        {
            MenuChatHeadLuckyWheel.Hide();
            return;
        }

        if (isShowing)
        {
            MenuChatHeadLuckyWheel.Show();
        }
    }

    /// <summary>
    /// Removes each event-bus listener that Start added.
    /// </summary>
    void OnDestroy()
    {
        EventManager.Instance.RemoveListener<OnGoldChange>(OnGoldChange);
        EventManager.Instance.RemoveListener<RemoteConfigUpdatedEvent>(OnRemoteConfigUpdated);
        EventManager.Instance.RemoveListener<OnReviveByItem>(OnReviveByItem);
        EventManager.Instance.RemoveListener<OnLuckyWheelTurnChange>(OnLuckyWheelTurnChange);
    }

    /// <summary>
    /// Shows the quest panel, shows the QuestDetail whose type and subType both match and hides
    /// every other one. On the first quest, with the intro pref still zero, the hand and a toast
    /// appear, the pref is set so this never repeats, and the hand is destroyed after 10 seconds.
    /// </summary>
    public void StartQuest(QuestBase.QuestInfor questInfor)
    {
        ShowQuestPanel(true);

        foreach (QuestDetail item in questContents)
        {
            if (!item)
            {
                continue;
            }

            if (item.type != questInfor.type || item.subType != questInfor.subType)
            {
                item.Hide();
                continue;
            }

            item.Show(questInfor);
        }

        //show hand
        if(hand != null && PlayerPrefs.GetInt("quest_intro", 0) == 0)
        {
            hand.SetActive(true);
            PlayerPrefs.SetInt("quest_intro", 1);

            Invoke("DestroyHand", 10);

            Toast.Show("Complete the quest to earn extra gold", 10, 10, 5);
        }
    }

    void DestroyHand()
    {
        Destroy(hand);
    }

    /// <summary>
    /// Refreshes only the first matching QuestDetail and leaves the rest as they are; if none
    /// match, only the panel is shown.
    /// </summary>
    public void UpdateQuestProgress(QuestBase.QuestInfor questInfor)
    {
        ShowQuestPanel(true);

        foreach (QuestDetail item in questContents)
        {
            if (!item || item.type != questInfor.type || item.subType != questInfor.subType)
            {
                continue;
            }

            item.Show(questInfor);
            break;
        }
    }

    /// <summary>
    /// If the timer panel is in view when a quest completes, it is swapped back so the quest panel
    /// shows again.
    /// </summary>
    public void CompletedQuest(QuestBase.QuestInfor questInfor)
    {
        if (!isQuestPanelShowing)
        {
            ShowTimerPanel();
        }
    }

    public void UpdateQuestReward(int reward, float intervalTime = 0.5f)
    {
        if(txtRewardCount)
            txtRewardCount.GetComponent<NumberCounterEffect>().ToValue(reward, intervalTime);
    }

    /// <summary>
    /// Plays a different pair of clips from ShowTimerPanel and leaves isQuestPanelShowing
    /// unchanged.
    /// </summary>
    public void ShowQuestPanel(bool show)
    {
        if (anim)
        {
            anim.Play(show ? "gameplay_show_quest" : "gameplay_hide_quest");
        }
    }
}
