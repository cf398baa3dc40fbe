/*
 * Checks the game's services, dialogs and developer components by driving the scene through a test
 * host. Each test optionally writes a remote config file, launches the game (Start for a first
 * launch with the tutorial, StartReturning otherwise), then sends host commands such as clicks,
 * drags, pause/resume and timed steps. It asserts on the rendered screen text, the shared log
 * lines, PlayerPrefs counters, or private fields read by reflection. Tests call Mark before an
 * action whose log lines they check. The banner test's last check only passes if Logged ignores
 * lines written before the latest Mark.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Game2258;
using PeldaTro;
using ProjectFly.ai.fsm;
using Stubs;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The services (remote config, analytics, ads, notifications, app pause), the dialogs and events
/// of the game's framework, and the developer test components of the scene.
/// </summary>
public class ServiceTests : GameTest
{
    /// <summary>The game's board save with every cell filled and a 2x2 piece in the tray.</summary>
    void SaveFullBoard(bool classic) => Board.Save(Data, classic, Board.Pattern((r, c) => true), BlockType.TypeFour);

    /// <summary>A launch with the scene's remote config source set to Firebase, run until its fetch is in.</summary>
    void StartWithFirebase()
    {
        // Marking first means the wait below sees this launch's activation line. Without it, the
        // second launch in the Firebase test would match the first launch's line and skip the
        // wait.
        Mark();
        Start(source: RemoteConfigSource.FIREBASE);
        // The fetch finishes off the main thread, so this polls up to 300 times at 10 ms, about 3
        // s. A timeout does not fail here; it leaves the assertions to fail instead.
        for (int i = 0; i < 300 && !Logged("firebase activated"); i++) Thread.Sleep(10);
        // Advances the host 0.2 s so the scene's updates run after the fetch result is in.
        Host.Step(0.2f);
    }

    [Fact]
    public void RemoteConfigFileValuesReachTheSettingsAndTheirListenersAct()
    {
        // These values are traced below. A per-day limit of 1 caps the gold videos, and 400 is
        // both the amount in the dialog text and the gold paid by one watch. A wheel limit of 0
        // hides FreeTurn, and a false top banner setting means no banner line is logged.
        RemoteConfig("{'revive_price':150,'free_gold_ads_amount':400,'free_gold_ads_per_day':1,'lucky_max_ad_watch_per_day':0," +
                     "'top_banner_show_ads':false,'game_over_show_ads':true,'priority_ad_network':'FAN','fan_enable':true}");
        StartReturning();
        Assert.Equal(150, RemoteSettingsConfig.RevivePrice);
        Assert.True(RemoteSettingsConfig.FANEnable);
        Assert.True(Logged("ads: fan load interstitial")); // the game-over ad preloaded, through FAN

        Assert.Equal(1, RemoteSettingsConfig.FreeGoldAdsPerDay);

        Host.Run("click PlayClassic");
        Assert.False(Logged("banner")); // turned off remotely
        Assert.Contains("Watch a short video for 400 gold free", Host.Run("click MoreGold"));
        // Gold goes from 0 to 400 after exactly one completed video.
        Assert.Contains("Gold=400", Host.Run("click Watch"));
        Host.Run("click Close");
        Host.Run("click GameWheel");
        Assert.Null(Host.FindButton("FreeTurn")); // no wheel turns by video today
    }

    [Fact]
    public void FirebaseSourceServesTheValuesActivatedOnThePreviousLaunch()
    {
        RemoteConfig("{'revive_price':150,'new_high_score_show_ads':true,'game_over_show_ads':true,'priority_ad_network':'FAN','fan_enable':true}");
        StartWithFirebase();
        // The file's 150 is not yet in effect on the first launch, so the price is still 100.
        Assert.Equal(100, RemoteSettingsConfig.RevivePrice); // fetched now, activated after being read
        Assert.False(Logged("ads: fan"));
        // Quitting ends the launch so the next StartWithFirebase reads the values the first launch
        // activated.
        Host.Run("quit");

        StartWithFirebase();
        Assert.Equal(150, RemoteSettingsConfig.RevivePrice);
        Assert.True(RemoteSettingsConfig.NewHighScoreAdsShow);
        Assert.True(Logged("ads: fan load interstitial")); // the listener acted
        // With Firebase as the source, no Unity remote config lookup is logged.
        Assert.False(Logged("remoteconfig: unity"));
    }

    [Fact]
    public void AnalyticsEventsOfAShortSessionReachFirebase()
    {
        Start();
        // On a first launch, these three drags carry the tutorial through to TUT_COMPLETE in the
        // expected events.
        Host.Run("drag 1 5 4");
        Host.Run("drag 1 4 4");
        Host.Run("drag 1 5 4");
        Host.Step(3);
        // A full classic board makes the next Play Classic end at once and open the revive menu.
        SaveFullBoard(true);
        Host.Run("quit");
        Start();
        Host.Run("click PlayClassic"); // the saved board is full: revive offered
        Host.Run("click NoThanks");
        // Four seconds after declining the revive is enough for the game over (score 0) to be
        // logged.
        Host.Step(4);
        Host.Run("click Replay");
        Host.Run("click HELPS1");
        Host.Run("click GameWheel");

        List<string> events;
        // The lock is there because other threads, such as the Firebase fetch, may add lines while
        // this reads them. Substring(11) strips the 11-character "analytics: " prefix, so
        // "analytics: TUT_START" becomes "TUT_START".
        lock (StubLog.Lines) events = StubLog.Lines.Where(l => l.StartsWith("analytics: ")).Select(l => l.Substring(11)).ToList();
        // The order is exact. play_time is 1 for the game resumed from the saved board and 2 for
        // the game started by Replay.
        Assert.Equal(new[]
        {
            "TUT_START", "PLAY_TUT_STEP_1", "PLAY_TUT_STEP_2", "TUT_COMPLETE",
            "REVIVE_MENU", "REVIVE_BY_ADS_SHOW",
            "GAME_START play_time=1", "CLASSIC_MODE play_time=1", "screen_view screen_name=CLASSIC_MODE",
            "GAME_OVER score=0, best_score=0, play_time=1",
            "GAME_START play_time=2", "CLASSIC_MODE play_time=2", "screen_view screen_name=CLASSIC_MODE",
            "DIALOG_FREE_GOLD_SHOW", "HELP_BOMB_CLICK", "LUCKY_WHEEL_MENU",
        }, events);
    }

    [Fact]
    public void BottomBannerShowsOnlyWhileTheGameplayScreenShows()
    {
        // Admob is both first and enabled, so it serves the bottom banner.
        RemoteConfig("{'priority_ad_network':'Admob','admob_enable':true}");
        StartReturning();
        // On the menu screen no banner is requested at all.
        Assert.False(Logged("banner"));

        Host.Run("click PlayClassic");
        Assert.True(Logged("ads: admob show banner YOUR_BOTTOMBANNER_AD_UNIT_ID Bottom"));
        // The mark makes the hide check below refer only to this pause.
        Mark();
        Host.Run("click Pause");
        Assert.True(Logged("ads: admob hide banner"));
        Mark();
        Host.Run("click Back");
        Assert.True(Logged("ads: admob show banner"));
        Host.Run("click Pause");
        Mark();
        Host.Run("click Home");
        Assert.True(Logged("ads: admob hide banner"));
        // Going home after the mark only hides the banner, so it shows only while gameplay is on
        // screen.
        Assert.False(Logged("show banner"));
    }

    [Theory]
    [InlineData("FAN", "fan completed interstitial YOUR_FAN_INTERSTITIAL_PLACEMENT_ID")]
    [InlineData("Admob", "admob completed interstitial YOUR_GAMEOVER_AD_UNIT_ID")]
    public void GameOverInterstitialShowsEveryNthGameOverEvenAfterTheAdsReload(string network, string shown)
    {
        // Game-over ads show every 2nd game over. A pause interval of 9 keeps the single
        // pause/resume below from showing an ad, while it still reloads the pause ad.
        RemoteConfig("{'game_over_show_ads':true,'game_over_show_ads_interval':2,'pause_show_ads':true,'pause_ads_interval':9," +
                     "'priority_ad_network':'" + network + "','fan_enable':true,'admob_enable':true}");
        StartReturning();
        // Presetting the counter to 2 makes the loop's games the 2nd, 3rd and 4th game overs.
        PlayerPrefs.SetInt("game_over", 2);
        Host.Run("pause");
        Host.Run("resume"); // reloads the pause ad; the old copy goes a second later
        // Two seconds lets the old copy go before the games start.
        Host.Step(2);
        for (int count = 2; count <= 4; count++)
        {
            // A full survival board makes each Play Survival end at once with score 0; it is saved
            // again each round.
            SaveFullBoard(false);
            Mark();
            Host.Run("click PlaySurvival");
            Host.Step(6);
            Assert.Contains("GameOver: Score=0", Host.Show());
            // Trace: count 2 is even, so the ad shows and the counter becomes 3. Count 3 shows
            // nothing and the counter becomes 4. Count 4 shows the ad again.
            Assert.Equal(count % 2 == 0, Logged("ads: " + shown));
            Assert.Equal(count + 1, PlayerPrefs.GetInt("game_over"));
            Host.Run("click Home");
        }
    }

    [Fact]
    public void EveryNthAppPauseShowsTheResumeAdButNotInTheTutorial()
    {
        // FAN first but not enabled: Unity Ads shows it.
        RemoteConfig("{'pause_show_ads':true,'pause_ads_interval':2,'priority_ad_network':'FAN'}");
        // A first launch is in the tutorial, so three pause/resume pairs reach the interval of 2
        // but never show an ad.
        Start();
        for (int i = 0; i < 3; i++)
        {
            Host.Run("pause");
            Host.Run("resume");
        }
        Assert.False(Logged("ads: unity show"));

        // On a returning launch, the first pair is pause number 1, and the ad comes on the second
        // pause itself, before its resume.
        StartReturning();
        Host.Run("pause");
        Host.Run("resume");
        Assert.False(Logged("ads: unity show"));
        Host.Run("pause");
        Assert.True(Logged("ads: unity finished gameOver")); // AppResume plays the game-over unit
        Host.Run("resume");
        // FAN is listed first but never enabled, so it is never used.
        Assert.False(Logged("ads: fan"));
    }

    [Fact]
    public void RewardedVideosPayNothingWhenSkipped()
    {
        StartReturning();
        Host.Run("click PlayClassic");
        Host.Run("click MoreGold");
        // Set right before the click so the video shown by Watch ends as skipped.
        Advertisement.NextResult = ShowResult.Skipped;
        string screen = Host.Run("click Watch");
        Assert.True(Logged("ads: unity skipped moreGold"));
        Assert.Contains("Gold=0", screen);
        Assert.DoesNotContain("PopupReward", screen);
        // A skipped video pays nothing and does not count toward the daily limit.
        Assert.Equal(0, PlayerPrefs.GetInt("FREE_GOLD_ADS_COUNTER"));

        Host.Run("click GameWheel");
        Host.Run("click FreeTurn");
        Advertisement.NextResult = ShowResult.Skipped;
        screen = Host.Run("click OK");
        Assert.True(Logged("ads: unity skipped luckyWheel"));
        // The wheel stays at 3 turns; a completed video would make it 4, as the Admob test shows.
        Assert.Contains("WheelTurn=TURN: 3", screen);
        Assert.Equal(0, PlayerPrefs.GetInt("LUCKY_WHEEL_REWARD_AD_COUNTER"));
    }

    [Fact]
    public void FanRewardedVideoFinishesOnceAndClosedEarlyIsNotCompleted()
    {
        RemoteConfig("{'priority_ad_network':'FAN','fan_enable':true}");
        StartReturning(); // the gift-box video loaded through FAN
        string events = "";
        // The listener records network, placement and completion for each completed callback. It
        // is shared by both shows so the order of results can be compared.
        var listener = new AdListenerContainer { OnAdCompleted = (network, placement, end) => events += network + " " + placement + " " + end.IsCompletedView + "; " };
        AdsController.Instance.ShowAd(AdPlacement.GiftBox, listener);
        Host.Step(0.1f);
        // The first show used the loaded video, so it is loaded again before the second show.
        AdsController.Instance.Load(AdPlacement.GiftBox);
        Host.Step(0.1f);
        AudienceNetwork.RewardedVideoAd.NextClosedEarly = true;
        AdsController.Instance.ShowAd(AdPlacement.GiftBox, listener);
        Host.Step(0.1f);
        // One entry per show: the full view reports True and the early close reports False.
        Assert.Equal("FAN GiftBox True; FAN GiftBox False; ", events);

        // Showing straight on the network with nothing loaded and no failure listener must not
        // raise an exception.
        Object.FindObjectOfType<FacebookAds>().Show(AdPlacement.GiftBox); // nothing loaded, no failure listener
        Host.Step(0.1f);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AdmobRewardedVideoPaysOnceAndNothingWhenClosedEarly()
    {
        RemoteConfig("{'priority_ad_network':'Admob','admob_enable':true}");
        StartReturning();
        Host.Run("click PlayClassic");
        Host.Run("click GameWheel"); // loads the wheel's video through Admob
        Host.Run("click FreeTurn");
        // One paid video raises the turns from 3 to 4.
        Assert.Contains("WheelTurn=TURN: 4", Host.Run("click OK"));
        Host.Run("click Close");
        Host.Run("click GameWheel");
        Host.Run("click FreeTurn");
        GoogleMobileAds.Api.RewardBasedVideoAd.NextClosedEarly = true;
        // Closing early leaves the turns at 4 and the counter at the single earlier payment.
        Assert.Contains("WheelTurn=TURN: 4", Host.Run("click OK"));
        Assert.Equal(1, PlayerPrefs.GetInt("LUCKY_WHEEL_REWARD_AD_COUNTER"));
    }

    [Fact]
    public void AdmobCallbacksReportThePlacementOfTheirOwnAdOnTheCloneThatAskedForIt()
    {
        RemoteConfig("{'priority_ad_network':'Admob','admob_enable':true}");
        StartReturning();
        AdmobAds ad = Object.FindObjectOfType<AdmobAds>(); // AdsController's first copy of the scene's Admob network
        string events = "";
        ad.OnAdLoaded = (network, placement) => events += placement + "; ";
        // Two loads on the same instance; each loaded callback must name the placement of its own
        // load.
        ad.Load(AdPlacement.LuckyWheel);
        ad.Load(AdPlacement.GameOver);
        Host.Step(0.1f);
        // The Revive load on another copy must not reach this instance's handler, so only two
        // entries are expected.
        AdsController.Instance.Load(AdPlacement.Revive); // another copy loads the shared rewarded video
        Host.Step(0.1f);
        Assert.Equal("LuckyWheel; GameOver; ", events);
    }

    [Fact]
    public void TestAdsNetworkPlaysOnItsOverlayAndReportsFinishQuitAndFailure()
    {
        StartReturning();
        TestAds ad = Object.FindObjectOfType<TestAds>(); // AdsController's copy of the scene's Test network
        PeldaTroUI overlay = ad.GetComponentInChildren<PeldaTroUI>(true);
        string events = "";
        ad.OnAdLoaded = (network, placement) => events += "loaded " + network + " " + placement + "; ";
        ad.OnAdStarted = (network, placement) => events += "started " + placement + "; ";
        ad.OnAdFailedToLoad = (network, placement) => events += "failed " + placement + "; ";
        ad.OnAdFinished = (network, placement, end) => events += "finished " + placement + " " + end.IsCompletedView + " " + end.TimeWatched + "; ";

        ad.Load(AdPlacement.Revive);
        // The Test network reports a placement loaded as soon as Load is called.
        Assert.True(ad.IsAdsLoaded(AdPlacement.Revive));
        ad.Show(AdPlacement.Revive);
        // The overlay appears after a delay, so 1.2 s is stepped before checking it.
        Host.Step(1.2f);
        Assert.True(overlay.fullscreenAds.activeInHierarchy);
        Assert.Equal("ư... ư... ư...", overlay.messageText.text);
        // Finish reports a completed view with 30 s watched; Quit, used below, reports not
        // completed with 5 s.
        overlay.btnFinish.onClick.Invoke();
        Assert.False(overlay.gameObject.activeSelf);

        ad.Show(AdPlacement.BottomBanner);
        Host.Step(1.2f);
        Assert.True(overlay.bannerAds.activeInHierarchy);
        // An anchorMin of zero pins the banner to the bottom edge.
        Assert.Equal(Vector2.zero, overlay.bannerAds.GetComponent<RectTransform>().anchorMin); // at the bottom
        overlay.btnQuit.onClick.Invoke();

        ad.Show(AdPlacement.GameOver);
        // Fail to load reports the failure after the start, as the expected events show.
        overlay.btnFailToLoad.onClick.Invoke();
        Assert.Equal("loaded Test Revive; started Revive; finished Revive True 30; started BottomBanner; finished BottomBanner False 5; " +
                     "started GameOver; failed GameOver; ", events);

        // A copy made after the overlay hid itself still counts Revive as loaded and reports its
        // start at once.
        TestAds copy = Object.Instantiate(ad); // made after the overlay hid itself
        copy.OnAdStarted = (network, placement) => events += "copy started " + placement + "; ";
        Assert.True(copy.IsAdsLoaded(AdPlacement.Revive));
        copy.Show(AdPlacement.Revive);
        Assert.EndsWith("copy started Revive; ", events);

        // The scene's network itself, never initialised: nothing loaded, nothing shown, no wait.
        var prefab = (TestAds)AdsController.Instance.AdNetworks.Single(n => n.type == AdNetwork.Test).adnetwork;
        Assert.False(prefab.IsAdsLoaded(AdPlacement.Revive));
        // Show on the uninitialised network must return without showing anything or waiting.
        prefab.Show(AdPlacement.Revive);
    }

    [Theory]
    [InlineData("promo.txt")] // not an image
    [InlineData("missing.png")]
    public void PromoBannerStaysEmptyWhenItsImageDoesNotLoad(string file)
    {
        // promo.txt is written for both cases; missing.png is never created.
        File.WriteAllText(Path.Combine(Data, "promo.txt"), "not an image");
        // The image is given as a file URI so it loads from the data folder.
        RemoteConfig("{ 'ads_banner_image': '" + new Uri(Path.Combine(Data, file)).AbsoluteUri + "', 'ads_banner_link': 'https://example.com/promo' }");
        StartReturning();
        Host.Run("click PlayClassic");
        Host.Run("click Pause");
        // Neither a non-image file nor a missing one leaves a sprite.
        Assert.Null(Host.FindButton("PromoBanner").GetComponent<UnityEngine.UI.Image>().sprite);
        Host.Run("click PromoBanner");
        // With no image, clicking the empty banner does not open the link.
        Assert.False(Logged("url:"));
    }

    [Fact]
    public void LaunchCancelsLocalNotificationsOneToThree()
    {
        StartReturning();
        Assert.True(Logged("notification: cancel 1") && Logged("notification: cancel 2") && Logged("notification: cancel 3"));
    }

    [Fact]
    public void DialogsOpenFromTheirStartsCloseOnTheBackKeyAndLabelsFollowTheEvents()
    {
        StartReturning();
        // The dialogs line lists open dialogs newest first, and the trailing newline checked below
        // makes the list exact.
        Assert.Contains("dialogs: MenuChatHeadLuckyWheel", Host.Run("click PlayClassic"));
        Assert.Contains("dialogs: BottomMonoActionDialog", Host.Run("click MoreGold"));
        // Back closes the newest dialog.
        Assert.DoesNotContain("BottomMonoActionDialog", Host.Run("back"));

        Host.Run("click MoreGold");
        string screen = Host.Run("click Watch");
        Assert.Contains("Reward=+300 gold", screen);
        // The label follows the gold change without reopening the screen.
        Assert.Contains("Gold=300", screen); // OnGoldChange reached the label
        Assert.DoesNotContain("PopupReward", Host.Run("back"));

        Assert.Contains("WheelGold=300", Host.Run("click ChatHead"));
        Host.Run("click FreeTurn");
        screen = Host.Run("click OK");
        Assert.Contains("WheelTurn=TURN: 4", screen); // OnLuckyWheelTurnChange reached both labels
        Assert.Contains("ChatHeadTurns=4", screen);
        // The chat head, reopened by the turn change, now lies over the wheel.
        Assert.Contains("dialogs: MenuChatHeadLuckyWheel, MenuLuckyWheel\n", Host.Run("back"));
        Assert.Contains("dialogs: MenuLuckyWheel\n", Host.Run("back")); // the chat head, reopened by the turn change
        // The popup opens over the wheel and back closes it first.
        Assert.Contains("dialogs: PopupCommon, MenuLuckyWheel\n", Host.Run("click FreeTurn"));
        Assert.Contains("dialogs: MenuLuckyWheel\n", Host.Run("back"));
        // The last back closes the wheel and leaves only the gameplay screen.
        Assert.StartsWith("screen: Gameplay\n", Host.Run("back"));
    }

    [Fact]
    public void TestBossAiRunsItsStatesThroughTheFsmKit()
    {
        StartReturning();
        TestBossAI boss = Object.FindObjectOfType<TestBossAI>();
        // currentState and states are private fields of the FSM base class, so they are read by
        // reflection.
        FieldInfo current = typeof(AbstractFSMBehaviour).GetField("currentState", BindingFlags.Instance | BindingFlags.NonPublic);
        var states = (List<IState>)typeof(AbstractFSMBehaviour).GetField("states", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(boss);
        // Awake registers exactly these three states in this order.
        Assert.Equal(new[] { "not_active", "active", "attack" }, states.Select(s => s.Id));
        Assert.Same(states[0], current.GetValue(boss)); // entered in Awake

        string trace = "";
        var active = (AbstractState)states[1];
        active.OnEnterState += () => trace += "enter ";
        active.OnDuringState += () => trace += "run ";
        active.OnExitState += () => trace += "exit ";
        boss.SwitchState(active);
        // Switching to the current state does nothing, so the trace has a single enter.
        boss.SwitchState(active); // already current: not entered again
        // Three frames give exactly three run entries.
        Host.Step(3 * GameHost.Frame);
        var chase = new NestedState("chase") { SubState = new NestedState("strike") };
        chase.OnEnterState = () => trace += "chase ";
        boss.RegisterState(chase);
        // The duplicate Id is ignored, so the count stays 4 with chase kept.
        boss.RegisterState(new BaseState("chase")); // an Id already there is ignored
        Assert.Equal(4, states.Count);
        boss.SwitchState(chase);
        // Leaving active logs exit before chase's own enter.
        Assert.Equal("enter run run run exit chase ", trace);

        Object.Destroy(boss.gameObject);
        Host.Step(GameHost.Frame);
        // Destroying the boss clears the delegates of every registered state, including the one
        // added later.
        Assert.Null(active.OnDuringState); // registered states are freed with the machine
        Assert.Null(chase.OnEnterState);
    }

    [Fact]
    public void TestFreezePositionPinsItsStartingX()
    {
        StartReturning();
        Transform pinned = Object.FindObjectOfType<TestFreezePosition>().transform;
        // The position is moved on all three axes to see which ones the component resets.
        pinned.position = new Vector3(3, 4, 5);
        Host.Step(GameHost.Frame);
        // After one frame x and z are back at their starting 0, while y keeps 4.
        Assert.Equal(new Vector3(0, 4, 0), pinned.position);
    }

    [Fact]
    public void TestEditorButtonsStartAQuestAndSpinTheWheel()
    {
        StartReturning();
        Test test = Object.FindObjectOfType<Test>();
        // What the inspector offers: the methods marked [EditorButton].
        void Press(string button) => typeof(Test).GetMethods().Single(m => m.Name == button && m.IsDefined(typeof(EditorButtonAttribute))).Invoke(test, null);

        // QuestLine isolates the quest text so the comparison ignores the rest of the screen.
        string quest = QuestLine(Host.Run("click PlayClassic"));
        Press("NewQuest");
        string next = QuestLine(Host.Run("wait 1"));
        Assert.NotEqual(quest, next);
        // The new quest starts with no progress.
        Assert.Contains("Progress=0/", next);

        Host.Run("click GameWheel");
        Press("RotateWheel");
        // Six seconds lets the spin stop and its reward popup open.
        string screen = Host.Run("wait 6");
        Assert.Contains("PopupReward: Reward=", screen);
        // A spin started this way leaves the turns at 3.
        Assert.Contains("WheelTurn=TURN: 3", screen); // a free spin
    }

    static string QuestLine(string screen)
    {
        // Takes the text from "  Quest=" up to "  FactoryTitle". If either marker is missing,
        // IndexOf returns -1 and Substring throws, which fails the test.
        int at = screen.IndexOf("  Quest=");
        return screen.Substring(at, screen.IndexOf("  FactoryTitle") - at);
    }
}
