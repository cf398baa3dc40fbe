/*
 * Plays Classic and Survival rounds through the host's text commands and checks the board, the
 * tray, the score, drops and saves. Most tests start as a returning player and write a board save
 * with Board.Save before clicking Play, so the round begins from a known grid. They then send
 * "drag slot row col" commands and read the board string, counting '#' blocks, '$' coins and bomb
 * digits. BinaryFormatter also writes an old-format save under renamed types, to check that the
 * game converts it.
 */
#pragma warning disable SYSLIB0011 // BinaryFormatter: the game's own save format
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Game2258;
using UnityEngine;
using Xunit;

public class BoardTests : GameTest
{
    /// <summary>A round of Classic from a saved board (the player already past the tutorial).</summary>
    void StartClassic(string[] rows, params BlockType[] tray)
    {
        // Save reads cell positions from the running game's MapManager, so a game must be started
        // first; the Play click then loads the save.
        StartReturning();
        Board.Save(Data, true, rows, tray);
        Host.Run("click PlayClassic");
    }

    /// <summary>
    /// Counts the character over the whole board string, all rows together.
    /// </summary>
    static int Count(char c) => GameHost.Board().Count(x => x == c);

    [Fact]
    public void DraggedPieceLandsOnTheBoardAndOneThatDoesNotFitGoesBackToItsSlot()
    {
        StartClassic(Board.Empty, BlockType.TypeFour, BlockType.TypeFive, BlockType.TypeOne);

        Host.Run("drag 0 0 0");
        // Slot 0 dropped at row 0, column 0 fills the 2x2 corner, and each of those four grid
        // cells now holds a block object.
        Assert.StartsWith("##........\n##........\n", GameHost.Board());
        Assert.All(new[] { (0, 0), (0, 1), (1, 0), (1, 1) }, x =>
            Assert.NotNull(MapManager.Instance.GridTransforms[x.Item1, x.Item2].GetComponentInChildren<SingleBlockController>()));
        // The two pieces left keep slots 1 and 2, since the tray is not refilled until all three
        // are placed. The score of 4 is one point per placed cell.
        Assert.Equal(new[] { 1, 2 }, GameHost.Tray().Select(GameHost.Slot));
        Assert.Equal(4UL, ScoreManager.Instance.Score);

        // Onto a filled cell, then half off the board: back to its slot each time.
        BlockController three = GameHost.Tray()[0];
        // Slot 1 at (1,1) overlaps the square just placed; at (5,8) it runs off the right edge.
        Assert.Contains("does not fit", Host.Run("drag 1 1 1"));
        Assert.Contains("does not fit", Host.Run("drag 1 5 8"));
        Assert.Equal(three.originPosition, three.transform.position);
        Assert.Equal(4, Count('#'));
        Assert.Equal(4UL, ScoreManager.Instance.Score);
    }

    [Fact]
    public void FullRowAndColumnClearTogetherAndScoreACombo()
    {
        // Every row has column 9 filled except row 0, which has columns 0 to 8 filled instead. The
        // one cell at (0,9) therefore completes row 0 and column 9 together, and the whole board
        // empties.
        string[] rows = Enumerable.Repeat(".........#", 10).ToArray();
        rows[0] = "#########.";
        StartClassic(rows, BlockType.TypeOne, BlockType.TypeTwo);

        string screen = Host.Run("drag 0 0 9");
        // Two lines: 2*10 + 5 bonus, and the placed cell's point.
        Assert.Contains("ScoreText=COMBO X2 +26", screen);
        Assert.Equal(26UL, ScoreManager.Instance.Score);
        // The score is also kept as a string in PlayerPrefs.
        Assert.Equal("26", PlayerPrefs.GetString("CURRENT_SCORE"));
        Assert.Equal(0, Count('#'));
    }

    [Fact]
    public void TheThirdPlacedPieceBringsThreeNewOnes()
    {
        StartReturning();
        Host.Run("click PlayClassic");
        List<BlockController> first = GameHost.Tray();
        Assert.Equal(3, first.Count);

        Assert.True(Board.Place(Host));
        Assert.True(Board.Place(Host));
        // Two placements leave one piece and bring no refill yet.
        Assert.Single(GameHost.Tray());
        Assert.True(Board.Place(Host));

        List<BlockController> next = GameHost.Tray();
        Assert.Equal(new[] { 0, 1, 2 }, next.Select(GameHost.Slot));
        Assert.Equal(3, next.Select(p => p.OriginSprite).Distinct().Count());
        // A new piece lands all its own cells.
        int filled = GameHost.Board().Count(c => c != '.' && c != '\n');
        Assert.True(Board.Place(Host));
        Assert.Equal(filled + next[0].SinglieBlocksPositions.Length, GameHost.Board().Count(c => c != '.' && c != '\n'));
    }

