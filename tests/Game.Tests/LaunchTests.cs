/*
 * Checks the first launch. The game opens on a tutorial round where Pause opens no settings, and
 * three drags of slot 1 to column 4 score nothing and write no save. Stepping on removes the
 * tutorial manager, shows the Menu and sets TUT_INDEX to 2. A start after quit goes straight to
 * the Menu.
 */
using System.IO;
using Game2258;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void FirstLaunchPlaysTheTutorialWhichScoresAndSavesNothingThenTheMenuOnTheNextStart()
    {
        string screen = Start().Show();
        Assert.Contains("screen: Gameplay", screen);
        Assert.Contains("HOW TO PLAY", screen);
        Assert.NotNull(InstanceManager<TutManager>.Instance);
        // The first launch grants three lucky wheel turns.
        Assert.Equal(3, PlayerPrefs.GetInt("LUCKY_WHEEL_TURN_LEFT"));
        Host.Run("click Pause");
        Assert.False(UIManager.Instance.settingScreen.activeSelf);

        foreach (int row in new[] { 5, 4, 5 })
        {
            Assert.Contains("*", GameHost.Board());
            Assert.DoesNotContain("! ", Host.Run("drag 1 " + row + " 4"));
            Assert.Equal(0ul, ScoreManager.Instance.Score);
            Assert.Contains("Score=0 ", Host.Show());
            Assert.Empty(Directory.GetFiles(Data, "*.data"));
            Assert.False(UIManager.Instance.gameOverScreen.activeSelf);
        }
        Assert.True(Logged("PLAY_TUT_STEP_1") && Logged("PLAY_TUT_STEP_2"));
        Host.Step(3);
        Assert.Null(InstanceManager<TutManager>.Instance);
        Assert.StartsWith("screen: Menu", Host.Show());
        Assert.True(Logged("TUT_COMPLETE"));
        Assert.Equal("0", PlayerPrefs.GetString("BEST_SCORESurvival"));
        Assert.Equal(2, PlayerPrefs.GetInt("TUT_INDEX"));

        Host.Run("quit");
        Assert.StartsWith("screen: Menu", Start().Show());
        Assert.Null(InstanceManager<TutManager>.Instance);
    }
}
