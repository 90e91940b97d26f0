/*
 * Parses one level's text configuration, read through ConfigReader, into flat per-cell lists that
 * the rest of the game reads from a single persistent instance. Every per-cell list is indexed by
 * line * column + col, and the line is flipped from the config's row number as row - 1 - r.
 * LoadLevel(int) clears all state and then runs LoadLevelConfig. That method fills tiles first,
 * then items, and then a series of layer loaders that overwrite itemLayerData and
 * itemDetailedInfomation by index, so the call order decides which layer wins a cell. Targets,
 * spawn ratios, pre-game magic choices and a hidden item layer are built last. A separate JSON
 * path reads a Resources asset whose tilesets and layers map to tile and item types.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json;

public class LevelLoader : MonoBehaviour
{
    /// <summary>
    /// Assigned by the first instance whose Awake runs; a later instance leaves it unchanged.
    /// </summary>
    public static LevelLoader Instance;
    /// <summary>
    /// Level number passed to ConfigReader.ReadConfig and ReadHideConfig; LoadLevel(int) overwrites
    /// it before any parsing.
    /// </summary>
    public int level = 1;
    /// <summary>
    /// True only when the config has a time_total key whose value is greater than zero.
    /// </summary>
    public bool timeMode;
    /// <summary>
    /// Parsed from time_total, or 0 when that key is absent.
    /// </summary>
    public int timeTotal;
    /// <summary>
    /// Replaced by moves_total on every load, so the initial 99 only matters before the first load.
    /// </summary>
    [HideInInspector]
    public int moves = 99;
    /// <summary>
    /// Number of grid lines from row_count; every flipped line index is computed as row - 1 -
    /// configRow.
    /// </summary>
    [HideInInspector]
    public int row;
    /// <summary>
    /// Number of cells per line from column_count; a cell index is line * column + col.
    /// </summary>
    [HideInInspector]
    public int column;
    /// <summary>
    /// Parsed from color_count on each config load.
    /// </summary>
    [HideInInspector]
    public int ColorCount = 5;
    /// <summary>
    /// Maps a tileset key to the image file name without folder or extension; filled only by the
    /// JSON loader and read by DataToTileType and DataToItemType.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, string> names = new Dictionary<string, string>();
    /// <summary>
    /// One TileType per cell; LoadTiles pads it to row * column entries.
    /// </summary>
    [HideInInspector]
    public List<TileType> tileLayerData = new List<TileType>();
    /// <summary>
    /// Cell indices where items spawn, taken from the "new" section or chosen by ConfigureTiles
    /// when that section yields none.
    /// </summary>
    [HideInInspector]
    public List<int> spawnerTileData = new List<int>();
    /// <summary>
    /// One ItemType per symbol; LoadItems appends the entries and later loaders overwrite them in
    /// place.
    /// </summary>
    [HideInInspector]
    public List<ItemType> itemLayerData = new List<ItemType>();
    /// <summary>
    /// Item layer from the hidden config; it holds row * column None entries when no hidden symbols
    /// exist.
    /// </summary>
    [HideInInspector]
    public List<ItemType> hideConfigItemLayerData = new List<ItemType>();
    /// <summary>
    /// Parallel to itemLayerData: LoadItems appends exactly one ItemData per symbol, so the same
    /// index addresses both lists.
    /// </summary>
    public List<ItemData> itemDetailedInfomation = new List<ItemData>();
    /// <summary>
    /// Stays empty when the jelly matrix has no non-zero value.
    /// </summary>
    [HideInInspector]
    public List<JellyType> jellyLayerData = new List<JellyType>();
    /// <summary>
    /// One entry per jelly_bear value; filled only by the fallback target logic in LoadLevelConfig.
    /// </summary>
    public List<TargetBearData> bearLayerData = new List<TargetBearData>();
    /// <summary>
    /// Each lock value 0, 1 or 2 appends one entry; any other value appends nothing.
    /// </summary>
    [HideInInspector]
    public List<LockType> lockLayerData = new List<LockType>();
    /// <summary>
    /// Each oil value 0, 1 or 2 appends one entry; any other value appends nothing.
    /// </summary>
    [HideInInspector]
    public List<OilType> oilLayerData = new List<OilType>();
    public List<int> movableOilLayerData = new List<int>();
    /// <summary>
    /// Raw footcloth matrix; LoadLevelConfig replaces the list object on each load.
    /// </summary>
    public List<int> footclothValue = new List<int>();
    /// <summary>
    /// Goals of the level, filled by LoadTargets, LoadFootcloth and the jelly/bear fallback.
    /// </summary>
    [HideInInspector]
    public List<GameTarget> gameTargetData = new List<GameTarget>();
    /// <summary>
    /// Keyed by the second cell of each "from" token, with the first cell as the value.
    /// </summary>
    public Dictionary<Vector2, Vector2> fromToDict = new Dictionary<Vector2, Vector2>();
    /// <summary>
    /// Holds only ratio names whose configured value parses to a positive integer.
    /// </summary>
    public Dictionary<string, int> ratioDict = new Dictionary<string, int>();
    /// <summary>
    /// One list of flipped cells per road line, in the order they appear on that line.
    /// </summary>
    public List<List<Vector2>> roadData = new List<List<Vector2>>();
    /// <summary>
    /// Each entry holds exactly two cells: the start and the end of a bar.
    /// </summary>
    public List<List<Vector2>> barData = new List<List<Vector2>>();
    public List<Vector2> mapExitData = new List<Vector2>();
    /// <summary>
    /// Flat timer values; replaced by a ConfigReader result on each load.
    /// </summary>
    public List<string> timebombValue = new List<string>();
    /// <summary>
    /// Timer values split into rows of `column` entries, which LoadMatrixTimebomb reads.
    /// </summary>
    public List<List<string>> timebommValueMatrix = new List<List<string>>();
    /// <summary>
    /// The map matrix flattened row by row; LoadTiles may drop its first `column` entries.
    /// </summary>
    public List<int> mapValue = new List<int>();
    public int fxBurstCount = 70;
    /// <summary>
    /// Parsed help_screen matrix, set only when the level has a help section.
    /// </summary>
    public List<int> helpScreen = new List<int>();
    public List<Vector2> helpPointsList = new List<Vector2>();
    /// <summary>
    /// Pre-game magic codes from magic_select, in config order.
    /// </summary>
    public List<int> magicSelectList = new List<int>();
    public List<int> magicGameingList = new List<int>();
    /// <summary>
    /// One flag per cell, true where a road passes; LoadLevelConfig uses it to strip jelly from
    /// road cells.
    /// </summary>
    private List<bool> bRoadData = new List<bool>();
    internal bool loading = false;
    /// <summary>
    /// Set by LoadAutoOil when the target section names target_oil_auto.
    /// </summary>
    public bool AutoOilTarget = false;
    public bool hasHelp = false;
    public string helpMagic;
    public string helpImage;
    public Vector2 helpMagicPoint;
    #region FPS
    private int iFrameCount;
    private float fTimePassed;
    private float fFPSMeasuringDelta = 0.5f;
    private float fFPS;
    #endregion

    void Awake()
    {
        // Only the first instance registers itself and is kept alive across scene loads by
        // DontDestroyOnLoad.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public void OnGUI()
    {
    }

    public void Update()
    {
    }

    /// <summary>
    /// Entry point for loading a level.
    /// </summary>
    public void LoadLevel(int lv)
    {
        level = lv;
        // Every loader appends with Add, so stale entries from the previous level would otherwise
        // shift all cell indices.
        ClearDatas();
        LoadLevelConfig();
    }

    /// <summary>
    /// Empties the per-level collections and resets helpMagic and AutoOilTarget. row, column,
    /// ColorCount, moves, timeTotal, timeMode and hasHelp are not reset here because
    /// LoadLevelConfig assigns them on every load.
    /// </summary>
    private void ClearDatas()
    {
        AutoOilTarget = false;
        names.Clear();
        tileLayerData.Clear();
        spawnerTileData.Clear();
        itemLayerData.Clear();
        itemDetailedInfomation.Clear();
        jellyLayerData.Clear();
        bearLayerData.Clear();
        lockLayerData.Clear();
        oilLayerData.Clear();
        gameTargetData.Clear();
        barData.Clear();
        fromToDict.Clear();
        // Several of these fields are replaced by ConfigReader results during loading, so each one
        // is checked before Clear.
        if (timebombValue != null)
            timebombValue.Clear();
        if (timebommValueMatrix != null)
            timebommValueMatrix.Clear();
        if (footclothValue != null)
            footclothValue.Clear();
        mapValue.Clear();
        if (roadData != null)
            roadData.Clear();

        if (ratioDict != null)
            ratioDict.Clear();
        if (helpScreen != null)
            helpScreen.Clear();
        if (helpPointsList != null)
            helpPointsList.Clear();
        if (magicSelectList != null)
            magicSelectList.Clear();
        if (magicGameingList != null)
            magicGameingList.Clear();
        helpMagic = string.Empty;

        if (mapExitData != null)
            mapExitData.Clear();

        if (bRoadData != null)
            bRoadData.Clear();

        if (hideConfigItemLayerData != null)
            hideConfigItemLayerData.Clear();
    }

    /// <summary>
    /// 加载文件配置关卡
    /// </summary>
    private void LoadLevelConfig()
    {
        // ReadKey pulls named sections out of the level text: "screen" holds the per-cell layers,
        // "config" holds sizes and totals, "help" holds the tutorial data.
        string allStr = ConfigReader.ReadConfig(level);
        string screenStr = ConfigReader.ReadKey(allStr, "screen");
        string configStr = ConfigReader.ReadKey(allStr, "config");
        string helpStr = ConfigReader.ReadKey(allStr, "help");
        string mapStr = ConfigReader.ReadKey(screenStr, "map");
        string newStr = ConfigReader.ReadKey(screenStr, "new");
        string fromStr = ConfigReader.ReadKey(screenStr, "from");
        string mapExitStr = ConfigReader.ReadKey(screenStr, "exit");
        string symbolStr = ConfigReader.ReadKey(screenStr, "symbol");
        string toolStr = ConfigReader.ReadKey(screenStr, "tool");
        string jellyStr = ConfigReader.ReadKey(screenStr, "jelly");
        string oilStr = ConfigReader.ReadKey(screenStr, "oil");
        string lockStr = ConfigReader.ReadKey(screenStr, "lock");
        string barStr = ConfigReader.ReadKey(screenStr, "bar");
        string timebombStr = ConfigReader.ReadKey(screenStr, "timer");
        string factoryStr = ConfigReader.ReadKey(screenStr, "factory_symbol");
        string hardStoneStr = ConfigReader.ReadKey(screenStr, "hardstone");
        string fireflyStr = ConfigReader.ReadKey(screenStr, "firefly");
        string moveoilStr = ConfigReader.ReadKey(screenStr, "moveoil");
        string footclothStr = ConfigReader.ReadKey(screenStr, "footcloth");
        string roadStr = ConfigReader.ReadKey(screenStr, "road");

        // int.Parse throws on text that is not an integer, so row_count, column_count and
        // color_count must be present and numeric.
        row = int.Parse(ConfigReader.ReadKey(configStr, "row_count"));
        column = int.Parse(ConfigReader.ReadKey(configStr, "column_count"));
        ColorCount = int.Parse(ConfigReader.ReadKey(configStr, "color_count"));
        // LoadRoad writes flags by cell index, so this list must already hold row * column
        // entries.
        for (int i = 0; i < row * column; ++i)
        {
            bRoadData.Add(false);
        }

        // Without a help section only hasHelp changes; helpImage and helpScreen keep their current
        // values.
        if (string.IsNullOrEmpty(helpStr))
        {
            hasHelp = false;
        }
        else
        {
            hasHelp = true;
            helpImage = ConfigReader.ReadKey(helpStr, "help_png_begin");
            string helpScreenStr = ConfigReader.ReadKey(helpStr, "help_screen");
            helpScreen = ConfigReader.ParseMatrix(helpScreenStr);

            string helpPointsStr = ConfigReader.ReadKey(helpStr, "help_points");
            if (!string.IsNullOrEmpty(helpPointsStr))
            {
                // Tokens come from spaces and line breaks. Characters 0 and 2 of each token are
                // single-digit row and column, and character 1 is skipped. With row = 9, a token
                // with '2' at index 0 and '5' at index 2 gives Vector2(6, 5).
                string pointReplaceStr = helpPointsStr.Replace("\r\n", " ");
                pointReplaceStr = pointReplaceStr.Trim();
                var helpPointsArray = pointReplaceStr.Split(' ');
                for (int i = 0; i < helpPointsArray.Length; i++)
                {
                    if (helpPointsArray[i] == string.Empty)
                    {
                        continue;
                    }
                    int line = row - 1 - int.Parse(helpPointsArray[i][0].ToString());
                    // This local shadows the column field for the rest of the loop body.
                    int column = int.Parse(helpPointsArray[i][2].ToString());
                    Vector2 pos = new Vector2(line, column);
                    helpPointsList.Add(pos);
                }
            }

            // The key is checked with Contains before ReadKey, so levels without it leave
            // helpMagic empty.
            if (helpStr.Contains("helping_magic_gaming"))
            {
                helpMagic = ConfigReader.ReadKey(helpStr, "helping_magic_gaming");
                if (!string.IsNullOrEmpty(helpMagic))
                {
                    helpMagic = helpMagic.Trim();
                    string helpMagicPointStr = ConfigReader.ReadKey(helpStr, "helping_magic_gaming_points");
                    if (!string.IsNullOrEmpty(helpMagicPointStr))
                    {
                        // Line breaks are removed, then characters 0 and 2 are read as row and
                        // column, and the row is flipped the same way as the help points.
                        helpMagicPointStr = helpMagicPointStr.Replace("\r\n", string.Empty).Trim();
                        int line = row - 1 - int.Parse(helpMagicPointStr[0].ToString());
                        helpMagicPoint = new Vector2(line, int.Parse(helpMagicPointStr[2].ToString()));
                    }
                }
            }
        }

        // A time_total of zero or less still leaves timeMode false.
        if (configStr.Contains("time_total"))
        {
            timeTotal = int.Parse(ConfigReader.ReadKey(configStr, "time_total"));
            timeMode = timeTotal > 0 ? true : false;
        }
        else
        {
            timeTotal = 0;
            timeMode = false;
        }

        // The map is parsed into rows of `column` strings, and each one is parsed as an integer
        // into mapValue in row order.
        var mapValueMatrix = ConfigReader.ParseMatrixStringV3(mapStr, column);
        for (int i = 0; i < mapValueMatrix.Count; i++)
        {
            for (int j = 0; j < mapValueMatrix[i].Count; j++)
            {
                mapValue.Add(int.Parse(mapValueMatrix[i][j]));
            }
        }

        var symbolValue = ConfigReader.ParseMatrixString(symbolStr, row, column);
        var toolValue = ConfigReader.ParseMatrixStringV2(toolStr);
        var jellyValue = ConfigReader.ParseMatrix(jellyStr);
        var oilValue = ConfigReader.ParseIntMatrix(oilStr, row, column);
        var lockValue = ConfigReader.ParseIntMatrix(lockStr, row, column);
        // Both timer views are parsed from the same section: a flat list and a row matrix.
        timebombValue = ConfigReader.ParseMatrixStringV2(timebombStr);
        timebommValueMatrix = ConfigReader.ParseMatrixStringV3(timebombStr, column);
        var factoryValue = ConfigReader.ParseMatrixString(factoryStr);
        var hardStoneValue = ConfigReader.ParseMatrixString(hardStoneStr);
        var fireflyValue = ConfigReader.ParseMatrix(fireflyStr);
        var moveOilValue = ConfigReader.ParseMatrix(moveoilStr);
        footclothValue = ConfigReader.ParseMatrix(footclothStr);

        // Tiles come first because ConfigureTiles and LoadJelly read tileLayerData. Items come
        // before tools because LoadTools rewrites item types. The road comes before jelly because
        // jelly is stripped from road cells.
        LoadTiles(mapValue);
        ConfigureTiles(newStr, fromStr);
        LoadItems(symbolValue);
        LoadTools(toolValue);
        LoadRoad(roadStr);

        // Jelly on a road cell, or at an index past the grid, is set to 0. Index i therefore never
        // reaches past tileLayerData in LoadJelly, because a 0 entry never touches the tile list.
        if (!Util.IsNullOrEmpty(jellyValue))
        {
            for (int i = 0; i < jellyValue.Count; i++)
            {
                if (i >= bRoadData.Count)
                {
                    jellyValue[i] = 0;
                }
                else if (bRoadData[i])
                {
                    jellyValue[i] = 0;
                }
            }
        }
        LoadJelly(jellyValue);

        LoadOil(oilValue);
        LoadLock(lockValue);
        LoadFromTo(fromStr);
        LoadExit(mapExitStr);

        // These loaders overwrite item cells by index, so when layers share a cell the later one
        // wins. For example, a firefly replaces a hard stone on the same cell.
        LoadBar(barStr);
        LoadMatrixTimebomb(timebommValueMatrix);
        LoadFactory(factoryValue);
        LoadHardStone(hardStoneValue);
        LoadFirefly(fireflyValue);
        LoadMoveOil(moveOilValue);
        LoadFootcloth(footclothValue);

        // Read after the layers but before targets; the key is required because int.Parse throws
        // on non-numeric text.
        moves = int.Parse(ConfigReader.ReadKey(configStr, "moves_total"));
        string jellyBearStr = ConfigReader.ReadKey(screenStr, "jelly_bear");
        List<string> bearValue = ConfigReader.ParseMatrixString(jellyBearStr);
        // Targets are built after all item layers so that the auto targets count the final item
        // types.
        LoadTargets(ConfigReader.ReadKey(allStr, "target"));
        bool cleanJelly = ConfigReader.ReadKeyBool(ConfigReader.ReadKey(allStr, "target"), "clean_jelly");
        // The jelly or bear target is added only when no target was configured or clean_jelly is
        // set, and only if the raw jelly matrix is non-empty.
        if (gameTargetData == null || gameTargetData.Count == 0 || cleanJelly)
        {
            if (!Util.IsNullOrEmpty(jellyValue))
            {
                // 兼容
                if (!Util.IsNullOrEmpty(bearValue))
                {
                    // Bear values "0", "1" and "2" are not counted. With values 0,3,4,1 the goal
                    // amount is 2.
                    int jellyType = bearValue.FindAll(a => a != "1" && a != "0" && a != "2").Count;
                    gameTargetData.Add(new GameTarget(TargetType.Bear, 99, jellyType, "Prefabs/JellyBear/jellybear"));
                    for (int i = 0; i < bearValue.Count; i++)
                    {
                        // Every bear value gets an entry, counted or not, and keeps its position
                        // i.
                        bearLayerData.Add(new TargetBearData(bearValue[i], null, i));
                    }
                }
                else if (!Util.IsNullOrEmpty(jellyLayerData))
                {
                    // When the raw jelly matrix was all zeros, LoadJelly leaves jellyLayerData
                    // empty, and no target is added by this branch.
                    int jellyType = jellyLayerData.FindAll(a => a != JellyType.None).Count;
                    gameTargetData.Add(new GameTarget(TargetType.Jelly, 99, jellyType, "Prefabs/JellyBear/jelly1"));
                }
            }
        }

        // Only these ratio names are read from the "radio" section; any other key in that section
        // is ignored.
        List<string> ratioNames = new List<string>()
        {
            "radio_tool_1",
            "radio_bomb_timer_5",
            "radio_color_0",
            "radio_stone_1",
            "radio_chocolate_1",
            "radio_color2",
            "radio_fruit_12",
            "radio_tool_2",
            "radio_bomb_timer_7",
            "radio_color_1",
            "radio_stone_2",
            "radio_chocolate_2",
            "radio_coin_1",
            "radio_fruit_13",
            "radio_tool_3",
            "radio_bomb_timer_9",
            "radio_color_2",
            "radio_stone_3",
            "radio_move_stone_1",
            "radio_coin_2",
            "radio_tool_4",
            "radio_bomb_timer_12",
            "radio_color_3",
            "radio_stone_4",
            "radio_move_stone_2",
            "radio_tool_5",
            "radio_bomb_timer_15",
            "radio_color_4",
            "radio_stone_5",
            "radio_tool_6",
            "radio_bomb_timer_20",
            "radio_color_5",
            "radio_tool_7",
            "radio_bomb_timer_30",
            "radio_tool_8",
            "radio_tool_9",
            "radio_tool_11",
            "radio_tool_12"
        };
        // The hidden config runs last because it needs row, column and the possibly trimmed
        // mapValue.
        LoadRatio(allStr, ratioNames);
        LoadMagicSelect(allStr);
        LoadMagicGaming(allStr);

        LoadHideConfig();
    }

    /// <summary>
    /// Fills hideConfigItemLayerData from the level's hidden config. When there is no hidden config
    /// or no symbol section, the list keeps row * column None entries.
    /// </summary>
    private void LoadHideConfig()
    {
        for (int i = 0; i < row * column; ++i)
        {
            hideConfigItemLayerData.Add(ItemType.None);
        }
        string allStr = ConfigReader.ReadHideConfig(level);
        if (string.IsNullOrEmpty(allStr))
        {
            return;
        }
        string screenStr = ConfigReader.ReadKey(allStr, "screen");
        string symbolStr = ConfigReader.ReadKey(screenStr, "symbol");
        if (string.IsNullOrEmpty(symbolStr))
        {
            return;
        }
        var symbolValue = ConfigReader.ParseMatrixString(symbolStr, row, column);
        // The placeholders added above must go, or the hidden symbols would be appended after them
        // at shifted indices.
        hideConfigItemLayerData.Clear();
        LoadHideItems(symbolValue);
    }

    /// <summary>
    /// Exits are line-separated. On each line, characters 0 and 2 are single-digit row and column,
    /// and the row is flipped. Blank lines are skipped.
    /// </summary>
    private void LoadExit(string mapExitStr)
    {
        if (!string.IsNullOrEmpty(mapExitStr))
        {
            string replaceStr = mapExitStr.Replace("\r\n", "\n");
            replaceStr = replaceStr.Trim();
            var doorArray = replaceStr.Split('\n');
            for (int i = 0; i < doorArray.Length; i++)
            {
                if (doorArray[i] == string.Empty)
                {
                    continue;
                }
                int line = row - 1 - int.Parse(doorArray[i][0].ToString());
                int column = int.Parse(doorArray[i][2].ToString());
                Vector2 exit = new Vector2(line, column);
                mapExitData.Add(exit);
            }
        }
    }

    private void LoadMagicGaming(string allStr)
    {
    }

    /// <summary>
    /// Maps comma-separated names to codes: "beforelineline" is 0, "beforebombbomb" is 1,
    /// "beforesame" is 2. Other names add nothing. "beforesame,beforelineline" gives [2, 0]. Each
    /// piece is compared exactly, so a piece with surrounding spaces matches nothing.
    /// </summary>
    private void LoadMagicSelect(string allStr)
    {
        string magicSelectStr = ConfigReader.ReadKey(allStr, "magic_select");
        if (string.IsNullOrEmpty(magicSelectStr))
        {
            return;
        }
        if (magicSelectStr.Trim().Length > 0)
        {
            string[] split = magicSelectStr.Trim().Split(',');
            foreach (var item in split)
            {
                if (item == "beforebombbomb")
                {
                    magicSelectList.Add(1);
                }
                else if (item == "beforelineline")
                {
                    magicSelectList.Add(0);
                }
                else if (item == "beforesame")
                {
                    magicSelectList.Add(2);
                }
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Reads each listed name from the "radio" section and stores positive integers in ratioDict.
    /// Missing or empty entries and values of zero or less are skipped.
    /// </summary>
    private void LoadRatio(string allStr, List<string> ratioNames)
    {
        string ratioStr = ConfigReader.ReadKey(allStr, "radio");
        if (string.IsNullOrEmpty(ratioStr))
        {
            return;
        }
        for (int i = 0; i < ratioNames.Count; ++i)
        {
            try
            {
                string itemStr = ConfigReader.ReadKey(ratioStr, ratioNames[i]);
                if (string.IsNullOrEmpty(itemStr))
                {
                    continue;
                }
                int ratioValue = int.Parse(itemStr);
                if (ratioValue <= 0)
                {
                    continue;
                }
                ratioDict.Add(ratioNames[i], ratioValue);
            }
            catch (Exception e)
            {
                Debug.LogError(this.GetType().Name + ":" + level + " " + e);
                throw;
            }
        }
    }

    /// <summary>
    /// Each line is a comma-separated list of row,column pairs. Numbers are split on commas, so
    /// multi-digit values work here. With row = 9 and column = 9, the line "0,0,0,1" gives cells
    /// (8,0) and (8,1) and sets flags 72 and 73.
    /// </summary>
    private void LoadRoad(string roadStr)
    {
        if (string.IsNullOrEmpty(roadStr))
        {
            return;
        }
        string[] roadArray = roadStr.Trim().Replace("\r\n", "\n").Split('\n');
        for (int i = 0; i < roadArray.Length; ++i)
        {
            string[] posArray = roadArray[i].Split(',');
            // A line with an odd number of fields returns from the whole method, so later lines
            // are not read.
            if ((posArray.Length % 2) != 0)
            {
                return;
            }
            List<Vector2> pListVector2 = new List<Vector2>();
            for (int j = 0; j < posArray.Length - 1; j += 2)
            {
                int line = row - 1 - int.Parse(posArray[j].ToString());
                int col = int.Parse(posArray[j + 1].ToString());
                pListVector2.Add(new Vector2(line, col));

                // Cells outside the grid make this index throw.
                bRoadData[line * column + col] = true;
            }
            roadData.Add(pListVector2);
        }
    }

    /// <summary>
    /// Adds a footcloth goal only when some footcloth value is non-zero. The goal amount is the
    /// number of non-zero map cells minus the number of non-zero footcloth cells. With 60 playable
    /// cells and 20 footcloth cells, the goal is 40.
    /// </summary>
    private void LoadFootcloth(List<int> footclothValue)
    {
        if (Util.IsNullOrEmpty(footclothValue))
        {
            return;
        }
        bool bHasWeek = false;
        for (var i = 0; i < footclothValue.Count; i++)
        {
            if (footclothValue[i] == 0)
            {
                continue;
            }
            bHasWeek = true;
            break;
        }
        if (bHasWeek)
        {
            var count = mapValue.FindAll(a => a != 0).Count;
            count -= footclothValue.FindAll(a => a != 0).Count;
            gameTargetData.Add(new GameTarget(TargetType.Footcloth, 99, count, "Prefabs/Items/footcloth"));
        }
    }

    /// <summary>
    /// Attaches movable oil with the given layer count to an existing ItemData. It relies on
    /// LoadItems having created an entry at each index; zero entries are skipped.
    /// </summary>
    private void LoadMoveOil(List<int> moveOilValue)
    {
        if (Util.IsNullOrEmpty(moveOilValue))
        {
            return;
        }
        for (int i = 0; i < moveOilValue.Count; i++)
        {
            int layerNumber = moveOilValue[i];
            if (layerNumber == 0)
            {
                continue;
            }
            itemDetailedInfomation[i].movableOil = new MovableOilData(layerNumber);
        }
    }

    /// <summary>
    /// Turns cells with a non-zero firefly value into FireflyBox items with that layer count. Cells
    /// whose map value is 0 are skipped. Runs after hard stone, so it wins a shared cell.
    /// </summary>
    private void LoadFirefly(List<int> fireflyValue)
    {
        if (Util.IsNullOrEmpty(fireflyValue))
        {
            return;
        }
        for (int i = 0; i < fireflyValue.Count; i++)
        {
            int layerNumber = fireflyValue[i];
            if (layerNumber == 0)
            {
                continue;
            }
            if (mapValue[i] == 0)
            {
                continue;
            }
            itemLayerData[i] = ItemType.FireflyBox;
            itemDetailedInfomation[i] = new ItemData(ItemType.FireflyBox, 99, layerNumber);
        }
    }

    /// <summary>
    /// A leading " " entry is dropped, and every later value then maps to one index lower.
    /// Non-numeric and zero entries are skipped; the rest become HardStone with that layer count.
    /// </summary>
    private void LoadHardStone(List<string> hardstoneValue)
    {
        if (Util.IsNullOrEmpty(hardstoneValue))
        {
            return;
        }
        if (hardstoneValue[0] == " ")
        {
            hardstoneValue.RemoveAt(0);
        }
        for (int i = 0; i < hardstoneValue.Count; i++)
        {
            try
            {
                if (Util.IsNumeric(hardstoneValue[i]))
                {
                    int layerNumber = int.Parse(hardstoneValue[i]);
                    if (layerNumber == 0)
                    {
                        continue;
                    }
                    itemLayerData[i] = ItemType.HardStone;
                    itemDetailedInfomation[i] = new ItemData(ItemType.HardStone, 99, layerNumber);
                }
            }
            catch (Exception)
            {
                // Any exception is passed on unchanged.
                throw;
            }
        }
    }

    /// <summary>
    /// Every value other than "z" (any case) becomes a Factory cell. int.Parse of the value goes
    /// into the second ItemData argument, so a non-numeric, non-"z" value throws.
    /// </summary>
    private void LoadFactory(List<string> factoryValue)
    {
        if (Util.IsNullOrEmpty(factoryValue))
        {
            return;
        }
        for (int i = 0; i < factoryValue.Count; i++)
        {
            string colorStr = factoryValue[i].ToLower();
            if (colorStr == "z")
            {
                continue;
            }
            itemLayerData[i] = ItemType.Factory;
            itemDetailedInfomation[i] = new ItemData(ItemType.Factory, int.Parse(colorStr), -1);
        }
    }

    /// <summary>
    /// Flat form of the timer loader. A value other than "0" turns the cell into Timebomb. It
    /// changes the existing ItemData in place, so any layer data set by LoadItems stays on that
    /// object.
    /// </summary>
    private void LoadTimebomb(List<string> timebombList)
    {
        if (Util.IsNullOrEmpty(timebombList))
        {
            return;
        }
        for (int i = 0; i < timebombList.Count; i++)
        {
            if (timebombList[i] == "0")
            {
                continue;
            }
            // 设置bomb的颜色
            int color = -1;
            // Cookie1 to Cookie6 give color 1 to 6; any other item leaves color at -1.
            switch (itemLayerData[i])
            {
                case ItemType.Cookie1:
                    color = 1;
                    break;
                case ItemType.Cookie2:
                    color = 2;
                    break;
                case ItemType.Cookie3:
                    color = 3;
                    break;
                case ItemType.Cookie4:
                    color = 4;
                    break;
                case ItemType.Cookie5:
                    color = 5;
                    break;
                case ItemType.Cookie6:
                    color = 6;
                    break;
            }
            itemLayerData[i] = ItemType.Timebomb;
            itemDetailedInfomation[i].type = ItemType.Timebomb;
            itemDetailedInfomation[i].color = color;
        }
    }

    /// <summary>
    /// Row-matrix form of the timer loader. It turns every cell whose value is not "0" into a
    /// Timebomb and keeps the cookie color it replaces.
    /// </summary>
    private void LoadMatrixTimebomb(List<List<string>> timebombMatrix)
    {
        if (timebombMatrix == null || timebommValueMatrix.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < timebombMatrix.Count; i++)
        {
            for (int j = 0; j < timebombMatrix[i].Count; j++)
            {
                if (timebombMatrix[i][j] == "0")
                {
                    continue;
                }

                // Row i and entry j map straight to a cell index without flipping. With column =
                // 9, i = 2 and j = 3 give index 21.
                int index = i * column + j;
                int color = -1;
                // Cookie1 to Cookie6 give color 1 to 6; any other item leaves color at -1.
                switch (itemLayerData[index])
                {
                    case ItemType.Cookie1:
                        color = 1;
                        break;
                    case ItemType.Cookie2:
                        color = 2;
                        break;
                    case ItemType.Cookie3:
                        color = 3;
                        break;
                    case ItemType.Cookie4:
                        color = 4;
                        break;
                    case ItemType.Cookie5:
                        color = 5;
                        break;
                    case ItemType.Cookie6:
                        color = 6;
                        break;
                }
                itemLayerData[i * column + j] = ItemType.Timebomb;
                itemDetailedInfomation[index].type = ItemType.Timebomb;
                itemDetailedInfomation[index].color = color;
            }
        }
    }

    /// <summary>
    /// Each bar line holds two cells, with single digits at characters 0 and 2 (start) and 4 and 6
    /// (end). Both rows are flipped. With row = 9, digits 0,1,0,3 give (8,1) to (8,3).
    /// </summary>
    private void LoadBar(string barStr)
    {
        if (!string.IsNullOrEmpty(barStr))
        {
            var barArray = barStr.Trim().Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < barArray.Length; i++)
            {
                if (barArray[i] == string.Empty)
                {
                    continue;
                }
                List<Vector2> startEnd = new List<Vector2>();
                int line = row - 1 - int.Parse(barArray[i][0].ToString());
                int column = int.Parse(barArray[i][2].ToString());
                int endLine = row - 1 - int.Parse(barArray[i][4].ToString());
                int endColumn = int.Parse(barArray[i][6].ToString());
                startEnd.Add(new Vector2(line, column));
                startEnd.Add(new Vector2(endLine, endColumn));
                barData.Add(startEnd);
            }
        }
    }

    /// <summary>
    /// Each token has single digits at characters 0 and 2 (first cell) and 4 and 6 (second cell).
    /// "." tokens and blank tokens are skipped.
    /// </summary>
    private void LoadFromTo(string fromStr)
    {
        if (!string.IsNullOrEmpty(fromStr))
        {
            string replaceStr = fromStr.Replace("\r\n", " ");
            replaceStr = replaceStr.Trim();
            var fromToArray = replaceStr.Split(' ');
            for (int i = 0; i < fromToArray.Length; i++)
            {
                if (fromToArray[i] == string.Empty || fromToArray[i] == ".")
                {
                    continue;
                }
                int line = row - 1 - int.Parse(fromToArray[i][0].ToString());
                int column = int.Parse(fromToArray[i][2].ToString());
                int toLine = row - 1 - int.Parse(fromToArray[i][4].ToString());
                int toColumn = int.Parse(fromToArray[i][6].ToString());
                // The second cell becomes the key, so Dictionary.Add throws if two tokens share
                // the same second cell.
                Vector2 from = new Vector2(toLine, toColumn);
                Vector2 to = new Vector2(line, column);
                fromToDict.Add(from, to);
            }
        }
    }

    /// <summary>
    /// Auto targets are added first. The stone and oil keys below are then read only if no target
    /// of that type exists and no target has amount 0. The other keys are always read, and
    /// LoadTarget drops amounts of zero or less.
    /// </summary>
    private void LoadTargets(string targetStr)
    {
        LoadAuto(targetStr);
        LoadTarget(targetStr, "target_s0");
        LoadTarget(targetStr, "target_s1");
        LoadTarget(targetStr, "target_s2");
        LoadTarget(targetStr, "target_s3");
        LoadTarget(targetStr, "target_s4");
        LoadTarget(targetStr, "target_s5");
        if (gameTargetData.Find(a => a.type == TargetType.Stone || a.amount == 0) == null)
        {
            LoadTarget(targetStr, "target_stone_0");
        }

        if (gameTargetData.Find(a => a.type == TargetType.Oil || a.amount == 0) == null)
        {
            LoadTarget(targetStr, "target_oil");
        }

        LoadTarget(targetStr, "target_movestone");
        LoadTarget(targetStr, "target_s12");
        LoadTarget(targetStr, "target_s13");
        LoadTarget(targetStr, "target_lock");
        LoadTarget(targetStr, "target_chocolate");
        LoadTarget(targetStr, "target_firefly");
        LoadTarget(targetStr, "target_bomb");
    }

    /// <summary>
    /// The auto stone target is skipped when a Stone target or a zero-amount target is already
    /// present; the other auto loaders check only for their key.
    /// </summary>
    private void LoadAuto(string targetStr)
    {
        LoadAutoFirefly(targetStr, "target_firefly_auto");
        if (gameTargetData.Find(a => a.type == TargetType.Stone || a.amount == 0) == null)
        {
            LoadAutoStone0(targetStr, "target_stone_0_auto");
        }
        LoadAutoMoveStone(targetStr, "target_movestone_auto");
        LoadAutoOil(targetStr, "target_oil_auto");
    }

    /// <summary>
    /// The key's presence in the target text turns this on. The goal counts coconut cells of 1 to 3
    /// layers, one per cell, and none is added when there are none.
    /// </summary>
    private void LoadAutoMoveStone(string targetStr, string keyStr)
    {
        if (!targetStr.Contains(keyStr))
        {
            return;
        }

        List<ItemType> coconut = itemLayerData.FindAll(a => a == ItemType.Coconut1Layer || a == ItemType.Coconut2Layer || a == ItemType.Coconut3Layer);
        if (Util.IsNullOrEmpty(coconut))
        {
            return;
        }
        int coconutLayer = 0;
        coconutLayer = coconut.Count;
        gameTargetData.Add(new GameTarget(TargetType.Coconut, -1, coconutLayer, "Prefabs/Items/move_stone1"));
    }
    /// <summary>
    /// Unlike the stone and coconut auto targets, this adds an oil goal even when the count is
    /// zero. The count is the number of oil cells with Oil1 or Oil2.
    /// </summary>
    private void LoadAutoOil(string targetStr, string keyStr)
    {
        if (!targetStr.Contains(keyStr))
        {
            return;
        }

        AutoOilTarget = true;
        int oilLayer = 0;
        oilLayer = oilLayerData.FindAll(a => a == OilType.Oil1 || a == OilType.Oil2).Count;
        gameTargetData.Add(new GameTarget(TargetType.Oil, -1, oilLayer, "Prefabs/Items/Oil1"));
    }

    /// <summary>
    /// Counts cells holding any stone from 1 to 5 layers, one per cell. Adds no goal when there are
    /// none.
    /// </summary>
    private void LoadAutoStone0(string targetStr, string keyStr)
    {
        if (!targetStr.Contains(keyStr))
        {
            return;
        }
        List<ItemType> stones = itemLayerData.FindAll(a => a == ItemType.Stone1Layer || a == ItemType.Stone2Layer || a == ItemType.Stone3Layer || a == ItemType.Stone4Layer || a == ItemType.Stone5Layer);
        if (Util.IsNullOrEmpty(stones))
        {
            return;
        }
        int stoneLayer = 0;
        stoneLayer = stones.Count;
        gameTargetData.Add(new GameTarget(TargetType.Stone, -1, stoneLayer, "Prefabs/Items/stone1"));
    }

    /// <summary>
    /// 自动优化萤火虫数量
    /// </summary>
    private void LoadAutoFirefly(string targetStr, string keyStr)
    {
        // The goal amount is the sum of layerNumber over all FireflyBox entries. Two boxes with 3
        // and 2 layers give 5.
        if (!targetStr.Contains(keyStr))
        {
            return;
        }

        List<ItemData> fireflyBox = itemDetailedInfomation.FindAll(a => a.type == ItemType.FireflyBox);
        if (Util.IsNullOrEmpty(fireflyBox))
        {
            return;
        }
        int layer = 0;
        foreach (var item in fireflyBox)
        {
            int idx = itemDetailedInfomation.IndexOf(item);
            layer += item.layerNumber;
        }
        gameTargetData.Add(new GameTarget(TargetType.Firefly, -1, layer, "Prefabs/Items/target_firefly"));
    }

    /// <summary>
    /// Reads one integer goal from the target section and adds a GameTarget for that key. Cookie
    /// keys target_s0 to target_s5 use colors 1 to 6. Missing keys and amounts of zero or less add
    /// nothing, and unknown keys fall through.
    /// </summary>
    private void LoadTarget(string targetStr, string keyStr)
    {
        string itemStr = ConfigReader.ReadKey(targetStr, keyStr);
        if (string.IsNullOrEmpty(itemStr))
        {
            return;
        }
        int amount = int.Parse(itemStr);
        if (amount <= 0)
        {
            return;
        }
        switch (keyStr)
        {
            case "target_s0":
                gameTargetData.Add(new GameTarget(TargetType.Cookie, 1, amount, "Prefabs/Cookies/f0"));
                break;
            case "target_s1":
                gameTargetData.Add(new GameTarget(TargetType.Cookie, 2, amount, "Prefabs/Cookies/f1"));
                break;
            case "target_s2":
                gameTargetData.Add(new GameTarget(TargetType.Cookie, 3, amount, "Prefabs/Cookies/f2"));
                break;
            case "target_s3":
                gameTargetData.Add(new GameTarget(TargetType.Cookie, 4, amount, "Prefabs/Cookies/f3"));
                break;
            case "target_s4":
                gameTargetData.Add(new GameTarget(TargetType.Cookie, 5, amount, "Prefabs/Cookies/f4"));
                break;
            case "target_s5":
                gameTargetData.Add(new GameTarget(TargetType.Cookie, 6, amount, "Prefabs/Cookies/f5"));
                break;
            case "target_s12":
                gameTargetData.Add(new GameTarget(TargetType.Cat, ItemType.Cat1, 1, amount, "Prefabs/Items/f12"));
                break;
            case "target_s13":
                gameTargetData.Add(new GameTarget(TargetType.Cat, ItemType.Cat2, 2, amount, "Prefabs/Items/f13"));
                break;
            case "target_stone_0":
                gameTargetData.Add(new GameTarget(TargetType.Stone, 0, amount, "Prefabs/Items/stone1"));
                break;
            case "target_oil":
                gameTargetData.Add(new GameTarget(TargetType.Oil, 0, amount, "Prefabs/Items/Oil1"));
                break;
            case "target_movestone":
                gameTargetData.Add(new GameTarget(TargetType.Coconut, 0, amount, "Prefabs/Items/move_stone1"));
                break;
            case "target_lock":
                gameTargetData.Add(new GameTarget(TargetType.Lock, 99, amount, "Prefabs/Items/lock1"));
                break;
            case "target_chocolate":
                gameTargetData.Add(new GameTarget(TargetType.Chocolate, 99, amount, "Prefabs/Items/chocolate1"));
                break;
            case "target_firefly":
                gameTargetData.Add(new GameTarget(TargetType.Firefly, 99, amount, "Prefabs/Items/target_firefly"));
                break;
            case "target_bomb":
                gameTargetData.Add(new GameTarget(TargetType.Bomb, 99, amount, "Prefabs/Target/target_bomb"));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Maps oil values to OilType in cell order; a null or empty list leaves oilLayerData empty.
    /// </summary>
    private void LoadOil(List<int> oilValue)
    {
        if (oilValue == null || oilValue.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < oilValue.Count; i++)
        {
            switch (oilValue[i])
            {
                case 0:
                    oilLayerData.Add(OilType.None);
                    break;
                case 1:
                    oilLayerData.Add(OilType.Oil1);
                    break;
                case 2:
                    oilLayerData.Add(OilType.Oil2);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Maps lock values to LockType in cell order; a null or empty list leaves lockLayerData empty.
    /// </summary>
    private void LoadLock(List<int> lockValue)
    {
        if (lockValue == null || lockValue.Count == 0)
        {
            return;
        }
        for (int i = 0; i < lockValue.Count; i++)
        {
            switch (lockValue[i])
            {
                case 0:
                    lockLayerData.Add(LockType.None);
                    break;
                case 1:
                    lockLayerData.Add(LockType.Lock1);
                    break;
                case 2:
                    lockLayerData.Add(LockType.Lock2);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Builds jelly only on LightTile or DarkTile cells; other tiles get None. A list with no
    /// non-zero value leaves jellyLayerData empty, which the jelly target fallback relies on.
    /// </summary>
    private void LoadJelly(List<int> jellyValue)
    {
        if (jellyValue == null || jellyValue.Count == 0 || jellyValue.FindAll(a => a != 0).Count == 0)
        {
            return;
        }
        for (int i = 0; i < jellyValue.Count; i++)
        {
            switch (jellyValue[i])
            {
                case 0:
                    jellyLayerData.Add(JellyType.None);
                    break;
                case 1:
                    if (tileLayerData[i] == TileType.LightTile || tileLayerData[i] == TileType.DarkTile)
                    {
                        jellyLayerData.Add(JellyType.Jelly1);
                    }
                    else
                    {
                        jellyLayerData.Add(JellyType.None);
                    }
                    break;
                case 2:
                    if (tileLayerData[i] == TileType.LightTile || tileLayerData[i] == TileType.DarkTile)
                    {
                        jellyLayerData.Add(JellyType.Jelly2);
                    }
                    else
                    {
                        jellyLayerData.Add(JellyType.None);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Replaces item cells with special pieces by tool code. "1" gives row breakers, "2" column
    /// breakers, "4" bomb breakers, "5" rainbow, "6" butterflies and "11" eggs. Item types not
    /// matched in a case stay as they are, except under "4".
    /// </summary>
    private void LoadTools(List<string> toolValue)
    {
        if (Util.IsNullOrEmpty(toolValue))
        {
            return;
        }
        for (int i = 0; i < toolValue.Count; i++)
        {
            switch (toolValue[i])
            {
                case "1":
                    switch (itemLayerData[i])
                    {
                        case ItemType.CookieRandom:
                            // Random.Range with int bounds excludes the upper bound, so this picks
                            // 1 to 6. With 3 the parsed name is "Cookie3RowBreaker".
                            int rowBreakerCookieNumber = UnityEngine.Random.Range(1, 7);
                            string rowBreakerCookieStr = "Cookie" + rowBreakerCookieNumber + "RowBreaker";
                            itemLayerData[i] = (ItemType)Enum.Parse(typeof(ItemType), rowBreakerCookieStr);
                            break;
                        case ItemType.Cookie1:
                            itemLayerData[i] = ItemType.Cookie1RowBreaker;
                            break;
                        case ItemType.Cookie2:
                            itemLayerData[i] = ItemType.Cookie2RowBreaker;
                            break;
                        case ItemType.Cookie3:
                            itemLayerData[i] = ItemType.Cookie3RowBreaker;
                            break;
                        case ItemType.Cookie4:
                            itemLayerData[i] = ItemType.Cookie4RowBreaker;
                            break;
                        case ItemType.Cookie5:
                            itemLayerData[i] = ItemType.Cookie5RowBreaker;
                            break;
                        case ItemType.Cookie6:
                            itemLayerData[i] = ItemType.Cookie6RowBreaker;
                            break;
                        default:
                            break;
                    }
                    break;
                case "2":
                    switch (itemLayerData[i])
                    {
                        case ItemType.CookieRandom:
                            int colBreakerCookieNumber = UnityEngine.Random.Range(1, 7);
                            string rowBreakerCookieStr = "Cookie" + colBreakerCookieNumber + "ColumnBreaker";
                            itemLayerData[i] = (ItemType)Enum.Parse(typeof(ItemType), rowBreakerCookieStr);
                            break;
                        case ItemType.Cookie1:
                            itemLayerData[i] = ItemType.Cookie1ColumnBreaker;
                            break;
                        case ItemType.Cookie2:
                            itemLayerData[i] = ItemType.Cookie2ColumnBreaker;
                            break;
                        case ItemType.Cookie3:
                            itemLayerData[i] = ItemType.Cookie3ColumnBreaker;
                            break;
                        case ItemType.Cookie4:
                            itemLayerData[i] = ItemType.Cookie4ColumnBreaker;
                            break;
                        case ItemType.Cookie5:
                            itemLayerData[i] = ItemType.Cookie5ColumnBreaker;
                            break;
                        case ItemType.Cookie6:
                            itemLayerData[i] = ItemType.Cookie6ColumnBreaker;
                            break;
                        default:
                            break;
                    }
                    break;
                case "4":
                    switch (itemLayerData[i])
                    {
                        case ItemType.Cookie1:
                            itemLayerData[i] = ItemType.Cookie1BombBreaker;
                            break;
                        case ItemType.Cookie2:
                            itemLayerData[i] = ItemType.Cookie2BombBreaker;
                            break;
                        case ItemType.Cookie3:
                            itemLayerData[i] = ItemType.Cookie3BombBreaker;
                            break;
                        case ItemType.Cookie4:
                            itemLayerData[i] = ItemType.Cookie4BombBreaker;
                            break;
                        case ItemType.Cookie5:
                            itemLayerData[i] = ItemType.Cookie5BombBreaker;
                            break;
                        case ItemType.Cookie6:
                            itemLayerData[i] = ItemType.Cookie6BombBreaker;
                            break;
                        default:
                            // Any item that is not a plain cookie, CookieRandom included, becomes
                            // Cookie4BombBreaker.
                            itemLayerData[i] = ItemType.Cookie4BombBreaker;
                            break;
                    }
                    break;
                case "5":
                    // Code "5" sets a rainbow whatever the cell held before.
                    itemLayerData[i] = ItemType.CookieRainbow;
                    break;
                case "6":
                    switch (itemLayerData[i])
                    {
                        case ItemType.CookieRandom:
                            // A random item picks any entry of Configure.butterflyTypeList.
                            itemLayerData[i] = Configure.butterflyTypeList[UnityEngine.Random.Range(0, Configure.butterflyTypeList.Count)];
                            break;
                        case ItemType.Cookie1:
                            itemLayerData[i] = ItemType.Butterfly1;
                            break;
                        case ItemType.Cookie2:
                            itemLayerData[i] = ItemType.Butterfly2;
                            break;
                        case ItemType.Cookie3:
                            itemLayerData[i] = ItemType.Butterfly3;
                            break;
                        case ItemType.Cookie4:
                            itemLayerData[i] = ItemType.Butterfly4;
                            break;
                        case ItemType.Cookie5:
                            itemLayerData[i] = ItemType.Butterfly5;
                            break;
                        case ItemType.Cookie6:
                            itemLayerData[i] = ItemType.Butterfly6;
                            break;
                        default:
                            break;
                    }
                    break;
                case "11":
                    switch (itemLayerData[i])
                    {
                        case ItemType.CookieRandom:
                            List<ItemType> eggTypeList = new List<ItemType>();
                            eggTypeList.Add(ItemType.Egg1);
                            eggTypeList.Add(ItemType.Egg2);
                            eggTypeList.Add(ItemType.Egg3);
                            eggTypeList.Add(ItemType.Egg4);
                            eggTypeList.Add(ItemType.Egg5);
                            eggTypeList.Add(ItemType.Egg6);
                            itemLayerData[i] = eggTypeList[UnityEngine.Random.Range(0, eggTypeList.Count)];
                            break;
                        case ItemType.Cookie1:
                            itemLayerData[i] = ItemType.Egg1;
                            break;
                        case ItemType.Cookie2:
                            itemLayerData[i] = ItemType.Egg2;
                            break;
                        case ItemType.Cookie3:
                            itemLayerData[i] = ItemType.Egg3;
                            break;
                        case ItemType.Cookie4:
                            itemLayerData[i] = ItemType.Egg4;
                            break;
                        case ItemType.Cookie5:
                            itemLayerData[i] = ItemType.Egg5;
                            break;
                        case ItemType.Cookie6:
                            itemLayerData[i] = ItemType.Egg6;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    private void ConfigureTiles(string newStr, string from = "")
    {
        if (!string.IsNullOrEmpty(newStr))
        {
            string replaceStr = newStr.Replace("\r\n", " ");
            var newArray = replaceStr.Split(' ');
            for (int i = 0; i < newArray.Length; i++)
            {
                try
                {
                    if (newArray[i] == string.Empty)
                    {
                        continue;
                    }
                    int line = row - 1 - int.Parse(newArray[i][0].ToString());
                    int col = int.Parse(newArray[i][2].ToString());
                    int idx = line * column + col;
                    spawnerTileData.Add(idx);
                }
                catch (Exception)
                {
                    // Parse and index errors are passed on unchanged.
                    throw;
                }
            }
        }
        if (spawnerTileData.Count == 0)
        {
            int lightTileRow = -1;
            for (int i = 0; i < row; i++)
            {
                for (int j = 0; j < column; j++)
                {
                    int idx = i * column + j;
                    if (tileLayerData[idx] == TileType.LightTile || tileLayerData[idx] == TileType.DarkTile)
                    {
                        lightTileRow = i;
                        for (int k = 0; k < column; k++)
                        {
                            if (tileLayerData[lightTileRow * column + k] != TileType.None)
                            {
                                spawnerTileData.Add(lightTileRow * column + k);
                            }
                        }
                        // Only one line is used, so the search stops after the first match.
                        return;
                    }
                }
            }
        }
    }

    private void ConfigureTiles()
    {
        List<TileType> tileLayerDataCopy = new List<TileType>();
        for (int i = 0; i < column; i++)
        {
            for (int j = 0; j < row; j++)
            {
                int idx = j * column + i;
                if (tileLayerData[idx] == TileType.None)
                {
                    tileLayerData[idx] = TileType.PassThrough;
                }
                else
                {
                    break;
                }
            }
        }
    }

    private void LoadItems(List<string> symbolValue)
    {
        for (int i = 0; i < symbolValue.Count; i++)
        {
            ItemData itemData = new ItemData(ItemType.None, -1, -1);
            switch (symbolValue[i].ToUpper())
            {
                case "0":
                    itemLayerData.Add(ItemType.Cookie1);
                    break;
                case "1":
                    itemLayerData.Add(ItemType.Cookie2);
                    break;
                case "2":
                    itemLayerData.Add(ItemType.Cookie3);
                    break;
                case "3":
                    itemLayerData.Add(ItemType.Cookie4);
                    break;
                case "4":
                    itemLayerData.Add(ItemType.Cookie5);
                    break;
                case "5":
                    itemLayerData.Add(ItemType.Cookie6);
                    break;
                case "8":
                    itemLayerData.Add(ItemType.CookieRainbow);
                    break;
                case "A":
                    itemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone1Layer);
                    break;
                case "B":
                    if (mapValue[i] == 0)
                    {
                        itemLayerData.Add(ItemType.None);
                    }
                    else
                    {
                        itemLayerData.Add(ItemType.Stone2Layer);
                    }
                    break;
                case "C":
                    itemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone3Layer);
                    break;
                case "D":
                    itemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone4Layer);
                    break;
                case "E":
                    itemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone5Layer);
                    break;
                case "F":
                    itemLayerData.Add(ItemType.StoneOil);
                    break;
                case "H":
                    itemData = new ItemData(ItemType.Chocolate, 99, 1);
                    itemLayerData.Add(ItemType.Chocolate);
                    break;
                case "I":
                    itemData = new ItemData(ItemType.Chocolate, 99, 2);
                    itemLayerData.Add(ItemType.Chocolate);
                    break;
                case "J":
                    itemLayerData.Add(ItemType.Coconut1Layer);
                    break;
                case "K":
                    itemLayerData.Add(ItemType.Coconut2Layer);
                    break;
                case "N":
                    itemLayerData.Add(ItemType.Monster);
                    break;
                case "12":
                case "X":
                    itemLayerData.Add(ItemType.Cat1);
                    break;
                case "Y":
                    itemLayerData.Add(ItemType.Cat2);
                    break;
                case "Z":
                    itemLayerData.Add(ItemType.None);
                    break;
                case "G":
                    itemLayerData.Add(ItemType.Cake);
                    break;
                default:// *
                    itemLayerData.Add(ItemType.CookieRandom);
                    break;
            }

            itemDetailedInfomation.Add(itemData);
        }
        // Runs after the loop because a cake writes into neighbouring cells that must already
        // exist.
        SetCakeItem();
    }

    private void LoadHideItems(List<string> symbolValue)
    {
        for (int i = 0; i < symbolValue.Count; i++)
        {
            switch (symbolValue[i].ToUpper())
            {
                case "0":
                    hideConfigItemLayerData.Add(ItemType.Cookie1);
                    break;
                case "1":
                    hideConfigItemLayerData.Add(ItemType.Cookie2);
                    break;
                case "2":
                    hideConfigItemLayerData.Add(ItemType.Cookie3);
                    break;
                case "3":
                    hideConfigItemLayerData.Add(ItemType.Cookie4);
                    break;
                case "4":
                    hideConfigItemLayerData.Add(ItemType.Cookie5);
                    break;
                case "5":
                    hideConfigItemLayerData.Add(ItemType.Cookie6);
                    break;
                case "8":
                    hideConfigItemLayerData.Add(ItemType.CookieRainbow);
                    break;
                case "A":
                    hideConfigItemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone1Layer);
                    break;
                case "B":
                    if (mapValue[i] == 0)
                    {
                        hideConfigItemLayerData.Add(ItemType.None);
                    }
                    else
                    {
                        hideConfigItemLayerData.Add(ItemType.Stone2Layer);
                    }
                    break;
                case "C":
                    hideConfigItemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone3Layer);
                    break;
                case "D":
                    hideConfigItemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone4Layer);
                    break;
                case "E":
                    hideConfigItemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone5Layer);
                    break;
                case "F":
                    hideConfigItemLayerData.Add(ItemType.StoneOil);
                    break;
                case "H":
                    hideConfigItemLayerData.Add(ItemType.Chocolate);
                    break;
                case "I":
                    hideConfigItemLayerData.Add(ItemType.Chocolate);
                    break;
                case "J":
                    hideConfigItemLayerData.Add(ItemType.Coconut1Layer);
                    break;
                case "K":
                    hideConfigItemLayerData.Add(ItemType.Coconut2Layer);
                    break;
                case "N":
                    hideConfigItemLayerData.Add(ItemType.Monster);
                    break;
                case "12":
                case "X":
                    hideConfigItemLayerData.Add(ItemType.Cat1);
                    break;
                case "Y":
                    hideConfigItemLayerData.Add(ItemType.Cat2);
                    break;
                case "Z":
                    hideConfigItemLayerData.Add(ItemType.None);
                    break;
                case "G":
                    hideConfigItemLayerData.Add(ItemType.Cake);
                    break;
                default:// *
                    hideConfigItemLayerData.Add(ItemType.CookieRandom);
                    break;
            }
        }
    }

    /// <summary>
    /// Each "G" cell is part 2 of a 2x2 cake. Part 3 is to its right, and parts 0 and 1 are one
    /// line lower in index. All four cells share one cakeIndex. With column = 9 and a G at 30,
    /// cells 31, 21 and 22 are set as well.
    /// </summary>
    private void SetCakeItem()
    {
        List<int> cakeIndexList = new List<int>();
        // Cake cells are collected before any writes, so the neighbours turned into Cake below are
        // not treated as new cake origins.
        for (int i = 0; i < itemLayerData.Count; i++)
        {
            if (itemLayerData[i] == ItemType.Cake)
            {
                cakeIndexList.Add(i);
            }
        }
        if (Util.IsNullOrEmpty(cakeIndexList))
        {
            return;
        }
        int index = 0;
        for (int i = 0; i < cakeIndexList.Count; i++)
        {
            int idx = cakeIndexList[i];
            // 2
            itemDetailedInfomation[idx] = new ItemData(ItemType.Cake, 99, 3);
            itemDetailedInfomation[idx].cakePart = 2;
            itemDetailedInfomation[idx].cakeIndex = index;
            // 3
            itemLayerData[idx + 1] = ItemType.Cake;
            itemDetailedInfomation[idx + 1] = new ItemData(ItemType.Cake, 99, 3);
            itemDetailedInfomation[idx + 1].cakePart = 3;
            itemDetailedInfomation[idx + 1].cakeIndex = index;
            // 0
            itemLayerData[idx - column] = ItemType.Cake;
            itemDetailedInfomation[idx - column] = new ItemData(ItemType.Cake, 99, 3);
            itemDetailedInfomation[idx - column].cakePart = 0;
            itemDetailedInfomation[idx - column].cakeIndex = index;
            // 1
            itemLayerData[idx - column + 1] = ItemType.Cake;
            itemDetailedInfomation[idx - column + 1] = new ItemData(ItemType.Cake, 99, 3);
            itemDetailedInfomation[idx - column + 1].cakePart = 1;
            itemDetailedInfomation[idx - column + 1].cakeIndex = index;
            ++index;
        }
    }

    /// <summary>
    /// Turns map values into tiles, with value 0 as None and value 1 as DarkTile or LightTile. Any
    /// other value appends nothing. The result is padded with None up to row * column.
    /// </summary>
    private void LoadTiles(List<int> mapValue)
    {
        // Extra values are handled by removing the first `column` entries once. This changes the
        // passed list, which is the mapValue field, so every later mapValue[i] lookup sees the
        // trimmed list. With a 9 by 9 grid and 90 values, 9 are dropped, leaving 81.
        if (mapValue.Count > column * row)
        {
            for (int i = 0; i < column; i++)
            {
                mapValue.RemoveAt(0);
            }
        }
        for (int i = 0; i < mapValue.Count; i++)
        {
            switch (mapValue[i])
            {
                case 0:
                    tileLayerData.Add(TileType.None);
                    break;
                case 1:
                    // Even indices are dark and odd ones light, giving a checker pattern when
                    // column is odd.
                    tileLayerData.Add(i % 2 == 0 ? TileType.DarkTile : TileType.LightTile);
                    break;
                default:
                    break;
            }
        }
        if (mapValue.Count < row * column)
        {
            for (int i = mapValue.Count; i < row * column; i++)
            {
                tileLayerData.Add(TileType.None);
            }
        }
    }

    /// <summary>
    /// JSON配置读取关卡
    /// </summary>
    private void LoadLevel()
    {
        // Loads "Levels/{level}" as a TextAsset from Resources and returns quietly when it is
        // missing. Width sets column and height sets row. Tileset 0 maps each tile key to its
        // image file name up to the first dot. The layers named tile_layer and item_layer append
        // one type per data value, in order. Other layers are ignored.
        TextAsset asset = Resources.Load("Levels/" + level, typeof(TextAsset)) as TextAsset;
        if (asset == null)
        {
            return;
        }


        Dictionary<string, object> data = Json.Deserialize(asset.text) as Dictionary<string, object>;
        column = int.Parse(data["width"].ToString());
        row = int.Parse(data["height"].ToString());

        List<object> tilesets = (List<object>)data["tilesets"];
        Dictionary<string, object> tileD = (Dictionary<string, object>)tilesets[0];
        Dictionary<string, object> tiles = (Dictionary<string, object>)tileD["tiles"];
        foreach (KeyValuePair<string, object> pair in tiles)
        {
            Dictionary<string, object> value = (Dictionary<string, object>)pair.Value;
            string image = (string)value["image"];
            var images = image.Split(new string[] { "/" }, System.StringSplitOptions.None);
            var file = images[images.Length - 1];
            var removePngImages = file.Split(new string[] { "." }, System.StringSplitOptions.None);
            string name = removePngImages[0];
            // The first name stored for a key is kept.
            if (!names.ContainsKey(pair.Key))
            {
                names.Add(pair.Key, name);
            }
        }

        List<object> layers = (List<object>)data["layers"];
        foreach (object item in layers)
        {
            Dictionary<string, object> layer = (Dictionary<string, object>)item;
            List<object> channelData = (List<object>)layer["data"];
            string channel = (string)layer["name"];
            if (channel == "tile_layer")
            {
                foreach (object item2 in channelData)
                {
                    TileType tileType = DataToTileType(int.Parse(item2.ToString()));
                    tileLayerData.Add(tileType);
                }
            }
            else if (channel == "item_layer")
            {
                foreach (object item2 in channelData)
                {
                    ItemType itemType = DataToItemType(int.Parse(item2.ToString()));
                    itemLayerData.Add(itemType);
                }
            }
        }
    }

    /// <summary>
    /// 0 means an empty cell. Any other value is looked up as key - 1 in names, so value 3 reads
    /// names["2"]. A key missing from names throws KeyNotFoundException. Unmatched names give None.
    /// </summary>
    private TileType DataToTileType(int key)
    {
        if (key == 0)
        {
            return TileType.None;
        }
        switch (names[(key - 1).ToString()])
        {
            case "none_tile":
                return TileType.None;
            case "pass_through_tile":
                return TileType.PassThrough;
            case "light_tile":
                return TileType.LightTile;
            case "dark_tile":
                return TileType.DarkTile;
            default:
                return TileType.None;
        }
    }

    /// <summary>
    /// Uses the same key - 1 lookup as DataToTileType. Color names map to Cookie1 to Cookie6, and
    /// chocolate_1 to chocolate_6 map to their layer types. Any other name gives None.
    /// </summary>
    private ItemType DataToItemType(int key)
    {
        if (key == 0)
        {
            return ItemType.None;
        }
        switch (names[(key - 1).ToString()])
        {
            case "random_item":
                return ItemType.CookieRandom;
            case "rainbow":
                return ItemType.CookieRainbow;
            case "blue":
                return ItemType.Cookie1;
            case "green":
                return ItemType.Cookie2;
            case "orange":
                return ItemType.Cookie3;
            case "purple":
                return ItemType.Cookie4;
            case "red":
                return ItemType.Cookie5;
            case "yellow":
                return ItemType.Cookie6;
            case "yellow_bomb_breaker":
                return ItemType.Cookie6BombBreaker;
            case "chocolate_1":
                return ItemType.Chocolate1Layer;
            case "chocolate_2":
                return ItemType.Chocolate2Layer;
            case "chocolate_3":
                return ItemType.Chocolate3Layer;
            case "chocolate_4":
                return ItemType.Chocolate4Layer;
            case "chocolate_5":
                return ItemType.Chocolate5Layer;
            case "chocolate_6":
                return ItemType.Chocolate6Layer;
        }
        return ItemType.None;
    }

}
