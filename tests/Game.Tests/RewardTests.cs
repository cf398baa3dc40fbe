/*
 * Drives the game through Host text commands and checks rewards and helps by reading the shown
 * text, gold, the current help, PlayerPrefs and logged events. Most tests start a returning player
 * with some gold, resume a Classic round from rows written with Board.Save, then click buttons,
 * touch cells and step time. touch takes a row then a column, and drag takes a tray slot then a
 * row and a column, as the cleared rows and columns below show. Helps are charged when applied,
 * not when picked: HELPS1 costs 300, HELPS2 and HELPS3 cost 200 and HELPS4 costs 100.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Game2258;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// Rewards and helps: the four helps, revive, gold, gift box, lucky wheel, double coin, toasts.
public class RewardTests : GameTest
{
    // Every cell filled but the diagonal: no line is full, a dot fits anywhere empty.
    static readonly string[] Diagonal = Board.Pattern((r, c) => c != r);

    // Every other cell empty, none side by side but at 0,0-0,2: one two-cell bar fits, at 0,0,
    // and then no bar does.
    static readonly string[] Stuck = Board.Pattern((r, c) => (r + c) % 2 == 1 && (r, c) != (0, 1));

    /// <summary>
    /// Three one-cell pieces, which fit any empty cell of Diagonal.
    /// </summary>
    static readonly BlockType[] Dots = { BlockType.TypeOne, BlockType.TypeOne, BlockType.TypeOne };
    /// <summary>
    /// Three two-cell bars: on Stuck the first goes to 0,0 and the other two then fit nowhere,
    /// which brings up the revive dialog in the tests below.
    /// </summary>
    static readonly BlockType[] Bars = { BlockType.TypeTwo, BlockType.TypeTwo, BlockType.TypeTwo };

    /// <summary>Writes the game's own save of a Classic round as this board and tray (see Board.Save), then the next launch resumes it.</summary>
    string Relaunch(string[] rows, params BlockType[] tray)
    {
        // The save is written while a round is already open, and Start launches again so the game
        // reads it; PlayClassic then resumes these rows instead of dealing a fresh board.
        Board.Save(Data, true, rows, tray);
        Start();
        return Host.Run("click PlayClassic");
    }

    /// <summary>A returning player with this gold resumes a Classic round on this board.</summary>
    string Resume(int gold, string[] rows, params BlockType[] tray)
    {
        // The gold is set by the returning player's start, before the save, so the resumed round
        // keeps it: Resume(1000, ...) still shows 1000 until a help is applied.
        StartReturning(gold);
        Host.Run("click PlayClassic");
        return Relaunch(rows, tray);
    }

    /// <summary>
    /// Only the first line is read, which lists the screens and the dialogs, so a GameOver screen
    /// counts and field text further down does not.
    /// </summary>
    bool Over() => Host.Show().Split('\n')[0].Contains("GameOver");

    int TimerSeconds()
    {
        // The timer prints minutes and seconds separately; for example, Minutes=1 Seconds=38 gives
        // 60 + 38 = 98 seconds.
        Match m = Regex.Match(Host.Show(), "Minutes=(\\d+)  Seconds=(\\d+)");
        return int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value);
    }

    /// <summary>
    /// Touch 5 2 centres the blast on row 5, column 2, so rows 3 to 7 and columns 0 to 4 clear
    /// while rows 1 and 8 stay whole. The 300 gold is taken at that touch, not at the click.
    /// </summary>
    [Fact]
    public void Help1ClearsThe5x5AroundTheReleasedCellAndIsPaidThen()
    {
        Resume(1000, Diagonal, Dots);
        Assert.Contains("HelpText=Destroys 5x5 blocks", Host.Run("click HELPS1"));
        Assert.Equal(HELPS.HELPS1, HelpsManager.Instance.CurrentHelp);
        Assert.Equal(1000, Board.Gold);

        string screen = Host.Run("touch 5 2");
        Assert.Contains("Gold=700", screen);
        Assert.Contains("HELP_BOMB_APPLY", screen);
        string[] rows = Board.Rows();
        Assert.Equal("#.########", rows[1]);
        Assert.Equal(".....#####", rows[3]);
        Assert.Equal(".....##.##", rows[7]);
        Assert.Equal("########.#", rows[8]);
        Assert.Equal(700, Board.Gold);
        Assert.Equal(HELPS.NONE, HelpsManager.Instance.CurrentHelp);
    }

    /// <summary>
    /// Each missile costs 200, taking the gold from 1000 to 800 to 600. The row missile at 2 7
    /// empties row 2, and the column missile at 6 4 empties column 4 in every row, which shows in
    /// row 1 losing its fifth cell.
    /// </summary>
    [Fact]
    public void MissilesClearTheTouchedRowThenTheTouchedColumn()
    {
        Resume(1000, Diagonal, Dots);
        Assert.Contains("HelpText=Destroys a line", Host.Run("click HELPS2"));
        Assert.Contains("HELP_MISSLE_ROW_APPLY", Host.Run("touch 2 7"));
        Assert.Equal("..........", Board.Rows()[2]);
        Assert.Equal(800, Board.Gold);

        Assert.Contains("HelpText=Destroys a column", Host.Run("click HELPS3"));
        Assert.Contains("HELP_MISSLE_COLUMN_APPLY", Host.Run("touch 6 4"));
        string[] rows = Board.Rows();
        Assert.All(rows, row => Assert.Equal('.', row[4]));
        Assert.Equal("#.##.#####", rows[1]);
        Assert.Equal(600, Board.Gold);
    }

    /// <summary>
    /// On Diagonal no two empty cells touch, so the three bars fit nowhere. This help waits for
    /// HelpOK instead of a board touch, and only then charges 100 and deals a new tray whose first
    /// piece is a dot.
    /// </summary>
    [Fact]
    public void Help4ShufflesTheTrayAfterOk()
    {
        Resume(1000, Diagonal, BlockType.TypeTwo, BlockType.TypeTwo, BlockType.TypeTwo);
        string screen = Host.Run("click HELPS4");
        Assert.Contains("HelpText=Shuffle new tiles", screen);
        Assert.Contains("HelpOK", screen);
        Host.Run("touch 5 5"); // the board is not a target for this help
        Assert.Equal(1000, Board.Gold);

        Assert.Contains("HELP_CHANGE_APPLY", Host.Run("click HelpOK"));
        List<BlockController> tray = GameHost.Tray();
        Assert.Equal(3, tray.Count);
        Assert.Equal(BlockType.TypeOne, tray[0].Type);
        Assert.Equal(900, Board.Gold);
    }

    /// <summary>
    /// HELPS2 at 200 is affordable with 250, so closing it shows that the close alone leaves the
    /// board and the gold as they were. HELPS1 at 300 is not affordable; no help is picked and a
    /// free-gold offer opens instead.
    /// </summary>
    [Fact]
    public void CloseCostsNothingAndAnUnaffordableHelpOffersFreeGold()
    {
        Resume(250, Diagonal, Dots);
        Host.Run("click HELPS2");
        Host.Run("click HelpClose");
        Host.Step(1);
        Assert.Equal(HELPS.NONE, HelpsManager.Instance.CurrentHelp);
        Host.Run("touch 2 7");
        Assert.Equal(Diagonal, Board.Rows());
        Assert.Equal(250, Board.Gold);

        string screen = Host.Run("click HELPS1");
        Assert.Contains("BottomMonoActionDialog", screen);
        Assert.Contains("Watch a short video for 300 gold free", screen);
        Assert.Equal(HELPS.NONE, HelpsManager.Instance.CurrentHelp);
        Host.Run("click Later");
        Assert.Equal(250, Board.Gold);
    }

    /// <summary>
    /// The info popup closes both through its own button and through the back key, and the back key
    /// leaves the Gameplay screen under it.
    /// </summary>
    [Fact]
    public void HelpInfoPopupOpensAndTheBackKeyClosesTheOpenDialog()
    {
        StartReturning();
        Host.Run("click PlayClassic");
        Assert.Contains("HelpInfoPopup", Host.Run("click HelpInfo"));
        Assert.DoesNotContain("HelpInfoPopup", Host.Run("click InfoClose"));
        Host.Run("click HelpInfo");
        Assert.DoesNotContain("HelpInfoPopup", Host.Run("back"));
        Assert.StartsWith("screen: Gameplay", Host.Show());
    }

    /// <summary>
    /// With 250 gold the item revive can pay for HELPS2 (200) but not for HELPS1 (300), which
    /// leaves the dialog open. The item is paid when the touch applies it: 250 less 200 leaves 50.
    /// </summary>
    [Fact]
    public void ReviveByAnAffordableItem()
    {
        Resume(250, Stuck, Bars);
        string screen = Host.Run("drag 0 0 0");
        Assert.Contains("No moves left. Use support items to Continue?", screen);
        Assert.Contains("ReviveDialog", Host.Run("click ReviveHELPS1")); // 300: too dear

        screen = Host.Run("click ReviveHELPS2");
        Assert.Contains("REVIVE_BY_ITEM_APPLY", screen);
        Assert.DoesNotContain("ReviveDialog", screen);
        Assert.Contains("HelpText=Destroys a line", screen);
        Host.Run("click HelpClose"); // a revive can't be called off
        Assert.Equal(HELPS.HELPS2, HelpsManager.Instance.CurrentHelp);

        // Emptying row 4 of Stuck gives the bars room again, so the round carries on instead of
        // ending.
        Host.Run("touch 4 0");
        Assert.Equal("..........", Board.Rows()[4]);
        Assert.Equal(50, Board.Gold);
        Host.Step(4);
        Assert.StartsWith("screen: Gameplay  dialogs: MenuChatHeadLuckyWheel\n", Host.Show()); // play goes on

        // Stuck in the next game of the launch, with gold by video: one tap applies the item once.
        Host.Run("click MoreGold");
        Host.Run("click Watch");
        Host.Run("click Close");
        Assert.Contains("ReviveDialog", PlayAgain(Stuck, Bars) + Host.Run("drag 0 0 0"));
        Mark();
        Host.Run("click ReviveHELPS2");
        Host.Run("touch 4 0");
        Assert.Equal(1, Logs("REVIVE_BY_ITEM_APPLY"));
        Assert.Equal(150, Board.Gold);
    }

    /// <summary>
    /// Once the Gameplay screen's handler is destroyed, a tap on the item revive leaves no help
    /// selected. Object.Destroy takes effect at the end of the frame, so one frame is stepped
    /// before the tap.
    /// </summary>
    [Fact]
    public void ADestroyedGameplayScreenTakesNoReviveByItem()
    {
        Resume(250, Stuck, Bars);
        Host.Run("drag 0 0 0");
        UnityEngine.Object.Destroy(GamePlaySceenHandler.Instance.gameObject);
        Host.Step(GameHost.Frame);
        Host.Run("click ReviveHELPS2");
        Assert.Equal(HELPS.NONE, HelpsManager.Instance.CurrentHelp);
    }

    /// <summary>From the round on screen to the menu, then Classic again on this saved board (the same launch).</summary>
    string PlayAgain(string[] rows, params BlockType[] tray)
    {
        // The save is written from the menu, and PlayClassic then resumes it, so the round starts
        // on these rows within the same launch.
        Host.Run("click Pause");
        Host.Run("click Home");
        Board.Save(Data, true, rows, tray);
        return Host.Run("click PlayClassic");
    }

    /// <summary>
    /// With 0 gold no item is affordable and the dialog offers a video; a finished ad selects the
    /// 5x5 help free of charge. Touch 5 5 clears columns 3 to 7 of row 5, so Stuck's "#.#.#.#.#."
    /// becomes "#.#.....#.".
    /// </summary>
    [Fact]
    public void ReviveByVideoIsAFreeBombOfferedOnceAGameAndATapRevivesOnceInTheNext()
    {
        Resume(0, Stuck, Bars);
        string screen = Host.Run("drag 0 0 0");
        Assert.Contains("Do you want to continue by watch a short video?", screen);
        Assert.Equal(1, PlayerPrefs.GetInt("isShowReviveDialog"));

        screen = Host.Run("click ReviveAds");
        Assert.Contains("ads: unity finished revive", screen);
        Assert.Contains("HelpText=Destroys 5x5 blocks", screen);
        Host.Run("touch 5 5");
        Assert.Equal("#.#.....#.", Board.Rows()[5]);
        Assert.Equal(0, Board.Gold);

        // Stuck again in the same game: no second offer, the game is over.
        PlayAgain(Stuck, Bars);
        Assert.DoesNotContain("ReviveDialog", Host.Run("drag 0 0 0"));
        // Three seconds give the game-over screen time to come up.
        Host.Step(3);
        Assert.True(Over());

        // Stuck in the next game of the launch: the dialog opens again, and one tap shows one ad
        // and revives once.
        Host.Run("click Replay");
        PlayAgain(Stuck, Bars);
        Assert.Contains("ReviveDialog", Host.Run("drag 0 0 0"));
        Mark();
        Host.Run("click ReviveAds");
        Host.Run("touch 5 5");
        Assert.Equal(1, Logs("ads: unity finished revive"));
        Assert.Equal(HELPS.NONE, HelpsManager.Instance.CurrentHelp);
    }

    /// <summary>
    /// Each way of turning the offer down ends the game. The skipped result is set in all three
    /// cases, but only the ReviveAds tap shows an ad. game_over goes from 0 to 1 and the saved
    /// score is reset to "0".
    /// </summary>
    [Theory]
    [InlineData("click NoThanks")]
    [InlineData("back")]
    [InlineData("click ReviveAds")] // the video is skipped
    public void WhenNoPieceFitsClassicOffersReviveAndDecliningEndsTheGame(string command)
    {
        Resume(0, Stuck, Bars);
        Assert.Contains("ReviveDialog", Host.Run("drag 0 0 0"));
        Assert.Equal(0, PlayerPrefs.GetInt("game_over"));
        Advertisement.NextResult = ShowResult.Skipped;
        Assert.DoesNotContain("ReviveDialog", Host.Run(command));
        Host.Step(3);
        Assert.True(Over());
        Assert.Equal(HELPS.NONE, HelpsManager.Instance.CurrentHelp);
        Assert.Equal(1, PlayerPrefs.GetInt("game_over"));
        Assert.Equal("0", PlayerPrefs.GetString("CURRENT_SCORE"));
        Assert.True(GameState.GetInstance().gameIsFinish);
        Assert.True(Logged("GAME_OVER"));
    }

    /// <summary>
    /// Five videos at 300 each reach the daily limit: the gold goes 300, 600 and so on up to 1500,
    /// and FREE_GOLD_ADS_COUNTER ends at 5. The first three popups are closed by hand, the fourth
    /// is left to fade, and the fifth is left open to show that it goes by itself.
    /// </summary>
    [Fact]
    public void FreeGoldByVideoUpToTheDailyLimit()
    {
        StartReturning();
        Host.Run("click PlayClassic");
        for (int i = 1; i <= 5; i++)
        {
            Assert.Contains("Watch a short video for 300 gold free", Host.Run("click MoreGold"));
            string screen = Host.Run("click Watch");
            Assert.Contains("PopupReward: Reward=+300 gold", screen);
            Assert.Contains("Gold=" + 300 * i, screen);
            if (i < 4) Host.Run("click Close");
            if (i == 4) Host.Step(4.2f); // the next reward shows while this popup fades out
        }
        Assert.Contains("PopupReward", Host.Run("wait 1"));
        Host.Step(5); // the reward popup goes by itself
        Assert.DoesNotContain("PopupReward", Host.Show());
        Assert.Equal(5, PlayerPrefs.GetInt("FREE_GOLD_ADS_COUNTER"));

        // A sixth try is refused and pays nothing, so the gold stays at 5 x 300 = 1500.
        Assert.Contains("Out of service! Please come back later!", Host.Run("click MoreGold"));
        Assert.Equal(1500, Board.Gold);
    }

    /// <summary>
    /// After the pause the box waits 120 s again: at 119 s nothing shows, and 8 s more cover its
    /// fly-in. The first box pays 200 outright, and the second pays 500 through a video.
    /// </summary>
    [Fact]
    public void GiftBoxComesAfter120SecondsAndPaysFreeGoldThenGoldByVideo()
    {
        // A game left for the menu takes its box wait along; a pause starts the wait again.
        Resume(0, Diagonal, Dots);
        Host.Step(60);
        PlayAgain(Diagonal, Dots);
        Host.Run("click Pause");
        Host.Run("click Back");
        Host.Step(119);
        Assert.Null(Host.FindButton("Gift"));
        Assert.Contains("GIFT_BOX_SHOW", Host.Run("wait 8")); // flown in
        Host.Run("click Gift");
        string screen = Host.Run("wait 1");
        Assert.Contains("Reward=+200 gold", screen);
        Assert.Contains("GIFT_BOX_FREE_GOLD", screen);
        Assert.Equal(200, Board.Gold);

        Host.Step(360); // the next box: 180 + 60 s, then 120 s as for the first
        Host.Run("click Gift");
        screen = Host.Run("wait 1");
        Assert.Contains("Reward=+500 gold", screen);
        Assert.Contains("GIFT_BOX_GOLD_REWARDED", screen);
        // 200 from the first box plus 500 from the second.
        Assert.Equal(700, Board.Gold);
    }

    /// <summary>
    /// The first three spins land on known rewards (+200 gold, +1 turn, double coin), and the
    /// fourth is only checked for a reward popup. The turns go from 3 to 2 after the first spin,
    /// and the second spin's won turn puts them back at 2.
    /// </summary>
    [Fact]
    public void LuckyWheelFromTheMenuLandsOnThePredictedItemsThenAtRandomAndTheMenuCounterFollows()
    {
        StartReturning();
        LuckyWheelController wheel = MenuLuckyWheel.Instance.luckyWheel;
        wheel.maxItems = 12; // the Inspector's default; the menu sets its 8 rewards
        string screen = Host.Run("click LuckyWheel");
        Assert.Contains("dialogs: MenuLuckyWheel", screen);
        Assert.Contains("WheelTurns=3", screen);
        Assert.Contains("WheelTurn=TURN: 3", screen);
        screen = Host.Run("click Spin");
        Assert.Contains("WheelTurn=TURN: 2", screen);
        Assert.Contains("WheelTurns=2", screen);
        Assert.Contains("MenuLuckyWheel", Host.Run("back")); // ignored while it spins
        Assert.Contains("Reward=+200 gold", Host.Run("wait 5"));
        Assert.Equal(3 * 45 + 180, wheel.wheelObject.transform.eulerAngles.z, 1); // slot 3 of 8, past the spin's extra half turn
        Assert.Equal(200, Board.Gold);
        Assert.Contains("WheelGold=200", Host.Run("click Close"));

        Host.Run("click Spin");
        Assert.Contains("Reward=+1 turn", Host.Run("wait 5"));
        Assert.Equal(2, PlayerPrefs.GetInt("LUCKY_WHEEL_TURN_LEFT"));
        Host.Run("click Close");

        Host.Run("click Spin");
        Assert.Contains("Reward=X2 gold  in 30 minutes", Host.Run("wait 5"));
        // Thirty minutes are 1800 s, so more than 1790 s left means the double-coin timer has just
        // started.
        Assert.True(PersistentDataManager.Instance.GetDoubleCoinRemainingTime() > 1790);
        Host.Run("click Close");

        Host.Run("click Spin");
        Assert.Contains("PopupReward", Host.Run("wait 5"));
        Assert.Equal(3, PlayerPrefs.GetInt("LUCKY_WHEEL_TOTAL_GIFT_RECEIVE"));
    }

    /// <summary>
    /// With the wheel turning for 1.2 s, the second spin starts at 0.75 s while the ring is still
    /// slowing. Its angle must change over the next 0.2 s, so the new spin drives the ring again.
    /// </summary>
    [Fact]
    public void LuckyWheelRingTurnsInASpinStartedWhileTheLastOneSlowsDown()
    {
        StartReturning();
        MenuLuckyWheel.Instance.luckyWheel.durationRotate = 1.2f; // the ring's 1 s slow-down outlasts the spin
        Transform ring = MenuLuckyWheel.Instance.luckyWheel.ringEffect.transform;
        Host.Run("click LuckyWheel");
        Host.Run("click Spin");
        Host.Step(0.75f);
        Host.Run("click Spin");
        float angle = ring.eulerAngles.z;
        Host.Step(0.2f);
        Assert.NotEqual(angle, ring.eulerAngles.z);
    }

    /// <summary>
    /// Three video turns take the chat head count from 3 to 6 and LUCKY_WHEEL_REWARD_AD_COUNTER to
    /// 3. A fourth is refused, and once the wheel is reopened the FreeTurn button is gone.
    /// </summary>
    [Fact]
    public void LuckyWheelFromGameplayAndChatHeadSellsTurnsByVideoUpToTheDailyLimit()
    {
        StartReturning();
        Host.Run("click PlayClassic");
        Assert.Contains("MenuLuckyWheel", Host.Run("click GameWheel"));
        Assert.DoesNotContain("MenuLuckyWheel", Host.Run("click WheelBack"));
        Assert.Contains("MenuLuckyWheel", Host.Run("click ChatHead"));
        for (int i = 1; i <= 3; i++)
        {
            Assert.Contains("Watch a short video to get 1 more turns?", Host.Run("click FreeTurn"));
            string screen = Host.Run("click OK");
            Assert.Contains("Reward=+1 turn", screen);
            Assert.Contains("ChatHeadTurns=" + (3 + i), screen);
            Host.Run("click Close");
        }
        Assert.Equal(3, PlayerPrefs.GetInt("LUCKY_WHEEL_REWARD_AD_COUNTER"));
        Assert.Contains("Out of service! Please come back later!", Host.Run("click FreeTurn"));
        Host.Run("click OK");
        Host.Run("click WheelBack");
        Host.Run("click ChatHead");
        Assert.Null(Host.FindButton("FreeTurn"));
        Assert.Equal(6, PlayerPrefs.GetInt("LUCKY_WHEEL_TURN_LEFT"));
    }

    /// <summary>
    /// ActiveItemDoubleCoin(100) starts 100 s of double coin, which reads back as 95 to 100 s after
    /// the relaunch. The dot at row 9, column 9 fills the row, the row clears, and its one coin
    /// cell pays 10 gold.
    /// </summary>
    [Fact]
    public void DoubleCoinPaysBoardCoinsTwiceWhileTheTimerCountsDown()
    {
        StartReturning();
        Host.Run("click PlayClassic");
        PersistentDataManager.Instance.ActiveItemDoubleCoin(100); // as the wheel's x2 item does
        string[] rows = Board.Empty;
        rows[9] = "$########.";
        Relaunch(rows, Dots);
        int left = TimerSeconds();
        Assert.InRange(left, 95, 100);

        Host.Run("drag 0 9 9");
        Assert.Equal("..........", Board.Rows()[9]);
        Assert.Equal(10, Board.Gold);
        Host.Step(5);
        Assert.InRange(left - TimerSeconds(), 6, 7); // 1.5 s of the drag, then 5 s
    }

    /// <summary>
    /// Rows 8 and 9 each lack only column 9. The piece dropped there completes both at once, which
    /// counts as COMBO X2 worth 27 and plays the wonderful toast.
    /// </summary>
    [Fact]
    public void AComboIsPraisedWithAToastAndAFloatingScore()
    {
        string[] rows = Board.Empty;
        rows[8] = rows[9] = "#########.";
        Resume(0, rows, BlockType.TypeThree);
        string screen = Host.Run("drag 0 8 9");
        Assert.Contains("ScoreText=COMBO X2 +27", screen);
        Assert.True(Toaster.Instance.animator.gameObject.activeSelf);
        Assert.Equal("wonderful", Toaster.Instance.animator.AnimationState.ToString());
    }

    /// <summary>
    /// PlaySurvival plays the button sound and shows the survival_mode toast.
    /// </summary>
    [Fact]
    public void SurvivalOpensWithItsToastAndButtonsClick()
    {
        StartReturning();
        Assert.Contains("sound: button", Host.Run("click PlaySurvival"));
        Assert.True(Toaster.Instance.animator.gameObject.activeSelf);
        Assert.Equal("survival_mode", Toaster.Instance.animator.AnimationState.ToString());
    }
}
