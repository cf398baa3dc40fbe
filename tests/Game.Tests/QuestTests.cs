using System.Linq;
using UnityEngine;
using Xunit;

public class QuestTests : GameTest
{
    static string QuestAnimation => GamePlaySceenHandler.Instance.anim.GetCurrentAnimatorStateInfo(0).IsName("gameplay_show_quest") ? "shown" : "hidden";

    static Coin[] QuestCoins => MapManager.Instance.GridTransforms.Cast<Transform>()
        .Select(t => t.GetComponentInChildren<Coin>()).Where(c => c && c.IsRewardOfQuest && !c.IsDestroy).ToArray();

    [Fact]
    public void ClearingLinesCompletesTheQuestAndCollectingItsCoinsStartsTheNext()
    {
        // Seed 2 gives the quest "Remove 40 blocks"; two three-row clears complete it.
        StartReturning(seed: 2);
        Board.Save(Data, true, new[] { "#########.", "#########.", "#########.", "#########.", "#########.", "#########.",
            "..........", "..........", "..........", "########.." }, BlockType.TypeSix, BlockType.TypeSix, BlockType.TypeTwo);
        string screen = Host.Run("click PlayClassic");
        Assert.Contains("Quest=Remove 40 blocks  Progress=0/40", screen);
        Assert.Equal("shown", QuestAnimation);
        Assert.Equal(1, PlayerPrefs.GetInt("quest_intro"));
        Host.Step(1);
        int reward = int.Parse(GamePlaySceenHandler.Instance.txtRewardCount.text);

        Assert.Contains("Progress=30/40", Host.Run("drag 0 0 9"));
        Assert.Empty(QuestCoins);

        // Completed: the reward drops as quest coins on the blocks left (row 9), the panel hides.
        Host.Run("drag 1 3 9");
        Assert.Equal("hidden", QuestAnimation);
        Coin[] coins = QuestCoins;
        Assert.NotEmpty(coins);
        Assert.Equal(reward, coins.Sum(c => c.CoinValue));
        Assert.All(coins, c => Assert.Equal(9f, MapManager.Instance.GetIndexesByPos(c.transform.position).y));

        // Clearing row 9 collects them all: the gold is paid and a new quest starts.
        screen = Host.Run("drag 2 9 8");
        Assert.Empty(QuestCoins);
        Assert.Equal(reward, Board.Gold);
        Assert.Equal("shown", QuestAnimation);
        Assert.Matches("Progress=0/[0-9]+", screen);
    }
}
