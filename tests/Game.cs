using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

// Drives the game the way a player does: through the start's commands (host/), with its own save folder.
public static class Game
{
    // Starts afresh with a new save file and runs the command lines; returns what they printed.
    public static string Start(params string[] lines)
    {
        Directory.SetCurrentDirectory(Checkout());
        Host.Start(Path.Combine(Path.GetTempPath(), "match3-tests", Path.GetRandomFileName()));
        return Run(lines);
    }

    // The checkout holding this file (the start finds the game's Resources from the current folder).
    static string Checkout([CallerFilePath] string here = "")
    {
        return Path.GetDirectoryName(Path.GetDirectoryName(here));
    }

    // The game's Resources in the checkout (with BUILD_ROOT the test assembly lies outside it).
    public static string ResourcesRoot => Path.Combine(Checkout(), "src", "Assets", "Resources");

    public static string Run(params string[] lines)
    {
        var output = new StringWriter();
        foreach (string line in lines)
        {
            Host.Execute(line, output);
        }
        return output.ToString();
    }

    // From the splash (seed 1) to level select, with the levels up to that one open; `save` first changes the
    // new save. Both happen before LevelSelect is built: its level items lock themselves by the progress they find.
    public static void LevelSelect(int level, Action<GameDataManager> save = null)
    {
        Start("seed 1", "wait 1");
        GameDataManager data = GameDataManager.Instance;
        data.LevelProgress = Mathf.Max(level, data.LevelProgress);
        save?.Invoke(data);
        Run("click UISplash/Panel/ButtonStart", "wait 0.5");
    }

    // On to that level's info panel.
    public static void LevelInfo(int level, Action<GameDataManager> save = null)
    {
        LevelSelect(level, save);
        Run("click UISelectLevel/LevelGroup/Level" + level, "wait 0.5");
    }

    // On into the Play scene of that level, with a repeatable board.
    public static Board Play(int level, Action<GameDataManager> save = null)
    {
        LevelInfo(level, save);
        Run("click UIManager/UILevelInfo/Content/ButtonPlay", "wait 1.5");
        return UnityEngine.Object.FindObjectOfType<Board>();
    }

    public static Node NodeAt(int row, int col)
    {
        return Host.NodeAt(UnityEngine.Object.FindObjectOfType<Board>(), row, col);
    }

    public static Item ItemAt(int row, int col)
    {
        return NodeAt(row, col).item;
    }
}
