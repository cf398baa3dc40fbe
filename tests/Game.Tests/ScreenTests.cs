/*
 * Checks the menu, settings, pause and game-over screens, themes, achievements, leaderboards and
 * screen fitting by driving the game through Host commands. It reads back the shown text,
 * PlayerPrefs, logged events and component state. Most tests start a returning player; the
 * Survival tests first write a saved board with Board.Save plus its score prefs, and PlaySurvival
 * then resumes them. Restarts go through quit and Start, which is how the sound, the theme,
 * unlocks and the daily reset are shown to persist. EnableProbe counts confetti plays by counting
 * enables.
 */
using System;
using System.IO;
using Game2258;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The screens: menu, settings, pause, game over, themes, achievements, screen fitting.</summary>
public class ScreenTests : GameTest
{
    /// <summary>Counts how often its object is switched on (as a particle effect that plays on enable).</summary>
    class EnableProbe : MonoBehaviour
    {
        public int count;
        /// <summary>
        /// Unity also calls OnEnable when the component is added to an active object, so in the
        /// game-over tests a count of 1 means no play and 2 means one play.
        /// </summary>
        void OnEnable() { count++; }
    }

    // Full but for a hole in every row and column; row 0 lacks its first two cells. A two-cell
    // piece there clears row 0 alone; after that a 2x2 fits nowhere.
    static readonly string[] NearlyFull =
    {
        "..########", "#.########", "##.#######", "###.######", "####.#####",
        ".####.####", "######.###", "#######.##", "########.#", "#########.",
    };

    /// <summary>
    /// A missing key reads as null, which keeps an absent pref apart from any stored text.
    /// </summary>
    static string Prefs(string key) => PlayerPrefs.GetString(key, null);

    /// <summary>The screens shown, without the dialogs ("screen: A+B").</summary>
    static string Screens(string shown) => shown.Split('\n')[0].Split("  ")[0];

    /// <summary>
    /// A restart on the same day keeps 3 turns. Setting NEW_DAY_TIME_STAMP a minute into the past
    /// makes the next start a new day: one more turn, both ad counters back to 0, and the stamp
    /// moved to the coming midnight.
    /// </summary>
    [Fact]
    public void ReturningPlayerGetsTheMenuAndANewDayOneMoreTurn()
    {
        StartReturning();
        Assert.StartsWith("screen: Menu", Host.Show());
        Assert.Null(InstanceManager<TutManager>.Instance);
        Assert.Equal(3, PlayerPrefs.GetInt("LUCKY_WHEEL_TURN_LEFT"));

        // The same day again: nothing. After midnight: +1 turn, both daily ad counters back to 0.
        Host.Run("quit");
        Assert.Contains("WheelTurns=3", Start().Show());
        PlayerPrefs.SetInt("NEW_DAY_TIME_STAMP", HAUtilities.Instance.GetCurrentTimeStamp() - 60);
        PlayerPrefs.SetInt("LUCKY_WHEEL_REWARD_AD_COUNTER", 2);
        PlayerPrefs.SetInt("FREE_GOLD_ADS_COUNTER", 3);
        Host.Run("quit");

        Assert.Contains("WheelTurns=4", Start().Show());
        Assert.Equal(4, PlayerPrefs.GetInt("LUCKY_WHEEL_TURN_LEFT"));
        Assert.Equal(0, PlayerPrefs.GetInt("LUCKY_WHEEL_REWARD_AD_COUNTER"));
        Assert.Equal(0, PlayerPrefs.GetInt("FREE_GOLD_ADS_COUNTER"));
        Assert.Equal(HAUtilities.Instance.GetTimeStampFrom(DateTime.Now.AddDays(1).Date), PlayerPrefs.GetInt("NEW_DAY_TIME_STAMP"));
    }

    /// <summary>
    /// Running OnGameInit again on a game already at the menu brings the menu up once more within a
    /// second.
    /// </summary>
    [Fact]
    public void ASecondGameInitShowsTheMenuAgain()
    {
        StartReturning();
        GameManager.Instance.OnGameInit();
        Assert.StartsWith("screen: Menu", Host.Run("wait 1"));
    }

