// The engine's part of a run: builds the scene, steps frames of 1/30 s, turns commands into input
// (button clicks, touch drags, the back key, app pause) and describes what the screen shows.
// Used by Program (one command a line from stdin) and by the tests (several games per process).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Game2258;
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameHost
{
    public const float Frame = 1f / 30f;

    readonly GameObject canvas;
    int logShown, errorsShown;

    /// <summary>True once "quit" has run.</summary>
    public bool HasQuit { get; private set; }

    /// <param name="remoteConfigSource">RemoteSettingsConfig's inspector choice of remote config source.</param>
    /// <param name="screenWidth">The screen's width in pixels, set with its height before the scene is built.</param>
    /// <param name="screenHeight">The screen's height in pixels.</param>
    public GameHost(string dataDir, int? seed = null, RemoteConfigSource remoteConfigSource = RemoteConfigSource.UNITY, int screenWidth = 1080, int screenHeight = 1920)
    {
        EngineHost.Reset();
        Screen.width = screenWidth;
        Screen.height = screenHeight;
        Directory.CreateDirectory(dataDir);
        Application.persistentDataPath = Path.GetFullPath(dataDir);
        if (seed.HasValue)
        {
            UnityEngine.Random.InitState(seed.Value);
        }
        logShown = StubLog.Lines.Count;

        var scene = new SceneBuilder { RemoteConfigSource = remoteConfigSource };
        scene.Build();
        canvas = scene.Canvas;
        Step(1f);
    }

    /// <summary>Runs one command and returns what the screen shows afterwards.</summary>
    public string Run(string command)
    {
        string[] a = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
        {
            return "";
        }
        string error = null;
        try
        {
            switch (a[0])
            {
                case "click": error = Click(string.Join(" ", a.Skip(1))); break;
                case "drag": error = Drag(int.Parse(a[1]), int.Parse(a[2]), int.Parse(a[3])); break;
                case "touch": error = Touch(int.Parse(a[1]), int.Parse(a[2])); break;
                case "wait": Step(float.Parse(a[1], CultureInfo.InvariantCulture)); break;
                case "pause": EngineHost.ApplicationPause(true); Step(Frame); break;
                case "resume": EngineHost.ApplicationPause(false); Step(Frame); break;
                case "back": Input.SimulateKeyDown(KeyCode.Escape); Step(0.5f); break;
                case "quit":
                    EngineHost.Quit();
                    HasQuit = true;
                    return NewLog();
                case "show": break;
                default: error = "unknown command " + a[0] + " (click NAME, drag N ROW COL, touch ROW COL, wait S, pause, resume, back, quit, show)"; break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            error = "bad arguments: " + command;
        }
        return (error == null ? "" : "! " + error + "\n") + Show();
    }

    /// <summary>Steps frames of 1/30 s for this many seconds (at least one frame).</summary>
    public void Step(float seconds)
    {
        int frames = Math.Max(1, (int)Math.Round(seconds / Frame));
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Step(Frame);
        }
    }

    // ---- input ----

    /// <summary>
    /// The active, interactable button whose object has this name (names are unique among the
    /// screens, overlays and dialogs that can be shown together).
    /// </summary>
    public Button FindButton(string name)
    {
        return Buttons().FirstOrDefault(b => b.name == name);
    }

    string Click(string name)
    {
        Button button = FindButton(name);
        if (button == null)
        {
            return "no active button " + name;
        }
        button.onClick.Invoke();
        Step(0.5f);
        return null;
    }

    /// <summary>
    /// Tray piece N (its slot, 0 left to 2 right) dropped with its first cell on board cell (row,
    /// col): pressed on that cell, moved over a few frames, released.
    /// </summary>
    string Drag(int slot, int row, int col)
    {
        BlockController piece = Tray().FirstOrDefault(p => Slot(p) == slot);
        if (piece == null)
        {
            return "no tray piece " + slot;
        }
        Transform target = Cell(row, col);
        if (target == null)
        {
            return "no board cell " + row + "," + col;
        }
        List<BlockController> before = Tray();
        Transform first = FirstCell(piece);
        Vector3 finger = first.position;
        Press(finger, TouchPhase.Began);
        // Held, the first cell keeps a fixed offset from the finger.
        Vector3 goal = finger + target.position - first.position;
        for (int i = 1; i <= 5; i++)
        {
            Press(finger + (goal - finger) * (i / 5f), TouchPhase.Moved);
        }
        Press(goal, TouchPhase.Ended);
        Step(1.5f);
        List<BlockController> after = Tray();
        return after.Count == before.Count && after.Contains(piece) ? "piece " + slot + " does not fit at " + row + "," + col + "; back in the tray" : null;
    }

    /// <summary>A finger down and up on a board cell (a help's aim).</summary>
    string Touch(int row, int col)
    {
        Transform target = Cell(row, col);
        if (target == null)
        {
            return "no board cell " + row + "," + col;
        }
        Press(target.position, TouchPhase.Began);
        Press(target.position, TouchPhase.Ended);
        Step(1f);
        return null;
    }

    static void Press(Vector3 world, TouchPhase phase)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Input.SimulateTouch(new Vector2(screen.x, screen.y), phase);
        EngineHost.Step(Frame);
    }

    // ---- what the game holds ----

    static Transform Cell(int row, int col)
    {
        Transform[,] grid = MapManager.Instance.GridTransforms;
        return grid != null ? AbstractBlock.CellAt(grid, new Vector2(col, row)) : null;
    }

    /// <summary>The pieces waiting in the tray (MapManager's current blocks).</summary>
    public static List<BlockController> Tray()
    {
        FieldInfo field = typeof(MapManager).GetField("_currentBlocks", BindingFlags.Instance | BindingFlags.NonPublic);
        var blocks = (List<GameObject>)field.GetValue(MapManager.Instance) ?? new List<GameObject>();
        return blocks.Where(b => b != null && b.activeInHierarchy).Select(b => b.GetComponent<BlockController>()).OrderBy(Slot).ToList();
    }

    /// <summary>A piece's tray slot, from where it rests: 0 left, 1 middle, 2 right.</summary>
    public static int Slot(BlockController piece)
    {
        return Mathf.RoundToInt((piece.originPosition.x - MapManager.Instance.normalBlocksOffset.x) / 3f);
    }

    static Transform FirstCell(BlockController piece)
    {
        return piece.GetComponentsInChildren<SingleBlockController>()[0].transform;
    }

    /// <summary>
    /// The board, a line a row: '.' empty, '*' empty and marked (a tutorial target), '#' block,
    /// '$' coin, a digit for a bomb (its timer), 'H' help item, '-' no cell (left out by the tutorial).
    /// </summary>
    public static string Board()
    {
        Transform[,] grid = MapManager.Instance.GridTransforms;
        var sb = new StringBuilder();
        for (int row = 0; row < grid.GetLength(0); row++)
        {
            for (int col = 0; col < grid.GetLength(1); col++)
            {
                sb.Append(CellChar(grid[row, col]));
            }
            sb.Append('\n');
        }
        return sb.ToString();
    }

    static char CellChar(Transform cell)
    {
        if (cell == null)
        {
            return '-';
        }
        if (cell.childCount == 0)
        {
            return cell.GetComponent<BlockMarked>() ? '*' : '.';
        }
        GameObject block = cell.GetChild(0).gameObject;
        if (block.GetComponent<Bomb>())
        {
            return (char)('0' + Mathf.Clamp(block.GetComponent<Bomb>().BombTimer, 0, 9));
        }
        return block.GetComponent<Coin>() ? '$' : block.GetComponent<HelpItem>() ? 'H' : '#';
    }

    // ---- the screen ----

    /// <summary>The screen: screens and dialogs open, board and tray, texts, buttons, new log lines.</summary>
    public string Show()
    {
        var sb = new StringBuilder();
        UIManager ui = UIManager.Instance;
        var layers = canvas.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        var screens = new[] { ui.menuScreen, ui.gamePlayScreen, ui.gameOverScreen, ui.settingScreen, ui.pauseScreen, ui.tutScreen };
        sb.Append("screen: ").Append(string.Join("+", layers.Where(t => screens.Contains(t.gameObject)).Select(t => t.name)));
        var dialogs = layers.Where(t => t.GetComponent<Dialog>()).Select(t => t.name).ToList();
        if (dialogs.Count > 0)
        {
            sb.Append("  dialogs: ").Append(string.Join(", ", dialogs));
        }
        sb.Append('\n');

        if (ui.gamePlayScreen.activeSelf && !Covered(ui.gamePlayScreen.transform) && MapManager.Instance.GridTransforms != null)
        {
            sb.Append("  0123456789\n");
            string[] rows = Board().TrimEnd('\n').Split('\n');
            for (int i = 0; i < rows.Length; i++)
            {
                sb.Append(i % 10).Append(' ').Append(rows[i]).Append('\n');
            }
            sb.Append("tray:");
            foreach (BlockController piece in Tray())
            {
                Vector2[] cells = piece.SinglieBlocksPositions;
                sb.Append(' ').Append(Slot(piece)).Append('=').Append(piece.Type.ToString().Replace("Type", ""));
                sb.Append(" [").Append(string.Join(" ", cells.Select(c => (c.y - cells[0].y) + "," + (c.x - cells[0].x)))).Append(']');
                if (piece.Sprite != piece.OriginSprite)
                {
                    sb.Append(" (fits nowhere)");
                }
            }
            sb.Append('\n');
        }

        foreach (Transform layer in layers.Where(t => !Covered(t)))
        {
            var texts = layer.GetComponentsInChildren<Graphic>().Where(g => !string.IsNullOrEmpty(TextOf(g)))
                .Select(g => g.name + "=" + TextOf(g).Replace("\n", " "));
            if (texts.Any())
            {
                sb.Append(layer.name).Append(": ").Append(string.Join("  ", texts)).Append('\n');
            }
        }
        var buttons = Buttons().Select(b => b.name).Distinct();
        sb.Append("buttons: ").Append(string.Join(" ", buttons)).Append('\n');
        return sb.Append(NewLog()).ToString();
    }

    static string TextOf(Graphic graphic)
    {
        return graphic is TMP_Text tmp ? tmp.text : graphic is Text text ? text.text : null;
    }

    /// <summary>Stand-in log lines and script exceptions since the last call.</summary>
    string NewLog()
    {
        var sb = new StringBuilder();
        logShown = Math.Min(logShown, StubLog.Lines.Count);
        foreach (string line in StubLog.Lines.Skip(logShown))
        {
            sb.Append("  ").Append(line).Append('\n');
        }
        logShown = StubLog.Lines.Count;
        foreach (Exception e in EngineHost.Exceptions.Skip(errorsShown))
        {
            sb.Append("  error: ").Append(e.GetType().Name).Append(": ").Append(e.Message)
                .Append(" at ").Append(e.StackTrace?.Split('\n')[0].Trim()).Append('\n');
        }
        errorsShown = EngineHost.Exceptions.Count;
        return sb.ToString();
    }

    /// <summary>The top-level canvas child (screen, overlay or dialog) a UI object sits in.</summary>
    Transform Layer(Transform t)
    {
        while (t.parent != canvas.transform)
        {
            t = t.parent;
        }
        return t;
    }

    /// <summary>The active, interactable buttons not covered by a full screen.</summary>
    IEnumerable<Button> Buttons()
    {
        return canvas.GetComponentsInChildren<Button>().Where(b => b.interactable && b.enabled && !Covered(Layer(b.transform)));
    }

    /// <summary>The gameplay screen stays on under the menu and game-over screens, which hide it.</summary>
    static bool Covered(Transform layer)
    {
        UIManager ui = UIManager.Instance;
        return layer.gameObject == ui.gamePlayScreen && (ui.menuScreen.activeSelf || ui.gameOverScreen.activeSelf);
    }
}
