// The scene's UI canvas: the screens UIManager switches (each handler on its screen root), the
// overlays that toggle themselves (help aiming, toasts, gift box, score popup, new record), and
// the dialogs, kept inactive until Dialog<T>.Open. Every object holding a Button has a readable
// name, unique among what can be shown together; the host clicks buttons by that name.
using System.Collections.Generic;
using Game2258;
using Lean.Touch;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class SceneBuilder
{
    void BuildUI()
    {
        GameObject world = Root("WorldCanvas");
        world.tag = "WorldSpaceCanvas";
        world.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;

        Canvas = Root("Canvas");
        Canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        Canvas.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;

        UIManager ui = Root("UIManager").AddComponent<UIManager>();
        ui.menuScreen = MenuScreen();
        ui.gamePlayScreen = GameplayScreen();
        ui.gameOverScreen = GameOverScreen();
        ui.settingScreen = SettingsScreen();
        ui.pauseScreen = PauseScreen();
        ui.tutScreen = Ui(Canvas, "Tutorial");

        Overlays();

        ReviveDialog();
        PopupReward();
        TwoButtonDialog(Ui(Canvas, "PopupCommon", false).AddComponent<PopupCommon>(), "OK", "Cancel");
        TwoButtonDialog(Ui(Canvas, "BottomMonoActionDialog", false).AddComponent<BottomMonoActionDialog>(), "Watch", "Later");
        GameObject info = Ui(Canvas, "HelpInfoPopup", false);
        info.AddComponent<HelpInfoPopup>().btnClose = Btn(info, "InfoClose");
        ChatHead();
        LuckyWheel();
    }

    GameObject MenuScreen()
    {
        GameObject menu = Ui(Canvas, "Menu");
        MenuScreenHandler h = menu.AddComponent<MenuScreenHandler>();
        h.btnPlayClassic = Btn(menu, "PlayClassic");
        h.btnPlaySurvival = Btn(menu, "PlaySurvival");
        h.banner = Btn(menu, "Banner");
        h.btnRate = Btn(menu, "Rate");
        h.btnMusic = Btn(menu, "Sound");
        h.imgMusic = h.btnMusic.GetComponent<Image>();
        h.spriteMusicOn = Art("music_on");
        h.spriteMusicOff = Art("music_off");
        h.buttonLuckyWheel = Btn(menu, "LuckyWheel");
        h.luckyWheelCounter = Tmp(h.buttonLuckyWheel.gameObject, "WheelTurns");
        h.btnLeaderboard = Btn(menu, "Leaderboard");
        h.buttonAchievements = Btn(menu, "Achievements");
        h.logoAnimation = Ui(menu, "Logo").AddComponent<SkeletonGraphic>();
        h.animationStart = "logo_start";
        h.animationLoop = "logo_loop";
        h.animationHide = "logo_hide";
        GameObject demo = Ui(menu, "Demo");
        h.demoPivot = demo.transform;
        h.demoBlockImages = new Image[3];
        h.demoBlocks = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            h.demoBlockImages[i] = Ui(demo, "DemoBlock" + i).AddComponent<Image>();
            h.demoBlocks[i] = h.demoBlockImages[i].gameObject;
        }
        h.demoBlockSprites = new[] { Art("demo_1"), Art("demo_2"), Art("demo_3") };
        return menu;
    }

    GameObject GameplayScreen()
    {
        GameObject play = Ui(Canvas, "Gameplay");
        GamePlaySceenHandler g = play.AddComponent<GamePlaySceenHandler>();
        g.anim = Anim(play, 0.5f, "gameplay_show_quest", "gameplay_hide_quest", "gameplay_show_quest_panel", "gameplay_hide_quest_panel");
        g.txtScore = Counter(play, "Score");
        g.txtBest = Counter(play, "Best");
        g.txtMoney = Tmp(play, "Gold");
        g.btnPause = Btn(play, "Pause");
        g.btnMoreGold = Btn(play, "MoreGold");
        g.buttonLuckyWheel = Btn(play, "GameWheel");
        g.btnHelpInfo = Btn(play, "HelpInfo");
        g._helpButtonDictionary = new HelpButtonDictionary();
        for (HELPS help = HELPS.HELPS1; help <= HELPS.HELPS4; help++)
        {
            Button button = Btn(play, help.ToString());
            HelpButton helpButton = button.gameObject.AddComponent<HelpButton>();
            helpButton._button = button;
            helpButton.price = Tmp(button.gameObject, "Price" + (int)help);
            helpButton._overlay = Ui(button.gameObject, "Overlay", false).AddComponent<Image>();
            g._helpButtonDictionary[help] = button;
        }

        // The quest panel: one entry per quest kind (REMOVE_MULTI_LINE_X_TIMES per line count).
        g.QuestPanel = Ui(play, "QuestPanel");
        g.txtRewardCount = Counter(g.QuestPanel, "QuestReward");
        var quests = new List<QuestDetail>();
        foreach ((QuestType type, int subType) in new[] { (QuestType.REMOVE_X_BLOCKS, 0), (QuestType.GET_X_COMBOS, 0),
            (QuestType.REMOVE_MULTI_LINE_X_TIMES, 2), (QuestType.REMOVE_MULTI_LINE_X_TIMES, 3), (QuestType.REMOVE_CROSS_LINE_X_TIMES, 0) })
        {
            GameObject entry = Ui(g.QuestPanel, "Quest" + quests.Count, false);
            QuestDetail detail = entry.AddComponent<QuestDetail>();
            detail.type = type;
            detail.subType = subType;
            detail.txtDescription = Tmp(entry, "Quest");
            detail.txtProgress = Tmp(entry, "Progress");
            quests.Add(detail);
        }
        g.questContents = quests.ToArray();
        g.QuestFactoryPanel = Ui(play, "QuestFactory");
        g.txtCreateQuestTitle = Tmp(g.QuestFactoryPanel, "FactoryTitle");
        g.txtCreateQuestMessage = Tmp(g.QuestFactoryPanel, "FactoryMessage");
        g.hand = Ui(play, "QuestHand", false);

        Button timerButton = Btn(play, "Timer");
        g.TimerPanel = timerButton.gameObject.AddComponent<TimerPanel>();
        g.TimerPanel.btnShow = timerButton;
        g.TimerPanel.minus = Tmp(timerButton.gameObject, "Minutes");
        g.TimerPanel.second = Tmp(timerButton.gameObject, "Seconds");

        ThemeApply theme = play.AddComponent<ThemeApply>();
        theme.bottomImage = Ui(play, "Bottom").AddComponent<Image>();
        theme.backgroundGradient = Ui(play, "Background").AddComponent<Image>();
        theme.backgroundGradient.material = new Material { name = "Gradient" };
        theme.scoreBg = Ui(play, "ScoreBackground").AddComponent<Image>();
        // Shrinks the score panel on screens narrower than 9:16.
        theme.scoreBg.gameObject.AddComponent<LongScreenResize>();
        return play;
    }

    GameObject GameOverScreen()
    {
        GameObject over = MenuAnimated("GameOver");
        GameOverScreenHandler o = over.AddComponent<GameOverScreenHandler>();
        o.btnMenu = Btn(over, "Home");
        o.btnReplay = Btn(over, "Replay");
        o.btnRate = Btn(over, "Rate");
        o.btnMusic = Btn(over, "Sound");
        o.imgMusic = o.btnMusic.GetComponent<Image>();
        o.spriteMusicOn = Art("music_on");
        o.spriteMusicOff = Art("music_off");
        o.btnLeaderboard = Btn(over, "Leaderboard");
        o.txtScore = Counter(over, "Score");
        o.txtBest = Tmp(over, "Best");
        o.spineAnim = Ui(over, "Title").AddComponent<SkeletonGraphic>();
        o.gameOverTitle = "game_over";
        return over;
    }

    GameObject SettingsScreen()
    {
        GameObject settings = MenuAnimated("Settings");
        GameSettingSceenHandler s = settings.AddComponent<GameSettingSceenHandler>();
        s.background = Btn(settings, "Background");
        s.btnMusic = Btn(settings, "Sound");
        s.imgMusic = s.btnMusic.GetComponent<Image>();
        s.spriteMusicOn = Art("music_on");
        s.spriteMusicOff = Art("music_off");
        s.btnRate = Btn(settings, "Rate");
        s.btnLeaderboard = Btn(settings, "Leaderboard");
        s.btnReplay = Btn(settings, "Replay");
        s.btnMenu = Btn(settings, "Home");
        s.btnBack = Btn(settings, "Back");
        s.banner = Btn(settings, "PromoBanner");
        // The theme button's inspector OnClick: ThemeChooser.Next.
        Btn(settings, "Theme").onClick.AddListener(themeChooser.Next);
        return settings;
    }

    /// <summary>The pause screen: nothing in the scripts opens it (UIManager.EnableScreen does).</summary>
    GameObject PauseScreen()
    {
        GameObject pause = Ui(Canvas, "PauseScreen");
        GamePauseSceenHandler p = pause.AddComponent<GamePauseSceenHandler>();
        p.btnResume = Btn(pause, "Resume");
        p.btnReplay = Btn(pause, "Replay");
        p.btnSetting = Btn(pause, "Setting");
        p.btnHome = Btn(pause, "Home");
        p.btnLeaderboard = Btn(pause, "Leaderboard");
        return pause;
    }

    /// <summary>A screen shown with "menu_show" and hidden with "menu_hide", with a material to tween.</summary>
    GameObject MenuAnimated(string name)
    {
        GameObject screen = Ui(Canvas, name);
        screen.AddComponent<Image>().material = new Material { name = name };
        Anim(screen, 1f, "menu_show", "menu_hide");
        return screen;
    }

    void Overlays()
    {
        GameObject helpObject = Ui(Canvas, "HelpHandler");
        HelpHandler help = helpObject.AddComponent<HelpHandler>();
        help.coverItem = Ui(helpObject, "Cover").AddComponent<CoverItem>();
        Ui(help.coverItem.gameObject, "Shade").AddComponent<Image>();
        help.descriptionPanel = Ui(helpObject, "HelpPanel");
        help.desriptionText = Tmp(help.descriptionPanel, "HelpText");
        help.desriptionCloseBtn = Btn(help.descriptionPanel, "HelpClose");
        help.desriptionOKBtn = Btn(help.descriptionPanel, "HelpOK");
        help.bombExplosionEffect = Prefab("BombEffect");
        help.missileRowEffect = Prefab("MissileRowEffect");
        help.missileColumnEffect = Prefab("MissileColumnEffect");
        help.leanTouchObj = Child(helpObject, "LeanTouch").AddComponent<LeanTouch>();

        GameObject toasterObject = Ui(Canvas, "Toaster");
        Toaster toaster = toasterObject.AddComponent<Toaster>();
        toaster.animator = Ui(toasterObject, "ToastAnimation", false).AddComponent<SkeletonGraphic>();
        toaster.gameOver = "game_over";
        toaster.great = "great";
        toaster.wonderful = "wonderful";
        toaster.fantastic = "fantastic";
        toaster.excellent = "excellent";
        toaster.questCleared = "quest_cleared";
        toaster.survivalMode = "survival_mode";
        toaster.giftBoxFly = "gift_box_fly";
        toaster.giftBoxOpen = "gift_box_open";

        GameObject toastObject = Ui(Canvas, "Toast");
        Anim(toastObject, 0.5f, "toast_appear", "toast_disappear");
        Toast toast = toastObject.AddComponent<Toast>();
        toast.panel = Ui(toastObject, "ToastPanel");
        Tmp(toast.panel, "ToastText");

        GameObject giftObject = Ui(Canvas, "GiftBox");
        GiftBox gift = giftObject.AddComponent<GiftBox>();
        gift.animator = Ui(giftObject, "Gift").AddComponent<SkeletonGraphic>();
        gift.animator.gameObject.AddComponent<Button>();
        gift.giftBoxFly = "gift_box_fly";
        gift.giftBoxOpen = "gift_box_open";

        GameObject scoreObject = Ui(Canvas, "ScorePopup");
        Anim(scoreObject, 0.5f, "toast_appear", "toast_disappear");
        scoreManager.scoreUI = scoreObject.AddComponent<Score>();
        scoreManager.scoreUI.panel = Ui(scoreObject, "ScorePanel");
        Tmp(scoreManager.scoreUI.panel, "ScoreText");

        GameObject record = Ui(Canvas, "NewRecord");
        NewRecordEffect effect = record.AddComponent<NewRecordEffect>();
        effect.anim = Anim(record, 1f, "new_record_show");
        effect.audioSource = record.AddComponent<AudioSource>();
        effect.audioClip = Clip("new_record");

        GameObject confetti = Ui(Canvas, "UIConfetti");
        confetti.AddComponent<UIConfettiController>();
        confetti.AddComponent<AudioSource>();
    }

    void ReviveDialog()
    {
        GameObject dialog = Ui(Canvas, "ReviveDialog", false);
        Anim(dialog, 1f, "menu_show", "menu_hide");
        ReviveDialog r = dialog.AddComponent<ReviveDialog>();
        r.message = Tmp(dialog, "ReviveMessage");
        r.btnClose = Btn(dialog, "NoThanks");
        r.helpItemPanel = Ui(dialog, "ReviveItems");
        r.HelpButtonRevives = new HelpButtonDictionary();
        for (HELPS help = HELPS.HELPS1; help <= HELPS.HELPS4; help++)
        {
            r.HelpButtonRevives[help] = ReviveButton(r.helpItemPanel, "Revive" + help)._button;
        }
        r.outOfGoldPanel = Ui(dialog, "ReviveOutOfGold");
        r.BtnGoldRevive = ReviveButton(r.outOfGoldPanel, "ReviveGold");
        r.BtnAdsRevive = ReviveButton(r.outOfGoldPanel, "ReviveAds");
    }

    HelpButtonRevive ReviveButton(GameObject parent, string name)
    {
        Button button = Btn(parent, name);
        HelpButtonRevive revive = button.gameObject.AddComponent<HelpButtonRevive>();
        revive._button = button;
        revive.price = Tmp(button.gameObject, name + "Price");
        return revive;
    }

    void PopupReward()
    {
        GameObject dialog = Ui(Canvas, "PopupReward", false);
        dialog.AddComponent<CanvasGroup>();
        PopupReward p = dialog.AddComponent<PopupReward>();
        p.animator = Ui(dialog, "RewardAnimation").AddComponent<SkeletonGraphic>();
        p.animationCoin = "coin";
        p.animationBigCoin = "big_coin";
        p.animationDoubleCoin = "double_coin";
        p.animationRotateTurn = "rotate_turn";
        p.textReward = Tmp(dialog, "Reward");
        p.textDescription = Tmp(dialog, "RewardDescription");
        p.buttonClose = Btn(dialog, "Close");
    }

    /// <summary>PopupCommon and BottomMonoActionDialog: a message, accept and cancel.</summary>
    void TwoButtonDialog(MonoBehaviour dialog, string accept, string cancel)
    {
        GameObject go = dialog.gameObject;
        Set(dialog, "textDescription", Tmp(go, go.name + "Text"));
        Set(dialog, "buttonAccept", Btn(go, accept));
        Set(dialog, "buttonCancel", Btn(go, cancel));
    }

    void ChatHead()
    {
        GameObject dialog = Ui(Canvas, "MenuChatHeadLuckyWheel", false);
        dialog.AddComponent<MenuChatHeadLuckyWheel>();
        Button head = Btn(dialog, "ChatHead");
        head.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
        head.gameObject.AddComponent<UIChatHead>().parentCanvas = Canvas.GetComponent<Canvas>();
        head.gameObject.AddComponent<ButtonOpenLuckyWheel>().textCount = Ui(head.gameObject, "ChatHeadTurns").AddComponent<Text>();
    }

    void LuckyWheel()
    {
        GameObject dialog = Ui(Canvas, "MenuLuckyWheel", false);
        MenuLuckyWheel menu = dialog.AddComponent<MenuLuckyWheel>();
        GameObject wheelObject = Ui(dialog, "Wheel");
        LuckyWheelController wheel = wheelObject.AddComponent<LuckyWheelController>();
        wheel.touchController = wheelObject.AddComponent<TouchHelper>();
        wheel.wheelObject = Ui(wheelObject, "Disc");
        wheel.curveRotate = AnimationCurve.EaseInOut(0, 0, 1, 1);
        GameObject ring = Ui(wheelObject, "Ring");
        ring.AddComponent<CanvasGroup>();
        wheel.ringEffect = ring.AddComponent<SpinRingEffect>();
        menu.luckyWheel = wheel;

        // Eight slots around the disc; the first spins land on predicatedItems in order.
        menu.luckyWheelItems = new List<LuckyWheelItem>
        {
            CoinSlot(wheel, 50, false), CoinSlot(wheel, 100, false), TurnSlot(wheel, 1), CoinSlot(wheel, 200, false),
            Slot<LuckyWheelItemDoubleCoin>(wheel), CoinSlot(wheel, 500, true), TurnSlot(wheel, 2), CoinSlot(wheel, 1000, true),
        };
        wheel.maxItems = menu.luckyWheelItems.Count;
        menu.predicatedItems = new List<int> { 3, 2, 4 };

        menu.buttonSpin = Btn(dialog, "Spin");
        menu.buttonFreeTurn = Btn(dialog, "FreeTurn");
        menu.buttonBack = Btn(dialog, "WheelBack");
        menu.textTotalGold = Ui(dialog, "WheelGold").AddComponent<Text>();
        menu.textTurn = Tmp(dialog, "WheelTurn");
    }

    T Slot<T>(LuckyWheelController wheel) where T : LuckyWheelItem
    {
        GameObject slot = Ui(wheel.wheelObject, "Slot" + wheel.wheelObject.transform.childCount);
        T item = slot.AddComponent<T>();
        item.textItem = slot.AddComponent<Text>();
        item.icon = Ui(slot, "Icon").AddComponent<Image>();
        return item;
    }

    LuckyWheelItem CoinSlot(LuckyWheelController wheel, int amount, bool big)
    {
        LuckyWheelCoinItem item = Slot<LuckyWheelCoinItem>(wheel);
        item.amount = amount;
        item.IsBigBuck = big;
        return item;
    }

    LuckyWheelItem TurnSlot(LuckyWheelController wheel, int amount)
    {
        LuckyWheelItemTurn item = Slot<LuckyWheelItemTurn>(wheel);
        item.amount = amount;
        return item;
    }

    // ---- UI building blocks ----

    static GameObject Ui(GameObject parent, string name, bool active = true)
    {
        GameObject go = Child(parent, name, active);
        go.AddComponent<RectTransform>();
        return go;
    }

    /// <summary>A named button with an image; like the game's buttons, it plays the click sound (ButtonSound).</summary>
    static Button Btn(GameObject parent, string name)
    {
        GameObject go = Ui(parent, name);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        go.AddComponent<ButtonSound>();
        return button;
    }

    static TextMeshProUGUI Tmp(GameObject parent, string name)
    {
        return Ui(parent, name).AddComponent<TextMeshProUGUI>();
    }

    /// <summary>A number label that counts up to its new value (NumberCounterEffect).</summary>
    static TextMeshProUGUI Counter(GameObject parent, string name)
    {
        TextMeshProUGUI text = Tmp(parent, name);
        NumberCounterEffect counter = text.gameObject.AddComponent<NumberCounterEffect>();
        counter.textCounter = text;
        counter.counterCurve = AnimationCurve.Linear(0, 0, 1, 1);
        return text;
    }
}