    /// <summary>
    /// A fresh Classic round has an empty board and three tray pieces, with Classic on, bombs off
    /// and both play counters at 1.
    /// </summary>
    [Fact]
    public void PlayClassicStartsAFreshBoard()
    {
        StartReturning();
        Assert.StartsWith("screen: Gameplay", Host.Run("click PlayClassic"));
        Assert.Equal(3, GameHost.Tray().Count);
        Assert.DoesNotContain("#", GameHost.Board());
        Assert.True(Config.Instance.ClassicMode && !Config.Instance.enableBombSystem);
        Assert.Equal(1, PlayerPrefs.GetInt("CLASSIC_MODE_PLAY_TIME"));
        Assert.Equal(1, PlayerPrefs.GetInt("PLAY_TIME"));
        Assert.True(Logged("CLASSIC_MODE"));
    }

    /// <summary>
    /// The saved Survival board comes back row for row, with its two pieces and the 70 stored under
    /// CURRENT_SCORESurvival as the score. The mode flags are the reverse of Classic's.
    /// </summary>
    [Fact]
    public void PlaySurvivalResumesTheSavedBoard()
    {
        StartReturning();
        Board.Save(Data, false, NearlyFull, BlockType.TypeTwo, BlockType.TypeFour);
        PlayerPrefs.SetString("CURRENT_SCORESurvival", "70");
        Assert.StartsWith("screen: Gameplay", Host.Run("click PlaySurvival"));
        Assert.Equal(string.Join("\n", NearlyFull) + "\n", GameHost.Board());
        Assert.Equal(2, GameHost.Tray().Count);
        Assert.Equal(70ul, ScoreManager.Instance.Score);
        Assert.True(!Config.Instance.ClassicMode && Config.Instance.enableBombSystem);
        Assert.Equal(1, PlayerPrefs.GetInt("SURVIVAL_MODE_PLAY_TIME"));
        Assert.True(Logged("SURVIVAL_MODE"));
    }

    /// <summary>
    /// Turning the sound off stores 0 for both volumes and flips the menu icon. After a restart the
    /// pause settings start off, and turning the sound back on stores 0.5 for music.
    /// </summary>
    [Fact]
    public void SoundToggleSwitchesTheIconAndLastsOverARestart()
    {
        StartReturning();
        Image icon = MenuScreenHandler.Instance.imgMusic;
        Assert.Equal("music_on", icon.sprite.name);
        Host.Run("click Sound");
        Assert.False(SoundManager.Instance.IsOn());
        Assert.Equal("music_off", icon.sprite.name);
        Assert.Equal(0f, PlayerPrefs.GetFloat("sound_volume"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("music_volume"));

        Host.Run("quit");
        Start();
        Assert.False(SoundManager.Instance.IsOn());
        Host.Run("click PlayClassic");
        Host.Run("click Pause");
        Image settingsIcon = GameSettingSceenHandler.Instance.imgMusic;
        Assert.Equal("music_off", settingsIcon.sprite.name);
        Host.Run("click Sound");
        Assert.True(SoundManager.Instance.IsOn());
        Assert.Equal("music_on", settingsIcon.sprite.name);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("music_volume"));
    }

    /// <summary>
    /// The store link is built from Application.identifier.
    /// </summary>
    [Fact]
    public void RateOpensTheStorePageAndLogsTheClick()
    {
        StartReturning();
        Host.Run("click Rate");
        Assert.True(Logged("analytics: rate_click"));
        Assert.True(Logged("url: market://details?id=" + Application.identifier));
    }

    /// <summary>
    /// The first tap signs in, reports BEST_SCORESurvival (250) to the survival board, opens that
    /// board and stores gps_logged = 1. The second tap, already signed in, opens every board.
    /// </summary>
    [Fact]
    public void LeaderboardSignsInReportsTheBestAndShowsTheBoard()
    {
        StartReturning();
        PlayerPrefs.SetString("BEST_SCORESurvival", "250");
        Host.Run("click Leaderboard");
        Assert.True(Logged("signin: "));
        Assert.True(Logged("score: LEADERBOARD_ID_SURVIVAL_MODE 250"));
        Assert.True(Logged("ui: leaderboard LEADERBOARD_ID_SURVIVAL_MODE"));
        Assert.Equal(1, PlayerPrefs.GetInt("gps_logged"));

        // Signed in, the menu's button opens all boards at once.
        Host.Run("click Leaderboard");
        Assert.True(Logged("ui: leaderboards"));
    }