    [Fact]
    public void CoinDropsAfterSomePlacementsAndPaysWhenItsLineClears()
    {
        StartReturning();
        Host.Run("click PlayClassic");
        // Places up to ten pieces, stopping once a coin appears on the board; Place completes no
        // line, so the coin is not cleared by its own drop.
        for (int i = 0; i < 10 && Count('$') == 0; i++)
        {
            Assert.True(Board.Place(Host));
        }
        // Single throws unless exactly one grid cell holds a coin.
        Coin coin = MapManager.Instance.GridTransforms.Cast<Transform>().Select(t => t.GetComponentInChildren<Coin>()).Single(c => c);
        int value = coin.CoinValue, row = (int)MapManager.Instance.GetIndexesByPos(coin.transform.position).y;
        Assert.InRange(value, 1, 3);
        // A coin lying on the board has paid nothing yet.
        Assert.Equal(0, Board.Gold);

        for (int i = 0; i < 10 && Count('$') > 0; i++)
        {
            // Prefers a placement covering a cell of the coin's row, so that row fills up, and
            // falls back to any non-clearing one; at most ten tries.
            Assert.True(Board.Place(Host, row) || Board.Place(Host));
        }
        Assert.Equal(0, Count('$'));
        Assert.Equal(value, Board.Gold);
    }

    [Fact]
    public void HelpPieceDropsAfterManyClearedBlocksAndIsCollected()
    {
        // One cell clears nine rows: 90 blocks, past the drop count (60 to 90).
        string[] rows = Enumerable.Repeat("##########", 10).ToArray();
        // Rows 0 to 7 are full, row 8 lacks only column 9, and row 9 is empty. The cell at (8,9)
        // clears rows 0 to 8, while the empty row 9 keeps column 9 from completing.
        rows[8] = "#########.";
        rows[9] = "..........";
        StartClassic(rows, BlockType.TypeOne, BlockType.TypeTwo);
        int helps = HelpsManager.Instance.currentHelps.Count;
        string saved = PlayerPrefs.GetString("HELPS_INDEX");

        Host.Run("drag 0 8 9");
        // Its help is already available: no second entry, the saved list unchanged.
        Assert.Equal(helps, HelpsManager.Instance.currentHelps.Count);
        Assert.Equal(saved, PlayerPrefs.GetString("HELPS_INDEX"));
        Assert.Equal(Board.Empty, Board.Rows());
        // It grew to twice its size once, then went back to the pool.
        HelpItem item = UnityEngine.Object.FindObjectsOfType<HelpItem>(true).Single(h => !DroppingManager.Instance.helpItemPrefabs.Contains(h.gameObject));
        Assert.False(item.gameObject.activeSelf);
        Assert.Equal(2 * MapManager.Instance.GridTransforms[0, 0].lossyScale.x, item.transform.localScale.x, 3);
    }

    [Fact]
    public void SurvivalBombsDropCountDownPerPlacementAndEndTheRoundAtZeroAgainAndAgain()
    {
        // A saved bomb is defused: its row clears under it, and the pool keeps it for the next drop.
        StartReturning();
        string[] rows = Board.Empty;
        // A bomb with timer 3 at (9,0), blocks in columns 1 to 8 and column 9 empty: the single
        // cell at (9,9) clears the row under the bomb.
        rows[9] = "3########.";
        Board.Save(Data, false, rows, BlockType.TypeOne, BlockType.TypeTwo, BlockType.TypeThree);
        Host.Run("click PlaySurvival");
        Host.Run("drag 0 9 9");
        Assert.Equal(Board.Empty, Board.Rows());

        // Then, twice in the launch: the eighth placement (the defusing one counts) drops a bomb
        // (the pooled one: defused, then exploded), it counts down from 4 and ends the round at
        // zero, coins still dropping; Replay.
        bool coins = false;
        // Records whether a coin was on the board after any placement of the round.
        void Place()
        {
            Assert.True(Board.Place(Host));
            coins |= Count('$') > 0;
        }
        for (int round = 0; round < 2; round++)
        {
            int placements = 0;
            coins = false;
            do
            {
                Place();
            }
            while (++placements < 9 && !GameHost.Board().Any(char.IsDigit));
            Assert.Equal(round == 0 ? 7 : 8, placements);
            Assert.Equal(1, Count('4'));
            // Each of the next three placements lowers the timer by one, from 3 down to 1, with
            // exactly one bomb showing it.
            for (int timer = 3; timer > 0; timer--)
            {
                Place();
                Assert.Equal(1, Count((char)('0' + timer)));
            }
            Bomb bomb = MapManager.Instance.GridTransforms.Cast<Transform>().Select(t => t.GetComponentInChildren<Bomb>()).Single(b => b);
            Assert.Same(bomb.activeSprite, bomb.GetComponentInChildren<SpriteRenderer>().sprite);
            Assert.True(bomb.anim.enabled && bomb.anim.GetCurrentAnimatorStateInfo(0).IsName("warning"));

            // The fourth placement takes the timer to zero; the host is stepped on before the
            // screen is read.
            Place();
            Host.Step(4);
            // Survival has no revive.
            string screen = Host.Show();
            Assert.StartsWith("screen: Gameplay+GameOver", screen);
            Assert.DoesNotContain("ReviveDialog", screen);
            Assert.True(GameState.GetInstance().gameIsFinish);
            Assert.True(coins);
            // Replay starts the next round, which the loop checks the same way.
            Host.Run("click Replay");
            Host.Step(1);
        }
        Assert.Equal(1, PlayerPrefs.GetInt("first_game_overSurvival"));
    }

