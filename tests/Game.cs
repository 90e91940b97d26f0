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

    public static string Run(params string[] lines)
    {
        var output = new StringWriter();
        foreach (string line in lines)
        {
            Host.Execute(line, output);
        }
        return output.ToString();
    }

    // From the splash into the Play scene of that level (opened first), with a repeatable board.
    public static Board Play(int level, int seed = 1)
    {
        Start("seed " + seed, "wait 1");
        // before LevelSelect is built: its level items lock themselves by the progress they find
        GameDataManager.Instance.LevelProgress = Mathf.Max(level, GameDataManager.Instance.LevelProgress);
        Run("click UISplash/Panel/ButtonStart", "wait 0.5", "click UISelectLevel/LevelGroup/Level" + level, "wait 0.5", "click UIManager/UILevelInfo/Content/ButtonPlay", "wait 1.5");
        return Object.FindObjectOfType<Board>();
    }

    public static Item ItemAt(int row, int col)
    {
        return Host.NodeAt(Object.FindObjectOfType<Board>(), row, col).item;
    }
}