    /// <summary>
    /// Five missiles, row and column in turn at 5 5, step the tier from 1/5 to 5/5 and unlock it,
    /// so the gold is 1000 - 5 x 200 + 500 = 500. After the restart one more missile costs 200,
    /// leaving 300, and no achievement line is logged.
    /// </summary>
    [Fact]
    public void AchievementsSignInOpenThePlatformUIAndOneReachedThroughPlayIsPaidAndCountsNoMoreAfterARestart()
    {
        // The platform defines the first tier of missile uses; the player signs in from the menu.
        File.WriteAllText(Path.Combine(Data, "achievements.json"), "{ \"ACHIEVEMENT_ID_USE_MISSILE_5_TIMES\": 5 }");
        StartReturning(gold: 1000);
        Host.Run("click Achievements");
        Assert.True(Logged("signin: "));
        Assert.True(Logged("ui: achievements"));
        Host.Run("click PlayClassic");
        string screen = "";
        for (int i = 1; i <= 5; i++)
        {
            Host.Run(i % 2 == 1 ? "click HELPS2" : "click HELPS3");
            screen = Host.Run("touch 5 5");
            Assert.True(Logged("achievement: ACHIEVEMENT_ID_USE_MISSILE_5_TIMES " + i + "/5"));
        }
        Assert.True(Logged("achievement: ACHIEVEMENT_ID_USE_MISSILE_5_TIMES unlocked"));
        Assert.Contains("Reward=500  RewardDescription=Use 5 missiles", screen);
        Assert.Equal(1000 - 5 * 200 + 500, Board.Gold);
        Assert.Equal("[\"ACHIEVEMENT_ID_USE_MISSILE_5_TIMES\"]", Prefs("UNLOCKED_ACHIEVEMENT_SAVE_KEY"));

        // The next start (signed in on its own) tells the platform of the saved unlock again; a
        // missile counts no more.
        Mark();
        Start();
        Host.Run("click PlayClassic");
        Assert.True(Logged("achievement: ACHIEVEMENT_ID_USE_MISSILE_5_TIMES unlocked"));
        Mark();
        Host.Run("click HELPS2");
        Host.Run("touch 5 5");
        Assert.True(Logged("HELP_MISSLE_ROW_APPLY"));
        Assert.False(Logged("achievement: "));
        Assert.Equal(300, Board.Gold);
    }

    /// <summary>
    /// PlaceAnywhere puts tray piece 0 on the board, which gives a nonzero score and a filled cell.
    /// Back keeps that board, while Replay empties it, refills the tray and resets the saved score
    /// to "0".
    /// </summary>
    [Fact]
    public void SettingsButtonsActFromTheGameplayPauseButton()
    {
        StartReturning();
        Host.Run("click PlayClassic");
        Board.PlaceAnywhere(Host, 0);
        Assert.NotEqual(0ul, ScoreManager.Instance.Score);
        Assert.StartsWith("screen: Gameplay+Settings", Host.Run("click Pause"));
        Host.Run("click Rate");
        Assert.True(Logged("url: market://"));
        Host.Run("click Leaderboard");
        Assert.True(Logged("ui: leaderboard LEADERBOARD_ID_CLASSIC_MODE"));

        Host.Run("click Back");
        Assert.Equal("screen: Gameplay", Screens(Host.Run("wait 1")));
        Assert.Contains("#", GameHost.Board());

        Host.Run("click Pause");
        Host.Run("click Replay");
        Host.Step(1);
        Assert.DoesNotContain("#", GameHost.Board());
        Assert.Equal(3, GameHost.Tray().Count);
        Assert.Equal("0", Prefs("CURRENT_SCORE"));

        Host.Run("click Pause");
        Host.Run("click Home");
        Assert.StartsWith("screen: Menu", Host.Run("wait 1"));
    }

