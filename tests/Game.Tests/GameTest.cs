// Shared start for the tests: each test plays a game through the host's scene in a data folder of
// its own. The engine stand-in is static, so the tests run one at a time.
#pragma warning disable SYSLIB0011 // BinaryFormatter: the game's own save format
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Stubs;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : System.IDisposable
{
    protected readonly string Data = Directory.CreateTempSubdirectory("puzzle").FullName;
    protected GameHost Host;

    /// <summary>
    /// Starts the game on this test's data folder (a second call is the next launch), with what
    /// the host's options set: seed, remote config source, screen size.
    /// </summary>
    protected GameHost Start(int seed = 1, RemoteConfigSource source = RemoteConfigSource.UNITY, int width = 1080, int height = 1920)
    {
        FreshStatics();
        Host = new GameHost(Data, seed, source, width, height);
        return Host;
    }

    /// <summary>
    /// The game's statics as a new process has them, whatever an earlier launch in this process
    /// left: every writable static field of the game's types, and of the generic bases they close
    /// (InstanceManager&lt;T&gt;), back to its default, which is where each of them starts.
    /// </summary>
    static void FreshStatics()
    {
        Assembly game = typeof(MapManager).Assembly;
        IEnumerable<Type> Bases(Type type)
        {
            for (; type != null && type.Assembly == game; type = type.BaseType) yield return type;
        }
        foreach (Type type in game.GetTypes().Where(t => !t.ContainsGenericParameters).SelectMany(Bases).Distinct())
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsInitOnly && !field.IsLiteral) field.SetValue(null, null);
            }
        }
    }

    /// <summary>A returning player: the tutorial was played before (PlayerPrefs written as the game does).</summary>
    protected GameHost StartReturning(int gold = 0, int seed = 1)
    {
        Start(seed);
        PlayerPrefs.SetInt("IS_FIRST_TIME_PLAYING", 0);
        PlayerPrefs.SetInt("GOLD_KEY", gold);
        return Start(seed);
    }

    int mark;

    /// <summary>Whether a stand-in logged a line with this text in this test (since the last Mark(), if any).</summary>
    protected bool Logged(string text) => Logs(text) > 0;

    /// <summary>How many lines with this text the stand-ins logged in this test (since the last Mark(), if any).</summary>
    protected int Logs(string text)
    {
        lock (StubLog.Lines) return StubLog.Lines.Skip(mark).Count(l => l.Contains(text));
    }

    /// <summary>From here on Logged() sees only the lines logged after this point.</summary>
    protected void Mark() => mark = StubLog.Lines.Count;

    /// <summary>Writes remote_config.json in the data folder for the next start ('...' may stand for "...").</summary>
    protected void RemoteConfig(string json) => File.WriteAllText(Path.Combine(Data, "remote_config.json"), json.Replace('\'', '"'));

    public void Dispose()
    {
        Assert.Empty(EngineHost.Exceptions);
        EngineHost.Reset();
        StubLog.Lines.Clear();
        Directory.Delete(Data, true);
    }
}

/// <summary>Shared steps for the board tests (and others): placing pieces, and writing the game's own board save.</summary>
static class Board
{
    /// <summary>Drags tray piece `slot` to the first place (top left first) where all its cells are empty; the screen after, or null.</summary>
    public static string PlaceAnywhere(GameHost host, int slot)
    {
        BlockController piece = GameHost.Tray().First(p => GameHost.Slot(p) == slot);
        (int, int)? at = Spot(piece, cells => true);
        return at == null ? null : host.Run($"drag {slot} {at.Value.Item1} {at.Value.Item2}");
    }

    /// <summary>
    /// Drags a tray piece (left slot first) to the first free place: with row set, one that
    /// covers a cell of that row; otherwise one that completes no line. False when there is none.
    /// </summary>
    public static bool Place(GameHost host, int row = -1)
    {
        string[] board = Rows();
        foreach (BlockController piece in GameHost.Tray())
        {
            (int, int)? at = Spot(piece, cells =>
            {
                bool Filled(int i, int j) => board[i][j] != '.' || cells.Contains((i, j));
                return row >= 0 ? cells.Any(x => x.Item1 == row)
                    : cells.All(x => Enumerable.Range(0, 10).Any(j => !Filled(x.Item1, j)) && Enumerable.Range(0, 10).Any(i => !Filled(i, x.Item2)));
            });
            if (at != null)
            {
                host.Run($"drag {GameHost.Slot(piece)} {at.Value.Item1} {at.Value.Item2}");
                return true;
            }
        }
        return false;
    }

    /// <summary>The first anchor (row, col) where the piece's cells are all on empty cells and pass the check.</summary>
    static (int, int)? Spot(BlockController piece, Func<List<(int, int)>, bool> ok)
    {
        string[] board = Rows();
        Vector2[] p = piece.SinglieBlocksPositions;
        for (int r = 0; r < 10; r++)
        {
            for (int c = 0; c < 10; c++)
            {
                var cells = p.Select(q => (r + (int)(q.y - p[0].y), c + (int)(q.x - p[0].x))).ToList();
                if (cells.All(x => x.Item1 >= 0 && x.Item2 >= 0 && x.Item1 < 10 && x.Item2 < 10 && board[x.Item1][x.Item2] == '.') && ok(cells))
                {
                    return (r, c);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Writes the board save a round starts from (GameState_v2.data, or the Survival one), as
    /// MapManager writes it: rows top to bottom, '#' a block, '$' a coin worth 5, 'H' a help
    /// piece (the 5x5 bomb), a digit a bomb with that timer; then the tray pieces, left to right.
    /// Reads the cells' positions from the running game; the next Play click or start reads it.
    /// </summary>
    public static void Save(string data, bool classic, string[] rows, params BlockType[] tray)
    {
        var states = new List<GameState.BlockState>();
        for (int r = 0; r < rows.Length; r++)
        {
            for (int c = 0; c < 10; c++)
            {
                Vector2 at = MapManager.Instance.GridTransforms[r, c].position;
                char ch = rows[r][c];
                if (ch == '#') states.Add(new GameState.BlockState(BlockType.Single, at, 1 + (r + c) % 8));
                else if (ch == '$') states.Add(new GameState.BlockState(BlockType.COIN, at, 2, 5));
                else if (ch == 'H') states.Add(new GameState.BlockState(BlockType.HELP1, at, 0));
                else if (char.IsDigit(ch)) states.Add(new GameState.BlockState(BlockType.BOMB, at, 0, ch - '0'));
            }
        }
        for (int i = 0; i < tray.Length; i++)
        {
            states.Add(new GameState.BlockState(tray[i], MapManager.Instance.GetNewBlockPosition(MapManager.Instance.normalBlocksOffset, 1, i), 1 + i));
        }
        using FileStream file = File.Create(Path.Combine(data, classic ? "GameState_v2.data" : "GameStateSurvival_v2.data"));
        new BinaryFormatter().Serialize(file, new GameState { gameIsFinish = false, blockStates = states.ToArray() });
    }

    public static int Gold => PlayerPrefs.GetInt("GOLD_KEY");

    /// <summary>The board as the screen shows it, a string a row.</summary>
    public static string[] Rows() => GameHost.Board().TrimEnd('\n').Split('\n');

    /// <summary>Rows for Save: '#' where filled(row, col), '.' elsewhere.</summary>
    public static string[] Pattern(Func<int, int, bool> filled) => Enumerable.Range(0, 10)
        .Select(r => new string(Enumerable.Range(0, 10).Select(c => filled(r, c) ? '#' : '.').ToArray())).ToArray();

    public static string[] Empty => Pattern((r, c) => false);
}
