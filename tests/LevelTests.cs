/*
 * Loads every shipped level text through a LevelLoader and checks each one's shape, and that
 * together they cover every target type, a list of item kinds and the special modes. Levels 14 and
 * 9 are then checked field by field against their texts, and ConfigReader's key lookup and matrix
 * parsing are checked on a small inline text.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The shipped level texts, read through ConfigReader and LevelLoader.
public class LevelTests
{
    /// <summary>
    /// Pointing Resources at the checkout lets LoadLevel find the shipped texts; the new loader
    /// must register itself as Instance.
    /// </summary>
    static LevelLoader NewLoader()
    {
        EngineLoop.Reset();
        Resources.rootPath = Game.ResourcesRoot;
        var loader = new GameObject("LevelLoader").AddComponent<LevelLoader>();
        Assert.Same(loader, LevelLoader.Instance);
        return loader;
    }

    [Fact]
    public void EveryShippedLevelLoadsAndTogetherTheyShowEveryKind()
    {
        var loader = NewLoader();
        // Counts level_*.txt files but not their _hide.txt companions, and the loop takes levels
        // as numbered 1 to that count; the range stops an empty or wrong folder from passing.
        int count = Directory.GetFiles(Path.Combine(Game.ResourcesRoot, "Levels"), "level_*.txt").Count(f => !f.EndsWith("_hide.txt"));
        Assert.InRange(count, 16, 30);
        var targets = new HashSet<TargetType>();
        var items = new HashSet<ItemType>();
        var helpMagic = new Dictionary<int, string>();
        bool timeMode = false, swapHelp = false, magicSelect = false, hidden = false;
        for (int level = 1; level <= count; level++)
        {
            loader.LoadLevel(level);
            // Every layer, the hidden-item one included, holds one entry per cell; for level 14's
            // 8 by 7 that is 56.
            int cells = loader.row * loader.column;
            Assert.True(cells > 0 && loader.row <= 10 && loader.column <= 10, "level " + level);
            Assert.Equal(cells, loader.tileLayerData.Count);
            Assert.Equal(cells, loader.itemLayerData.Count);
            Assert.Equal(cells, loader.hideConfigItemLayerData.Count);
            Assert.NotEmpty(loader.gameTargetData);
            targets.UnionWith(loader.gameTargetData.Select(t => t.type));
            items.UnionWith(loader.itemLayerData);
            timeMode |= loader.timeMode;
            // Swap help counts only with help on, at least two help points and some positive
            // help-screen value.
            swapHelp |= loader.hasHelp && loader.helpPointsList.Count >= 2 && loader.helpScreen.Any(v => v > 0);
            magicSelect |= loader.magicSelectList.Count == 3;
            hidden |= loader.hideConfigItemLayerData.Any(t => t != ItemType.None);
            if (!string.IsNullOrEmpty(loader.helpMagic))
            {
                helpMagic[level] = loader.helpMagic;
            }
        }
        // Sorting the collected targets puts them in value order, the order Enum.GetValues gives,
        // so every TargetType but None must occur in some level.
        Assert.Equal(System.Enum.GetValues(typeof(TargetType)).Cast<TargetType>().Where(t => t != TargetType.None), targets.OrderBy(t => t));
        // Only levels 7, 8 and 16 may set helpMagic, each with exactly this word.
        Assert.Equal(new Dictionary<int, string> { { 7, "hammer" }, { 8, "bomb" }, { 16, "same" } }, helpMagic);
        Assert.True(timeMode && swapHelp && magicSelect && hidden);
        foreach (var type in new[] { ItemType.CookieRainbow, ItemType.Stone5Layer, ItemType.StoneOil, ItemType.Chocolate, ItemType.Coconut2Layer,
            ItemType.Monster, ItemType.Cat1, ItemType.Cat2, ItemType.Cake, ItemType.Factory, ItemType.FireflyBox, ItemType.HardStone,
            ItemType.Timebomb, ItemType.Cookie5RowBreaker, ItemType.Cookie6ColumnBreaker, ItemType.Cookie5BombBreaker, ItemType.Butterfly5, ItemType.Egg5 })
        {
            Assert.Contains(type, items);
        }
    }

    [Fact]
    public void LevelDataFollowsItsText()
    {
        // level_14.txt: 8 rows x 7 columns; map row 3 is "1 1 0 0 0 1 1"; symbol row 0 is "* * * 2 * * *" with tool 2 at (0,3);
        // K at (6,0); target_movestone = 4; from = 3,2,5,2 ... (rows counted from the bottom: entrance row 5 -> node row 2)
        var loader = NewLoader();
        loader.LoadLevel(14);
        Assert.Equal((8, 7, 25, 4), (loader.row, loader.column, loader.moves, loader.ColorCount));
        Assert.Equal(TileType.DarkTile, loader.tileLayerData[0]);
        Assert.Equal(TileType.LightTile, loader.tileLayerData[1]);
        // Cells are indexed row * 7 + column: index 24 is row 3, column 3, a 0 in that map row, so
        // no tile.
        Assert.Equal(TileType.None, loader.tileLayerData[3 * 7 + 3]);
        // K at row 6, column 0 is index 42.
        Assert.Equal(ItemType.Coconut2Layer, loader.itemLayerData[6 * 7 + 0]);
        // Symbol 2 at row 0, column 3 is index 3.
        Assert.Equal(ItemType.Cookie3ColumnBreaker, loader.itemLayerData[0 * 7 + 3]);
        var target = Assert.Single(loader.gameTargetData);
        Assert.Equal((TargetType.Coconut, 4), (target.type, target.amount));
        Assert.Equal(3, loader.fromToDict.Count);
        Assert.Equal(new Vector2(4, 2), loader.fromToDict[new Vector2(2, 2)]);

        // level_9.txt lists one pre-game item: magic_select = beforesame
        loader.LoadLevel(9);
        Assert.Equal(new[] { 2 }, loader.magicSelectList);
    }

    [Fact]
    public void ConfigReaderMatchesWholeKeysAndTrimsLines()
    {
        string text = "help = {\n  help_screen = {\n    0 1 \n  }\n}\nscreen = {\n  factory_symbol = z\n  symbol = {\n    1  2\r\n\n   3 4   \n  }\n}\n"
            + "target = {\n  target_oil_auto = 1\n}\n";
        string screen = ConfigReader.ReadKey(text, "screen");
        // Lines inside the block lose leading and trailing spaces and the blank line drops out,
        // while the double space inside a line stays. Only the whole key symbol matches, not the
        // tail of factory_symbol.
        Assert.Equal("1  2\r\n3 4", ConfigReader.ReadKey(screen, "symbol"));
        Assert.Equal("z", ConfigReader.ReadKey(screen, "factory_symbol"));
        Assert.Equal("0 1", ConfigReader.ReadKey(ConfigReader.ReadKey(text, "help"), "help_screen"));
        // target_oil is only a prefix of target_oil_auto, so it finds nothing.
        Assert.Equal("", ConfigReader.ReadKey(ConfigReader.ReadKey(text, "target"), "target_oil"));
        Assert.Equal("", ConfigReader.ReadKey(text, "missing"));
        Assert.Equal("", ConfigReader.ReadKey(null, "screen"));
        Assert.False(ConfigReader.ReadKeyBool(null, "clean_jelly"));
        // matrices: reading order kept whatever the given shape; the symbol matrix has exactly rows x cols tokens
        Assert.Equal(new List<int> { 1, 2, 3, 4, 5 }, ConfigReader.ParseIntMatrix("1 2 3\r\n4 5", 9, 9));
        // Four tokens for a 2 by 3 matrix are padded with * to six.
        Assert.Equal(new List<string> { "1", "2", "3", "4", "*", "*" }, ConfigReader.ParseMatrixString("1  2\r\n3 4", 2, 3));
        // Six tokens read with 3 give two entries.
        Assert.Equal(2, ConfigReader.ParseMatrixStringV3("1 2 3\r\n4 5 6", 3).Count);
    }
}