    [Fact]
    public void BoardAndScoreAreSavedAfterEachPlacementAndRestoredOnTheNextStart()
    {
        StartReturning();
        Host.Run("click PlayClassic");
        Assert.True(Board.Place(Host));
        Assert.True(Board.Place(Host));
        string board = GameHost.Board();
        // The tray is captured as slot, type and cell offsets, to be compared after the restart.
        var tray = GameHost.Tray().Select(p => (GameHost.Slot(p), p.Type, string.Join(" ", p.SinglieBlocksPositions))).ToList();
        ulong score = ScoreManager.Instance.Score;
        Assert.True(File.Exists(Path.Combine(Data, "GameState_v2.data")));
        Assert.False(GameState.GetInstance().gameIsFinish);

        // The app is killed (no quit); the next start resumes the round, the score from PlayerPrefs.
        Start();
        Host.Run("click PlayClassic");
        Assert.Equal(board, GameHost.Board());
        Assert.Equal(tray, GameHost.Tray().Select(p => (GameHost.Slot(p), p.Type, string.Join(" ", p.SinglieBlocksPositions))));
        Assert.Equal(score, ScoreManager.Instance.Score);
    }

    /// <summary>Writes the old save's types under their old names (GameState, GameState+BlockState).</summary>
    class OldNames : SerializationBinder
    {
        /// <summary>
        /// This binder is only used to serialize, so only BindToName matters.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName) => null;

        public override void BindToName(Type type, out string assemblyName, out string typeName)
        {
            assemblyName = type.Assembly.FullName;
            // Replacing the substring renames both the outer type and its nested BlockState.
            typeName = type.FullName.Replace("OldGameState", "GameState");
        }
    }

    [Fact]
    public void AnOldFormatSaveIsConvertedAndRestored()
    {
        StartReturning();
        Transform[,] grid = MapManager.Instance.GridTransforms;
        // Builds an old-format state at the world position of grid cell (r,c).
        OldGameState.BlockState At(int r, int c, BlockType type) =>
            new OldGameState.BlockState { type = (int)type, positionX = grid[r, c].position.x, positionY = grid[r, c].position.y, spriteType = 3 };
        OldGameState.BlockState coin = At(2, 3, BlockType.COIN);
        coin.coinValue = 7;
        // Two singles at (0,0) and (0,1) and a coin worth 7 at (2,3) give the expected "##" and
        // "...$" rows.
        var old = new OldGameState { gameIsFinish = false, blockStates = new[] { At(0, 0, BlockType.Single), At(0, 1, BlockType.Single), coin } };
        string oldPath = Path.Combine(Data, "GameState.data");
        using (FileStream file = File.Create(oldPath))
        {
            new BinaryFormatter { Binder = new OldNames() }.Serialize(file, old);
        }

        Start();
        Host.Run("click PlayClassic");
        Assert.StartsWith("##........\n..........\n...$......\n", GameHost.Board());
        Assert.Equal(7, MapManager.Instance.GridTransforms[2, 3].GetComponentInChildren<Coin>().CoinValue);
        // The old save holds no tray piece, yet the round still starts with three.
        Assert.Equal(3, GameHost.Tray().Count);
        // After conversion the old file is gone and only the v2 save remains.
        Assert.False(File.Exists(oldPath));
        Assert.True(File.Exists(Path.Combine(Data, "GameState_v2.data")));
    }
}
