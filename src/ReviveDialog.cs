/*
 * Shows a revive dialog when the player runs out of moves, in one of two forms. Show picks the
 * help-item panel if the help system is on and at least one current help costs no more than the
 * player's gold. Otherwise it picks the out-of-gold panel, which offers a gold or ad revive. A
 * PlayerPrefs flag lets the out-of-gold panel appear only once until the help panel is shown
 * again. Every opening goes through ShowDialog, which stores the caller's callback, and then an
 * Init method fills the panel and rewires its buttons. The callback gets true for a successful
 * gold or ad revive and false when the dialog is closed or skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Game2258;
using PeldaTro;

using TMPro;

/// <summary>
/// Only one instance exists, reached through Dialog&lt;ReviveDialog&gt;.Instance; the static entry
/// points configure that instance.
/// </summary>
public class ReviveDialog : Dialog<ReviveDialog> {

    public Button btnClose;
    public TextMeshProUGUI message;
    public GameObject helpItemPanel;
    public GameObject outOfGoldPanel;
    /// <summary>
    /// Maps a help type to its button. InitHelpPanel skips any current help that has no entry here.
    /// </summary>
    public HelpButtonDictionary HelpButtonRevives;
    public HelpButtonRevive BtnGoldRevive;
    public HelpButtonRevive BtnAdsRevive;


    /// <summary>
    /// Replaced on every opening by ShowDialog. It is invoked by the close button, back press and
    /// the out-of-gold revive paths, but not by the help-item buttons.
    /// </summary>
    System.Action<bool> OnFinish = null;

    Animator anim;

    /// <summary>The click listener each button got from the latest opening.</summary>
    readonly Dictionary<Button, UnityAction> clickListeners = new Dictionary<Button, UnityAction>();

    private void Awake()
    {
        base.Awake();
        // ShowDialog plays "menu_show" on this animator, so it must be found here before any
        // opening.
        anim = GetComponentInChildren<Animator>();
    }

    private void OnEnable()
    {
        // Added on enable and removed in OnDisable, so reopening the dialog never stacks duplicate
        // close handlers.
        btnClose.onClick.AddListener(OnClickedBtnClose);
    }

    void OnClickedBtnClose()
    {
        // The dialog is hidden before the callback runs, so the callback sees it already closed.
        Hide();

        if (OnFinish != null)
        {
            OnFinish(false);
        }
    }

    /// <summary>
    /// Example: current helps cost 50 and 200 and the player has 100 gold. The 50 help is
    /// affordable, so the help panel opens and the flag resets to 0. With 30 gold neither help
    /// qualifies, and the flag check below decides.
    /// </summary>
    public static void Show(System.Action<bool> OnFinish)
    {
        if (InstanceManager<Config>.Instance.enableHelpSystem)
        {
            List<Help> availableHelps = InstanceManager<HelpsManager>.Instance.currentHelps;
            foreach (Help availableHelp in availableHelps)
            {
                // The loop stops at the first affordable help. Only affordability matters here,
                // not whether that help has a button.
                if (availableHelp.Config.moneyCost <= MoneyManager.Instance.GetCurrentGolds()) {
                    PlayerPrefs.SetInt("isShowReviveDialog", 0);
                    ShowHelpPanel(OnFinish);
                    return;
                }
            }
        }
        // A flag of 1 means the out-of-gold panel was already shown since the last help panel. The
        // caller gets false at once and no dialog appears.
        if (PlayerPrefs.GetInt("isShowReviveDialog", 0) == 1)
        {
            if (OnFinish != null) {
                OnFinish(false);
            }
            return;
        }

        ShowOutOfGoldPanel(OnFinish);
        PlayerPrefs.SetInt("isShowReviveDialog", 1);
    }

    public static void ShowHelpPanel(System.Action<bool> OnFinish)
    {
        ShowDialog(OnFinish);
        Dialog<ReviveDialog>.Instance.InitHelpPanel();
        OneTracker.Instance.TriggerEvent("REVIVE_BY_ITEM_SHOW");
	}

    public static void ShowOutOfGoldPanel(System.Action<bool> OnFinish) {
        ShowDialog(OnFinish);
        Dialog<ReviveDialog>.Instance.InitOutOfGoldPanel();
        OneTracker.Instance.TriggerEvent("REVIVE_BY_ADS_SHOW");
    }

    /// <summary>
    /// Open must run first because every later line reads Dialog&lt;ReviveDialog&gt;.Instance. The
    /// canvas settings are applied only when the instance has a Canvas.
    /// </summary>
    static void ShowDialog(System.Action<bool> OnFinish) {
		ReviveDialog.Open();

        if (Dialog<ReviveDialog>.Instance.GetComponent<Canvas>()!=null)
        {
            Dialog<ReviveDialog>.Instance.GetComponent<Canvas>().worldCamera = Camera.main;
            Dialog<ReviveDialog>.Instance.GetComponent<Canvas>().sortingOrder = 10;
            Dialog<ReviveDialog>.Instance.GetComponent<Canvas>().sortingLayerName = "Dialog";
        }
        // The callback is stored after Open, so the close handler and the button delegates read
        // this opening's callback.
        Dialog<ReviveDialog>.Instance.OnFinish = OnFinish;
        Dialog<ReviveDialog>.Instance.anim.Play("menu_show");
        OneTracker.Instance.TriggerEvent("REVIVE_MENU");
	}

    /// <summary>
    /// Help buttons are enabled only when their cost fits the current gold. Each help's price and
    /// state come from its own Config.moneyCost.
    /// </summary>
    void InitHelpPanel() {
        outOfGoldPanel.SetActive(false);
        helpItemPanel.SetActive(true);
        message.text = "No moves left. Use support items to Continue?";
        List<Help> availableHelps = InstanceManager<HelpsManager>.Instance.currentHelps;
        foreach (Help availableHelp in availableHelps)
        {
            if (!HelpButtonRevives.ContainsKey(availableHelp.help)) {
                continue;
            }

            HelpButtonRevives[availableHelp.help].GetComponent<HelpButtonRevive>().SetPrice(availableHelp.Config.moneyCost);
            HelpButtonRevives[availableHelp.help].GetComponent<HelpButtonRevive>().SetEnabled(availableHelp.Config.moneyCost <= MoneyManager.Instance.GetCurrentGolds());
            // Each open replaces the listener the button got before, so a click runs once.
            SetClickListener(HelpButtonRevives[availableHelp.help], delegate {
                // Gold is checked again on click because it can change between opening and
                // clicking. An unaffordable click does nothing and leaves the dialog open.
                if (availableHelp.Config.moneyCost > MoneyManager.Instance.GetCurrentGolds()) {
                    return;
                }
                // This path raises OnReviveByItem and hides the dialog without calling OnFinish.
                HELPS availableHelpType = availableHelp.help;
                OnReviveByItem evt = new OnReviveByItem() {
                    help = availableHelpType
                };
                EventManager.Instance.TriggerEvent(evt);
                OneTracker.Instance.TriggerEvent("REVIVE_BY_ITEM_APPLY");
                Hide();
            });
        }
    }

    void InitOutOfGoldPanel()
    {
        outOfGoldPanel.SetActive(true);
        helpItemPanel.SetActive(false);
        message.text = "Do you want to continue\nby watch a short video?";
        // The price comes from remote settings and is narrowed to int when withdrawn.
        long goldPrice = RemoteSettingsConfig.RevivePrice;
        BtnGoldRevive.gameObject.SetActive(false);
        BtnGoldRevive.SetPrice(goldPrice);
        BtnGoldRevive.SetEnabled(goldPrice <= MoneyManager.Instance.GetCurrentGolds());
        SetClickListener(BtnGoldRevive._button, delegate {
            MoneyManager.Instance.WithdrawGolds((int)goldPrice, (Response response) => {
                // A status of 0 counts as a successful withdrawal. Only then is the dialog hidden
                // and the revive started, and OnFinish receives true only in that case.
                if (response.status == 0) {
                    Hide();
                    InstanceManager<GamePlaySceenHandler>.Instance.ReviveByAds();
                }

                if(OnFinish != null) {
                    OnFinish(response.status == 0);
                }
            });
        });


        // The container is built once per opening and captured by the ads button's delegate. A
        // completed view revives the player, while a skipped view leaves the dialog open and
        // reports false.
        AdListenerContainer adListenerContainer = new AdListenerContainer()
		{
            OnAdCompleted = delegate (AdNetwork network, AdPlacement placement, AdEndedEventArgs arg3)
            {
            if (arg3.IsCompletedView) {
                    Hide();
                    InstanceManager<GamePlaySceenHandler>.Instance.ReviveByAds();
                }
            
                if (OnFinish != null) {
                    OnFinish(arg3.IsCompletedView);
                }
            },
			OnAdFailedToLoad = delegate (AdNetwork network, AdPlacement placement) { }
        };
            
		// Each click shows the Revive placement with the same container and logs an apply event.
		SetClickListener(BtnAdsRevive._button, delegate {
            AdsController.Instance.ShowAd(AdPlacement.Revive, adListenerContainer);
            OneTracker.Instance.TriggerEvent("REVIVE_BY_ADS_APPLY");
        });
    }

    /// <summary>Gives the button this click listener in place of the one an earlier opening gave it.</summary>
    void SetClickListener(Button button, UnityAction listener)
    {
        // The dictionary keeps the exact delegate instance because RemoveListener only matches
        // that instance. A fresh lambda would never equal the old one. Example: opening twice
        // leaves one listener per button, not two.
        UnityAction earlier;
        if (clickListeners.TryGetValue(button, out earlier))
        {
            button.onClick.RemoveListener(earlier);
        }
        clickListeners[button] = listener;
        button.onClick.AddListener(listener);
    }

    public static void Hide()
    {
        // Closing through Hide never calls OnFinish; only the close button and back press report
        // false.
        Dialog<ReviveDialog>.Close();
    }

    void OnDisable()
    {
        btnClose.onClick.RemoveListener(OnClickedBtnClose);
    }

    /// <summary>
    /// Back press behaves like the close button, so the caller receives false.
    /// </summary>
    public override void OnBackPressed()
    {
        OnClickedBtnClose();
    }

}
