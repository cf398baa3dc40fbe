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

        // Saved with the round, they are quest coins again on the next start, which starts no
        // quest while they wait; clearing row 9 collects them all: the gold is paid and a new
        // quest starts.
        Start(seed: 2);
        Host.Run("click PlayClassic");
        Assert.Equal(coins.Length, QuestCoins.Length);
        Assert.Equal("hidden", QuestAnimation);
        screen = Host.Run("drag 2 9 8");
        Assert.Empty(QuestCoins);
        Assert.Equal(reward, Board.Gold);
        Assert.Equal("shown", QuestAnimation);
        Assert.Matches("Progress=0/[0-9]+", screen);
    }

    [Fact]
    public void ACombosCountEndsOnADropThatClearsNothingAndACrossLineNeedsARowAndAColumnAtOnce()
    {
        // Seed 18: "Clear lines 3 moves in a row".
        StartReturning(seed: 18);
        string[] rows = Board.Empty;
        rows[0] = "#########.";
        Board.Save(Data, true, rows, BlockType.TypeOne, BlockType.TypeOne);
        Assert.Contains("Quest=Clear lines 3 moves in a row  Progress=0/3", Host.Run("click PlayClassic"));
        Assert.Contains("Progress=1/3", Host.Run("drag 0 0 9"));
        Assert.Contains("Progress=0/3", Host.Run("drag 1 5 5"));

        // Seed 8: "Clear a row and a column at once 2 times". Rows 8 and 9 cleared at once don't
        // count; row 4 and column 4 do.
        StartReturning(seed: 8);
        rows = Board.Pattern((r, c) => (r == 4 || c == 4 || r >= 8 && c < 9) && (r, c) != (4, 4));
        Board.Save(Data, true, rows, BlockType.TypeThree, BlockType.TypeThree, BlockType.TypeOne);
        Assert.Contains("Quest=Clear a row and a column at once 2 times  Progress=0/2", Host.Run("click PlayClassic"));
        Host.Run("drag 0 8 9");
        Assert.Equal(Board.Pattern((r, c) => (r == 4 || c == 4) && r < 8 && (r, c) != (4, 4)), Board.Rows());
        Assert.Contains("Progress=0/2", Host.Run("drag 1 8 4"));
        Assert.Contains("Progress=1/2", Host.Run("drag 2 4 4"));
    }

    [Fact]
    public void QuestCoinsThatFindNoBlockToSitOnPayAtOnceAndTheNextQuestStarts()
    {
        // Seed 19: "Clear a row and a column at once 1 times". The drop clears row 9 and column
        // 9; the other cells hold coins, but for a diagonal of holes that the reward's random
        // picks of free cells miss, so its coins find no block.
        StartReturning(seed: 19);
        string[] rows = Enumerable.Range(0, 10).Select(r => r == 9 ? "#########." : new string('$', r) + "." + new string('$', 8 - r) + "#").ToArray();
        Board.Save(Data, true, rows, BlockType.TypeOne);
        Assert.Contains("Quest=Clear a row and a column at once 1 times  Progress=0/1", Host.Run("click PlayClassic"));
        Host.Step(1);
        int reward = int.Parse(GamePlaySceenHandler.Instance.txtRewardCount.text);
        string screen = Host.Run("drag 0 9 9");
        Assert.Empty(QuestCoins);
        Assert.Equal(reward, Board.Gold);
        Assert.Equal("shown", QuestAnimation);
        Assert.Matches("Progress=0/[0-9]+", screen);
    }
}
