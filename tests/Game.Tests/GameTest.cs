// Shared start for the tests: each test plays a game through the host's scene in a data folder of
// its own. The engine stand-in is static, so the tests run one at a time.
using System.IO;
using Stubs;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : System.IDisposable
{
    protected readonly string Data = Directory.CreateTempSubdirectory("puzzle").FullName;
    protected GameHost Host;

    /// <summary>Starts the game on this test's data folder (a second call is the next launch).</summary>
    protected GameHost Start(int seed = 1)
    {
        Host = new GameHost(Data, seed);
        return Host;
    }

    /// <summary>A returning player: the tutorial was played before (PlayerPrefs written as the game does).</summary>
    protected GameHost StartReturning(int gold = 0, int seed = 1)
    {
        Start(seed);
        PlayerPrefs.SetInt("IS_FIRST_TIME_PLAYING", 0);
        PlayerPrefs.SetInt("GOLD_KEY", gold);
        return Start(seed);
    }

    protected static bool Logged(string text) => StubLog.Lines.Exists(l => l.Contains(text));

    public void Dispose()
    {
        Assert.Empty(EngineHost.Exceptions);
        EngineHost.Reset();
        StubLog.Lines.Clear();
        Screen.width = 1080;
        Screen.height = 1920;
        Directory.Delete(Data, true);
    }
}
