/*
 * Builds the text form of the current screen. It gives the active scene name, then walks every
 * root's hierarchy for visible texts, buttons and fill bars. When a Board exists it adds the board
 * grid with moves or time, hint cells and level targets, and it ends with coins, boosters and
 * music state taken from the data and audio singletons. The legend is printed only with the first
 * board rendered after Reset, which a static flag tracks. Each cell comes from Cell, which starts
 * with ItemCode's item code and appends one mark per feature found on the node.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// What the screen shows, as text (the host's "show" command).
public static class ScreenText
{
    public const string Legend =
        "legend: cN cookie of colour N (cNR row, cNC column, cNB bomb breaker), c? random, RB rainbow, bN fish, eN egg, "
        + "SN stone of N layers, SO stone oil, HN hard stone, CH chocolate, KN coconut, AN cat, MO monster, CKN cake part, "
        + "FN firefly box, TN timebomb, -- empty, ## no cell; "
        + "marks: j/J jelly 1/2, L/LL lock 1/2, o/O oil 1/2, f footcloth, m moving oil, = road, _ bar below, | bar to the right, "
        + "P/p portal entrance/exit";

    /// <summary>
    /// Static and shared across calls: AppendBoard sets it once the legend has been written, and
    /// only Reset clears it.
    /// </summary>
    static bool legendShown;

    // The legend is printed with the first board after Host.Start.
    public static void Reset()
    {
        legendShown = false;
    }

    public static string Render()
    {
        var sb = new StringBuilder();
        sb.AppendLine("scene: " + SceneManager.GetActiveScene().name);

        sb.AppendLine("ui:");
        // Roots are walked in EngineLoop's order, and each path starts with the root's own name.
        foreach (GameObject root in EngineLoop.Roots)
        {
            AppendUI(sb, root, root.name);
        }

        // The board, hint and target lines appear only when a Board object is found; other scenes
        // print just the ui list and the status lines.
        Board board = Object.FindObjectOfType<Board>();
        if (board != null)
        {
            AppendBoard(sb, board);
        }

        GameDataManager data = GameDataManager.Instance;
        // The coin and booster line needs both the data manager and its loaded game data.
        if (data != null && data.gameData != null)
        {
            sb.AppendLine("coins " + data.CoinCount
                + " | boosters hammer " + data.SingleBoosterCount + ", bomb " + data.BombBoosterCount + ", same " + data.SameBoosterCount
                + " | pre-game col/row " + data.GameBeforeItemColRowBreaker + ", bomb " + data.GameBeforeItemBombBreaker
                + ", rainbow " + data.GameBeforeItemRainbow);
        }

        // the music source's clip (and a clip it played once, as the win and fail panels do), and the sound switch
        AudioManager audio = AudioManager.Instance;
        // The music line needs both the audio manager and its music source; the clip name falls
        // back to "none".
        if (audio != null && audio.audioSourceBGM != null)
        {
            AudioSource bgm = audio.audioSourceBGM;
            sb.AppendLine("music " + (bgm.clip != null ? bgm.clip.name : "none") + (bgm.isPlaying ? " playing" : " paused")
                + (bgm.lastOneShot != null ? ", once " + bgm.lastOneShot.name : "") + " | sound " + (audio.soundOff ? "off" : "on"));
        }
        return sb.ToString();
    }

    // Active objects with a Text ("path \"text\""), a Button ("path [on]" / "[off]" for interactable) or a filled Image ("path fill N%").
    static void AppendUI(StringBuilder sb, GameObject go, string path)
    {
        // An object that is inactive in the hierarchy also hides its whole subtree, so the
        // recursion stops here.
        if (!go.activeInHierarchy)
        {
            return;
        }
        Button button = go.GetComponent<Button>();
        Text text = go.GetComponent<Text>();
        Image bar = go.GetComponent<Image>();
        // A filled Image gets its own line, written before any text or button line, so one object
        // can print two lines. A fillAmount of 0.456 prints as 46%.
        if (bar != null && bar.type == Image.Type.Filled)
        {
            sb.Append("  ").Append(path).Append(" fill ").Append((int)System.Math.Round(bar.fillAmount * 100)).AppendLine("%");
        }
        if (button != null || text != null)
        {
            sb.Append("  ").Append(path);
            if (button != null)
            {
                sb.Append(button.interactable ? " [on]" : " [off]");
            }
            if (text != null)
            {
                // Carriage returns are dropped and newlines become a literal \n, so each element
                // stays on one line; a null text prints as empty quotes.
                sb.Append(" \"").Append((text.text ?? "").Replace("\r", "").Replace("\n", "\\n")).Append('"');
            }
            sb.AppendLine();
        }
        Transform t = go.transform;
        for (int n = 0; n < t.childCount; n++)
        {
            Transform child = t.GetChild(n);
            // Child paths join names with "/", so a text under root "UI" and child "Panel" prints
            // as UI/Panel/....
            AppendUI(sb, child.gameObject, path + "/" + child.name);
        }
    }

    static void AppendBoard(StringBuilder sb, Board board)
    {
        // All cells are rendered first so the column width is the longest code, at least 2; every
        // cell is then padded to it. For example, codes "c1" and "c3RjL" give width 5.
        int rows = board.Row, cols = board.Column;
        var cells = new string[rows, cols];
        int width = 2;
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                cells[i, j] = Cell(board, Host.NodeAt(board, i, j));
                width = System.Math.Max(width, cells[i, j].Length);
            }
        }

        sb.AppendLine("board " + rows + "x" + cols + " (row, column; row 0 at the top):");
        if (!legendShown)
        {
            sb.AppendLine(Legend);
            legendShown = true;
        }
        // The header starts with four spaces to line up with the row prefix (row number
        // right-aligned to 3, plus a space). Each column index then follows after a space, padded
        // to the cell width, and TrimEnd cuts the trailing padding.
        var line = new StringBuilder("    ");
        for (int j = 0; j < cols; j++)
        {
            line.Append(' ').Append(j.ToString().PadRight(width));
        }
        sb.AppendLine(line.ToString().TrimEnd());
        for (int i = 0; i < rows; i++)
        {
            line.Clear().Append(i.ToString().PadLeft(3)).Append(' ');
            for (int j = 0; j < cols; j++)
            {
                line.Append(' ').Append(cells[i, j].PadRight(width));
            }
            sb.AppendLine(line.ToString().TrimEnd());
        }

        // Time mode prints the seconds left; otherwise the remaining moves.
        sb.AppendLine(board.timeMode ? "time left: " + board.TimeLeft + " s" : "moves left: " + board.MoveLeft);

        // the idle hint: the items shaking with the "HintShake" animation
        var hint = new List<string>();
        // A node is listed as "row col" when its item's animator is playing and its last state is
        // HintShake; nodes without an item are skipped.
        foreach (Node node in board.nodes)
        {
            Animator anim = node != null && node.item != null ? node.item.GetComponent<Animator>() : null;
            if (anim != null && anim.isPlaying && anim.lastState == "HintShake")
            {
                hint.Add(node.i + " " + node.j);
            }
        }
        if (hint.Count > 0)
        {
            sb.AppendLine("hint: " + string.Join(", ", hint));
        }

        LevelLoader loader = LevelLoader.Instance;
        if (loader != null && loader.gameTargetData != null)
        {
            var targets = new List<string>();
            foreach (GameTarget target in loader.gameTargetData)
            {
                // Colour is added only when positive: a target of colour 2 and amount 5 prints as
                // its type followed by " c2: 5".
                targets.Add(target.type + (target.color > 0 ? " c" + target.color : "") + ": " + target.amount);
            }
            sb.AppendLine("level " + loader.level + " targets: " + string.Join(", ", targets));
        }
    }

    static string Cell(Board board, Node node)
    {
        // A missing node, or one that cannot store an item, prints ## with no marks.
        if (node == null || !node.CanStoreItem())
        {
            return "##";
        }
        // Marks follow the item code in a fixed order. A colour-1 cookie on a cell with jelly 2
        // and lock 1 prints c1JL.
        var sb = new StringBuilder(ItemCode(node.item));
        if (node.item != null && node.item.movableOil != null)
        {
            sb.Append('m');
        }
        if (node.jelly != null && node.jelly.type != JellyType.None)
        {
            sb.Append(node.jelly.type == JellyType.Jelly2 ? "J" : "j");
        }
        if (node.lockScript != null && node.lockScript.type != LockType.None)
        {
            sb.Append(node.lockScript.type == LockType.Lock2 ? "LL" : "L");
        }
        if (node.oil != null && node.oil.type != OilType.None)
        {
            sb.Append(node.oil.type == OilType.Oil2 ? "O" : "o");
        }
        if (node.footcloth != null)
        {
            sb.Append('f');
        }
        // A cell gets '=' if any road list contains this node.
        if (board.roads != null && board.roads.Exists(road => road != null && road.Contains(node)))
        {
            sb.Append('=');
        }
        if (node.bottomBar)
        {
            sb.Append('_');
        }
        if (node.rightBar)
        {
            sb.Append('|');
        }
        // A node can be both a portal entrance and an exit; it then prints P followed by p.
        if (board.fromToNodeDict != null && board.fromToNodeDict.ContainsKey(node))
        {
            sb.Append('P');
        }
        if (board.fromToNodeDict != null && board.fromToNodeDict.ContainsValue(node))
        {
            sb.Append('p');
        }
        return sb.ToString();
    }

    static string ItemCode(Item item)
    {
        if (item == null || item.type == ItemType.None)
        {
            return "--";
        }
        ItemType t = item.type;
        // The first digit in the enum name is the colour or layer digit used by the prefix rules
        // below; a name without digits gives an empty digit.
        string name = t.ToString();
        string digit = "";
        foreach (char c in name)
        {
            if (char.IsDigit(c))
            {
                digit = c.ToString();
                break;
            }
        }
        // Specific types are checked before the prefix rules. So StoneOil prints SO rather than S,
        // and a single-layer chocolate prints CH without a number.
        switch (t)
        {
            case ItemType.CookieRandom: return "c?";
            case ItemType.CookieRainbow: return "RB";
            case ItemType.EggRandom: return "e?";
            case ItemType.StoneOil: return "SO";
            case ItemType.HardStone: return "H" + item.layerNumber;
            case ItemType.Monster: return "MO";
            case ItemType.Cake: return "CK" + item.layerNumber;
            case ItemType.Factory: return "FA";
            case ItemType.FireflyBox: return "F" + item.layerNumber;
            case ItemType.Timebomb: return "T" + item.timebombNumber;
            case ItemType.Chocolate: return item.layerNumber > 1 ? "CH" + item.layerNumber : "CH";
        }
        // Breaker suffixes are tested before the plain form: Cookie3ColumnBreaker gives digit 3
        // and prints c3C, and Cookie3 prints c3.
        if (name.StartsWith("Cookie"))
        {
            if (name.EndsWith("RowBreaker")) return "c" + digit + "R";
            if (name.EndsWith("ColumnBreaker")) return "c" + digit + "C";
            if (name.EndsWith("BombBreaker")) return "c" + digit + "B";
            return "c" + digit;
        }
        if (name.StartsWith("Butterfly")) return "b" + digit;
        if (name.StartsWith("Egg")) return "e" + digit;
        if (name.StartsWith("Stone")) return "S" + digit;
        if (name.StartsWith("Chocolate")) return "CH" + digit;
        if (name.StartsWith("Coconut")) return "K" + digit;
        if (name.StartsWith("Cat")) return "A" + digit;
        // Any type that no rule covers prints its full enum name.
        return name;
    }
}