    /// <summary>
    /// The banner image is a local file named by a file URI in the remote config. Tapping the
    /// banner logs its click and opens the configured link.
    /// </summary>
    [Fact]
    public void SettingsShowsTheRemotePromoBannerAndOpensItsLink()
    {
        string image = Path.Combine(Data, "promo.png");
        File.WriteAllBytes(image, new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' });
        RemoteConfig("{ 'ads_banner_image': '" + new Uri(image).AbsoluteUri + "', 'ads_banner_link': 'https://example.com/promo' }");
        StartReturning();
        Host.Run("click PlayClassic");
        Host.Run("click Pause");
        Assert.NotNull(Host.FindButton("PromoBanner").GetComponent<Image>().sprite);
        Host.Run("click PromoBanner");
        Assert.True(Logged("banner_ads_click_SETTING"));
        Assert.True(Logged("url: https://example.com/promo"));
    }

    /// <summary>
    /// The pause screen is enabled through UIManager before each button is tried. Resume returns to
    /// Gameplay, Setting opens Settings, Replay clears a placed piece and Home goes to the menu.
    /// </summary>
    [Fact]
    public void PauseScreenButtonsSwitchScreens()
    {
        StartReturning();
        Host.Run("click PlayClassic");
        UIManager ui = UIManager.Instance;
        ui.EnableScreen(ui.pauseScreen);
        Assert.StartsWith("screen: Gameplay+PauseScreen", Host.Run("wait 0.5"));
        Assert.Equal("screen: Gameplay", Screens(Host.Run("click Resume")));

        ui.EnableScreen(ui.pauseScreen);
        Assert.StartsWith("screen: Gameplay+Settings", Host.Run("click Setting"));
        Host.Run("click Back");
        Host.Step(1);

        ui.EnableScreen(ui.pauseScreen);
        Host.Run("click Leaderboard");
        Assert.True(Logged("ui: leaderboard LEADERBOARD_ID_CLASSIC_MODE"));
        Board.PlaceAnywhere(Host, 0);
        ui.EnableScreen(ui.pauseScreen);
        Host.Run("click Replay");
        Assert.DoesNotContain("#", GameHost.Board());
        Assert.Equal(3, GameHost.Tray().Count);

        ui.EnableScreen(ui.pauseScreen);
        Assert.StartsWith("screen: Menu", Host.Run("click Home"));
    }

    /// <summary>
    /// Row 0 of NearlyFull lacks two cells, and the two-cell piece at 0,0 clears it for 10 + 2 =
    /// 12. That takes 990 to 1002, above the best of 995, while the round is still running. The
    /// loop then steps 0.1 s at most 100 times (10 s) until the game-over screen shows.
    /// </summary>
    [Fact]
    public void GameOverWithANewBestCountsUpCelebratesAndPromptsSignIn()
    {
        StartReturning();
        Board.Save(Data, false, NearlyFull, BlockType.TypeTwo, BlockType.TypeFour);
        PlayerPrefs.SetString("CURRENT_SCORESurvival", "990");
        PlayerPrefs.SetString("BEST_SCORESurvival", "995");
        PlayerPrefs.SetInt("first_game_overSurvival", 1);
        var confetti = ConfettiController.Instance.gameObject.AddComponent<EnableProbe>();
        var uiConfetti = UIConfettiController.Instance.gameObject.AddComponent<EnableProbe>();
        Host.Run("click PlaySurvival");

        // The drop clears row 0 (10 + 2 for the piece): past the best, mid-round.
        Host.Run("drag 0 0 0");
        Assert.Equal("1002", Prefs("BEST_SCORESurvival"));
        Assert.True(Finder.Instance.NewRecordEffect.anim.GetCurrentAnimatorStateInfo(0).IsName("new_record_show"));
        Assert.Equal(2, uiConfetti.count);

        for (int i = 0; i < 100 && !UIManager.Instance.gameOverScreen.activeSelf; i++)
        {
            Host.Step(0.1f);
        }
        string screen = Host.Show();
        Assert.Equal("screen: Gameplay+GameOver", Screens(screen));
        // The game-over score starts at 0 and counts up: it is still short of 1,002 after 1.5 s
        // and reaches it 2 s later. The best already shows 1,002, and the saved current score is
        // cleared.
        Assert.Contains("Score=0 ", screen);
        Assert.Contains("Best=1,002", screen);
        Assert.Equal(2, confetti.count);
        Assert.Equal("0", Prefs("CURRENT_SCORESurvival"));
        Host.Step(1.5f);
        Assert.True(Logged("signin: ") && Logged("ui: leaderboard LEADERBOARD_ID_SURVIVAL_MODE"));
        Assert.DoesNotContain("Score=1,002", Host.Show());
        Host.Step(2);
        Assert.Contains("Score=1,002", Host.Show());

        Host.Run("click Replay");
        Host.Step(1);
        Assert.Equal("screen: Gameplay", Screens(Host.Show()));
        Assert.Equal(0ul, ScoreManager.Instance.Score);
        Assert.Equal(3, GameHost.Tray().Count);
    }

    /// <summary>
    /// With new_high_score_show_ads on, passing the best plays the newHighScore ad on that same
    /// drop; nothing under that name is logged before it.
    /// </summary>
    [Fact]
    public void ANewBestShowsItsAdFirstWhenRemoteConfigTurnsItOn()
    {
        RemoteConfig("{'new_high_score_show_ads':true}");
        StartReturning();
        Board.Save(Data, false, NearlyFull, BlockType.TypeTwo, BlockType.TypeFour);
        PlayerPrefs.SetString("CURRENT_SCORESurvival", "990");
        PlayerPrefs.SetString("BEST_SCORESurvival", "995");
        PlayerPrefs.SetInt("first_game_overSurvival", 1);
        Host.Run("click PlaySurvival");
        Assert.False(Logged("newHighScore"));

        Host.Run("drag 0 0 0");
        Assert.True(Logged("ads: unity finished newHighScore"));
        Assert.True(Finder.Instance.NewRecordEffect.anim.GetCurrentAnimatorStateInfo(0).IsName("new_record_show"));
    }

    /// <summary>
    /// The score of 40 stays under the best of 100, and the lone 2x2 fits nowhere, so the round
    /// ends with no confetti play. Although gps_logged is set, no leaderboard opens.
    /// </summary>
    [Fact]
    public void GameOverBelowTheBestHasNoConfettiAndHomeGoesToTheMenu()
    {
        StartReturning();
        PlayerPrefs.SetInt("gps_logged", 1);
        Board.Save(Data, false, NearlyFull, BlockType.TypeFour);
        PlayerPrefs.SetString("CURRENT_SCORESurvival", "40");
        PlayerPrefs.SetString("BEST_SCORESurvival", "100");
        Host.Run("quit");
        Start();
        var confetti = ConfettiController.Instance.gameObject.AddComponent<EnableProbe>();
        Host.Run("click PlaySurvival");
        Host.Step(6);
        string screen = Host.Show();
        Assert.Equal("screen: Gameplay+GameOver", Screens(screen));
        Assert.Contains("Best=100", screen);
        Assert.Equal(1, confetti.count);
        Assert.False(Logged("ui: leaderboard"));

        Host.Run("click Home");
        Assert.StartsWith("screen: Menu", Host.Run("wait 1"));
    }

    /// <summary>
    /// Theme picks SUNRISE, stores it under current_theme, and paints the score panel and the top
    /// of the gradient from its config; a restart applies it again.
    /// </summary>
    [Fact]
    public void ThemeButtonRecoloursAndTheChoiceLastsOverARestart()
    {
        StartReturning();
        Host.Run("click PlayClassic");
        Host.Run("click Pause");
        Host.Run("click Theme");
        ThemeConfig sunrise = ThemeChooser.Instance.GetCurrent();
        Assert.Equal(Theme.SUNRISE, sunrise.theme);
        Assert.Equal("SUNRISE", Prefs("current_theme"));
        ThemeApply apply = UIManager.Instance.gamePlayScreen.GetComponent<ThemeApply>();
        Assert.Equal(sunrise.bgScoreColor, apply.scoreBg.color);
        Assert.Equal(sunrise.topColor, apply.backgroundGradient.material.GetColor("_Color2"));

        Host.Run("quit");
        Start();
        Assert.Equal(Theme.SUNRISE, ThemeChooser.Instance.GetCurrent().theme);
        apply = UIManager.Instance.gamePlayScreen.GetComponent<ThemeApply>();
        Assert.Equal(sunrise.bgScoreColor, apply.scoreBg.color);
    }

    /// <summary>
    /// On a 3:4 screen both the manager and the grid scale the board by 0.75, and a piece still
    /// places. At 9:19.5 the board stays at 1 while the score panel scales by the screen aspect
    /// over 9:16: 1080 / 2340 is about 0.4615, and divided by 0.5625 that gives about 0.821.
    /// </summary>
    [Fact]
    public void BoardScalesOnAWideScreenAndTheScorePanelShrinksOnATallOne()
    {
        StartReturning();
        Start(width: 1440); // 3:4
        Assert.Equal(0.75f, MapManager.Instance.globalScale, 3);
        Assert.Equal(0.75f, MapManager.Instance.Grid.localScale.x, 3);
        Host.Run("click PlayClassic");
        Assert.DoesNotContain("! ", Board.PlaceAnywhere(Host, 0));
        Assert.Contains("#", GameHost.Board());

        Start(height: 2340); // 9:19.5
        Assert.Equal(1f, MapManager.Instance.globalScale);
        Transform score = UIManager.Instance.gamePlayScreen.GetComponent<ThemeApply>().scoreBg.transform;
        Assert.Equal(1080f / 2340f / 0.5625f, score.localScale.x, 3);
    }
}
