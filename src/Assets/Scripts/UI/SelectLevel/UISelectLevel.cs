/*
 * Sets up the level select screen. On Start it picks the big and small group to show: after
 * returning from a level it restores them from GameDataManager, and on first entry it works them
 * out from the player's progress. It then fills the scroll content with one item per level and
 * starts the menu music.
 */
using UnityEngine;

/// <summary>
/// 选关界面：每一关一个 UILevelItem2
/// </summary>
public class UISelectLevel : MonoBehaviour
{
    // 一大组、一小组的关卡数
    private const int LevelCountPerGroup = 20;
    private const int LevelCountPerSmallGroup = 5;

    /// <summary>
    /// 关卡项预制件
    /// </summary>
    public GameObject levelItemPrefab;

    /// <summary>
    /// 关卡容器（滚动内容）
    /// </summary>
    public GameObject levelGroupContent;

    /// <summary>
    /// 当前大组的索引
    /// </summary>
    public int CurLevelGroupIndex { get; private set; }

    /// <summary>
    /// 当前小组的索引
    /// </summary>
    public int CurSmallGroupIndex { get; private set; }

    /// <summary>
    /// 小组滚动的位置
    /// </summary>
    public Vector3 SmallLevelGroupContentLocalPosition { get; private set; }

    private void Start()
    {
        GameDataManager gameDataManager = GameDataManager.Instance;

        // A negative big group index means no saved position, so the screen was not entered from a
        // level.
        if (gameDataManager.bigLevelGroupIndex >= 0)
        {
            // 从关卡返回：恢复上次的组和滚动位置
            CurLevelGroupIndex = gameDataManager.bigLevelGroupIndex;
            CurSmallGroupIndex = gameDataManager.smallLevelGroupIndex;
            SmallLevelGroupContentLocalPosition = gameDataManager.smallLevelGroupContentLocalPosition;
            levelGroupContent.GetComponent<RectTransform>().localPosition = gameDataManager.bigLevelGroupContentLocalPosition;
        }
        else
        {
            // 第一次进入：定位到当前等级所在的组
            int index = Mathf.Max(0, Mathf.Min(gameDataManager.LevelProgress, gameDataManager.totalLevelNum) - 1);
            // Example with LevelProgress 47 and 100 levels: index 46, big group 46 / 20 = 2, small
            // group (46 % 20) / 5 = 6 / 5 = 1. A progress of 0 clamps to index 0.
            CurLevelGroupIndex = index / LevelCountPerGroup;
            CurSmallGroupIndex = index % LevelCountPerGroup / LevelCountPerSmallGroup;
            SmallLevelGroupContentLocalPosition = Vector3.zero;
        }

        // Levels are numbered from 1, and each item gets its number through UILevelItem2.Set.
        for (int level = 1; level <= gameDataManager.totalLevelNum; level++)
        {
            GameObject item = Instantiate(levelItemPrefab, levelGroupContent.transform);
            item.name = "Level" + level;
            item.GetComponent<UILevelItem2>().Set(level);
        }

        AudioManager.Instance.PlayBGMMenu();
    }
}
