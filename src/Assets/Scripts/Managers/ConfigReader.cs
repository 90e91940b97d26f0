/*
 * Reads level text assets and pulls values out of them. ReadConfig and ReadHideConfig load a
 * level's whole text from Resources. ReadKey picks one top-level key from that text, and the Parse
 * methods split text into whitespace-separated tokens. ReadKey and SkipBlock follow the same line
 * rules: each line is trimmed, blank lines and lines starting with # are ignored, and a line
 * ending in { opens a block that is closed by a line that is exactly }. A missing asset or key
 * yields an empty string, and the parsers turn that into empty lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡配置读取
/// 格式：嵌套的 key = value / key = { ... }，矩阵每行一行、以空白分隔；# 开头的行为注释
/// 关卡文件放在 Resources/Levels/level_N.txt，隐藏层放在 Resources/Levels/level_N_hide.txt
/// </summary>
public static class ConfigReader
{
    private const string LevelPath = "Levels/level_";
    private const string NewLine = "\r\n";
    /// <summary>
    /// \r is included so that CRLF text splits the same way as LF text.
    /// </summary>
    private static readonly char[] Blanks = new char[] { ' ', '\t', '\r', '\n' };

    /// <summary>
    /// 关卡的全部配置文本，没有该关卡时为 ""
    /// </summary>
    public static string ReadConfig(int level)
    {
        return ReadText(LevelPath + level);
    }

    /// <summary>
    /// 关卡的隐藏层配置，没有时为 ""
    /// </summary>
    public static string ReadHideConfig(int level)
    {
        return ReadText(LevelPath + level + "_hide");
    }

    /// <summary>
    /// Resources.Load returns null when nothing exists at the path, so a missing level reads as an
    /// empty string instead of throwing.
    /// </summary>
    private static string ReadText(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        return asset == null ? string.Empty : asset.text;
    }

    /// <summary>
    /// text 最外层中 key 的值（只匹配完整的 key）：单行值去掉首尾空白；
    /// { } 块则每行去掉首尾空白、去掉空行和注释，以 "\r\n" 相连。找不到时为 ""
    /// </summary>
    public static string ReadKey(string text, string key)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }
        string[] lines = text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            int eq = line.IndexOf('=');
            // eq <= 0 skips lines with no = and lines that start with it, which includes the }
            // lines that close blocks.
            if (line.Length == 0 || line[0] == '#' || eq <= 0)
            {
                continue;
            }
            string name = line.Substring(0, eq).Trim();
            string value = line.Substring(eq + 1).Trim();
            bool isBlock = value == "{";
            if (name != key)
            {
                // Skipping every non-matching block stops keys inside it from matching, which
                // keeps the search to the outermost level.
                if (isBlock)
                {
                    i = SkipBlock(lines, i);
                }
                continue;
            }
            if (!isBlock)
            {
                // Example: "size = { 9 9 }" gives "9 9", and "size = 9" gives "9".
                if (value.StartsWith("{") && value.EndsWith("}"))
                {
                    value = value.Substring(1, value.Length - 2).Trim();
                }
                return value;
            }
            // Example: a block whose lines are " 1 2", "# note", " 3 4" returns "1 2\r\n3 4". The
            // k < lines.Length check covers an unclosed block, where SkipBlock returns
            // lines.Length.
            int end = SkipBlock(lines, i);
            List<string> inner = new List<string>();
            for (int k = i + 1; k < end && k < lines.Length; k++)
            {
                string innerLine = lines[k].Trim();
                if (innerLine.Length == 0 || innerLine[0] == '#')
                {
                    continue;
                }
                inner.Add(innerLine);
            }
            return string.Join(NewLine, inner);
        }
        return string.Empty;
    }

    /// <summary>
    /// start 行以 { 结尾，返回与之配对的 } 所在行
    /// </summary>
    private static int SkipBlock(string[] lines, int start)
    {
        // The start line ends with { and raises depth to 1, and nested openers raise it further.
        // The first line that brings depth back to 0 is the match.
        int depth = 0;
        for (int i = start; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (line.Length == 0 || line[0] == '#')
            {
                continue;
            }
            if (line.EndsWith("{"))
            {
                ++depth;
            }
            else if (line == "}")
            {
                --depth;
            }
            if (depth == 0)
            {
                return i;
            }
        }
        return lines.Length;
    }

    /// <summary>
    /// An integer value is true when it is non-zero, e.g. "1" or "-1". Otherwise only "true" in any
    /// letter case counts, so other text or a missing key gives false.
    /// </summary>
    public static bool ReadKeyBool(string text, string key)
    {
        string value = ReadKey(text, key);
        int number;
        if (int.TryParse(value, out number))
        {
            return number != 0;
        }
        return value.Equals("true", StringComparison.OrdinalIgnoreCase);
    }

    private static string[] Tokens(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return new string[0];
        }
        return text.Split(Blanks, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// 整数矩阵，按行读成一列；非整数记为 0
    /// </summary>
    public static List<int> ParseMatrix(string text)
    {
        List<int> result = new List<int>();
        foreach (var token in Tokens(text))
        {
            int value;
            // Example: "1 x 3" gives 1, 0, 3.
            result.Add(int.TryParse(token, out value) ? value : 0);
        }
        return result;
    }

    /// <summary>
    /// 整数矩阵，保持文本本身的顺序，不按 rows x cols 重排
    /// </summary>
    public static List<int> ParseIntMatrix(string text, int rows, int cols)
    {
        return ParseMatrix(text);
    }

    public static List<string> ParseMatrixString(string text)
    {
        return new List<string>(Tokens(text));
    }

    /// <summary>
    /// 恰好 rows x cols 个符号：多余的舍去，不足的补 "*"（随机）
    /// </summary>
    public static List<string> ParseMatrixString(string text, int rows, int cols)
    {
        List<string> result = ParseMatrixString(text);
        // Example: with rows 2 and cols 2, tokens a b c d e keep a b c d, and a b c gets one "*"
        // appended.
        int count = rows * cols;
        if (result.Count > count)
        {
            result.RemoveRange(count, result.Count - count);
        }
        while (result.Count < count)
        {
            result.Add("*");
        }
        return result;
    }

    public static List<string> ParseMatrixStringV2(string text)
    {
        return ParseMatrixString(text);
    }

    /// <summary>
    /// 按每行 column 个切分
    /// </summary>
    public static List<List<string>> ParseMatrixStringV3(string text, int column)
    {
        List<List<string>> result = new List<List<string>>();
        string[] tokens = Tokens(text);
        if (column <= 0)
        {
            return result;
        }
        // Example: five tokens with column 2 give [a b] [c d] [e]; the last row may be short.
        for (int i = 0; i < tokens.Length; i += column)
        {
            List<string> line = new List<string>();
            for (int j = i; j < i + column && j < tokens.Length; j++)
            {
                line.Add(tokens[j]);
            }
            result.Add(line);
        }
        return result;
    }
}
