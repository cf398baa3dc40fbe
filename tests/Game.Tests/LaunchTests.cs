using Game2258;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void FirstLaunchShowsTheTutorialThenTheMenuOnTheNextStart()
    {
        string screen = Start().Show();
        Assert.Contains("screen: Gameplay", screen);
        Assert.Contains("HOW TO PLAY", screen);
        Assert.NotNull(InstanceManager<TutManager>.Instance);
        Assert.Equal(3, PlayerPrefs.GetInt("LUCKY_WHEEL_TURN_LEFT"));

        Host.Run("drag 1 5 4");
        Host.Run("drag 1 4 4");
        Host.Run("drag 1 5 4");
        Host.Step(3);
        Assert.Null(InstanceManager<TutManager>.Instance);
        Assert.StartsWith("screen: Menu", Host.Show());
        Assert.True(Logged("TUT_COMPLETE"));

        Host.Run("quit");
        Assert.StartsWith("screen: Menu", Start().Show());
        Assert.Null(InstanceManager<TutManager>.Instance);
    }
}
