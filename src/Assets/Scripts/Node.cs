/*
 * Holds one board cell with its layers and does the cell-level board work: tile checks,
 * neighbours, item creation, fall paths and colour runs. Rows grow downward, so i - 1 is the cell
 * above and j - 1 the cell to the left. Falling follows board.fromToNodeDict, which maps a portal
 * entrance to its exit. FallNext steps down through it and FallSource steps up, and the other
 * falling methods are built on those two steps. Every walk over cells stops after 100 steps.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// 棋盘上的一个格子（Prefabs/PlayScene/Node）：地板、物体、果冻、油、锁、脚垫、围栏
/// </summary>
public class Node : MonoBehaviour
{
    public Board board;
    public int i;
    public int j;
    public Item item;
    public TileType type;
    public Tile tile;
    public Jelly jelly;
    public Oil oil;
    public Lock lockScript;
    public Footcloth footcloth;
    public bool topBar;
    public bool bottomBar;
    public bool leftBar;
    public bool rightBar;

    private Transform cachedTransform;

    public Transform cacheTransform
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = transform;
            }
            return cachedTransform;
        }
    }

    #region tile

    public bool CanStoreItem()
    {
        // Only light and dark tiles hold items; PassThrough lets items fall through but not stop
        // there.
        return type == TileType.LightTile || type == TileType.DarkTile;
    }

    public bool CanGoThrough()
    {
        return CanStoreItem() || type == TileType.PassThrough;
    }

    public bool CanGoToMatching()
    {
        // True only for an item that is present, not falling, not being destroyed and matchable.
        return item != null && !item.destroying && !item.dropping && item.Matchable();
    }

    public Vector3 WorldPosition()
    {
        return cacheTransform.position;
    }

    public int OrderOnBoard()
    {
        int column = LevelLoader.Instance != null ? LevelLoader.Instance.column : 0;
        // Row-major index into the level data: with 9 columns, cell (2, 3) is 21. Without a
        // LevelLoader the column count is 0 and the index is just j.
        return i * column + j;
    }

    #endregion

    #region neighbours

    public Node TopNeighbor()
    {
        return board.GetNode(i - 1, j);
    }

    public Node BottomNeighbor()
    {
        return board.GetNode(i + 1, j);
    }

    public Node leftNeighbor()
    {
        return board.GetNode(i, j - 1);
    }

    public Node RightNeighbor()
    {
        return board.GetNode(i, j + 1);
    }

    #endregion

    #region items

    public void GenerateItem()
    {
        GenerateItem(ItemType.CookieRandom);
    }

    /// <summary>
    /// 在这个格子上立即生成物体（item 马上可用）；关卡里这个格子有同类型的数据（颜色、层数、蛋糕块、定时）时用它
    /// </summary>
    public void GenerateItem(ItemType itemType)
    {
        if (itemType == ItemType.None)
        {
            return;
        }
        // An old item already being destroyed is left to finish. Otherwise it is unlinked from
        // this node and destroyed, and item points at the new one at once.
        if (item != null && !item.destroying)
        {
            Item old = item;
            old.node = null;
            Object.Destroy(old.gameObject);
        }

        GameObject go = Instantiate(Resources.Load(Item.PrefabPath), cacheTransform) as GameObject;
        go.transform.localPosition = Vector3.zero;
        Item newItem = go.GetComponent<Item>();
        item = newItem;
        // The level's data for this cell applies to whatever type is created here; it is null when
        // there is none.
        newItem.Init(this, itemType, LevelItemData());
    }

    public void SpawnItemByList(List<ItemType> types)
    {
        if (types == null || types.Count == 0)
        {
            SpawnItemByRatioDict();
            return;
        }
        // Each listed type has the same chance; an empty or null list falls back to the level
        // ratios.
        SpawnItem(types[Random.Range(0, types.Count)], 0);
    }

    /// <summary>
    /// 生成点：按关卡的 radio 比例生成新物体（没有比例时随机颜色的饼干）
    /// </summary>
    public void SpawnItemByRatioDict()
    {
        List<ItemType> types = new List<ItemType>();
        List<int> weights = new List<int>();
        List<int> timers = new List<int>();
        int total = 0;
        if (LevelLoader.Instance != null)
        {
            foreach (KeyValuePair<string, int> kv in LevelLoader.Instance.ratioDict)
            {
                ItemType t;
                int timer = 0;
                // Keys map through Configure.ratioConfigItemTypeDict first. Otherwise
                // radio_bomb_timer_N gives a timebomb with timer N, and radio_move_stone_2 gives a
                // two-layer coconut. Unknown keys, types mapped to None and weights of zero or
                // less are left out.
                if (Configure.ratioConfigItemTypeDict.TryGetValue(kv.Key, out t))
                {
                    if (t == ItemType.None)
                    {
                        continue;
                    }
                }
                else if (kv.Key.StartsWith("radio_bomb_timer_") && int.TryParse(kv.Key.Substring("radio_bomb_timer_".Length), out timer))
                {
                    t = ItemType.Timebomb;
                }
                else if (kv.Key == "radio_move_stone_2")
                {
                    t = ItemType.Coconut2Layer;
                }
                else
                {
                    continue;
                }
                if (kv.Value <= 0)
                {
                    continue;
                }
                types.Add(t);
                weights.Add(kv.Value);
                timers.Add(timer);
                total += kv.Value;
            }
        }
        // With no usable ratio, or no LevelLoader, a random cookie is spawned.
        if (total <= 0)
        {
            SpawnItem(ItemType.CookieRandom, 0);
            return;
        }
        // Weighted pick: with weights 6 and 4, a pick of 0–5 selects the first. A pick of 6–9
        // drops to 0–3 after subtracting 6 and selects the second.
        int pick = Random.Range(0, total);
        for (int k = 0; k < types.Count; k++)
        {
            if (pick < weights[k])
            {
                SpawnItem(types[k], timers[k]);
                return;
            }
            pick -= weights[k];
        }
        SpawnItem(types[types.Count - 1], timers[types.Count - 1]);
    }

    // 在生成点上方一格生成，落到这里，经过生成点时显示
    private void SpawnItem(ItemType itemType, int timer)
    {
        GenerateItem(itemType);
        if (item == null)
        {
            return;
        }
        // 比例里的特效只代表种类（Cookie1RowBreaker 等），颜色随机
        if (item.IsBreaker())
        {
            item.ChangeColor(Item.RandomColor());
        }
        // Only a timer-keyed ratio sets a timer; 0 keeps the item's own timer.
        if (timer > 0 && item.IsTimebomb())
        {
            item.timebombNumber = timer;
        }
        item.transform.position = WorldPosition() + Vector3.up * board.NodeSize();
        item.spawnPoint = WorldPosition();
        item.Drop();
    }

    private ItemData LevelItemData()
    {
        var loader = LevelLoader.Instance;
        int order = OrderOnBoard();
        // Returns null when there is no loader or the index falls outside the level's item data.
        if (loader == null || order < 0 || order >= loader.itemDetailedInfomation.Count)
        {
            return null;
        }
        return loader.itemDetailedInfomation[order];
    }

    #endregion

    #region falling

    /// <summary>
    /// 这个格子的物体能继续往下掉（DropFromTop 用）
    /// </summary>
    public bool CanMove()
    {
        if (item == null || item.destroying || !item.Movable())
        {
            return false;
        }
        // The lists are scratch buffers; only whether a target exists matters here.
        return FallTarget(new List<Vector3>(), new List<bool>()) != null;
    }

    public void DropDown()
    {
        if (item != null)
        {
            item.FillDown();
        }
    }

    /// <summary>
    /// 最近的上方来源格子（或传送门入口），它的物体能掉到这里；没有返回 null
    /// </summary>
    public Node GetSourceNode()
    {
        // Walks upward, and the first cell holding an item decides: its item must be movable. A
        // cell that is neither storable nor PassThrough, or running out of sources, gives null.
        Node cur = FallSource(this);
        for (int guard = 0; cur != null && guard < 100; guard++)
        {
            if (cur.item != null)
            {
                return cur.item.Movable() ? cur : null;
            }
            if (!cur.CanGoThrough())
            {
                return null;
            }
            cur = FallSource(cur);
        }
        return null;
    }

    /// <summary>
    /// 从这里往上到来源格子（不含）的路径
    /// </summary>
    public List<Vector3> GetMovePath()
    {
        List<Vector3> path = new List<Vector3>();
        Node source = GetSourceNode();
        Node cur = this;
        // Collects this cell and each cell above it up to the source. With no source, the walk
        // runs until FallSource returns null.
        for (int guard = 0; cur != null && cur != source && guard < 100; guard++)
        {
            path.Add(cur.WorldPosition());
            cur = FallSource(cur);
        }
        return path;
    }

    /// <summary>
    /// 从这个格子往下掉能到的最低空格（竖直：穿过可穿越的格子和传送门；竖直不通时斜下方没有来源的空格）。
    /// path/jumps 收集经过的位置（jumps：经过传送门直接跳过去）
    /// </summary>
    internal Node FallTarget(List<Vector3> path, List<bool> jumps)
    {
        // Straight down is preferred; diagonal moves are tried only when nothing below is
        // reachable.
        Node best = FallVertical(this, path, jumps);
        if (best != null)
        {
            return best;
        }
        // side -1 comes first, so the lower-left cell is tried before the lower-right.
        for (int side = -1; side <= 1; side += 2)
        {
            Node diagonal = board.GetNode(i + 1, j + side);
            // The diagonal must be an empty storable cell with no supply from straight above,
            // since that supply would fill it.
            if (diagonal == null || !diagonal.CanStoreItem() || diagonal.item != null || diagonal.HasVerticalSupply())
            {
                continue;
            }
            Node beside = board.GetNode(i, j + side);
            // The diagonal on this side is also skipped when the cell beside this one holds a
            // movable item.
            if (beside != null && beside.item != null && beside.item.Movable())
            {
                continue;
            }
            path.Add(diagonal.WorldPosition());
            jumps.Add(false);
            Node below = FallVertical(diagonal, path, jumps);
            // After the diagonal step the item keeps falling straight down; if it cannot, the
            // diagonal cell itself is the target.
            return below != null ? below : diagonal;
        }
        return null;
    }

    private Node FallVertical(Node start, List<Vector3> path, List<bool> jumps)
    {
        Node cur = start;
        Node best = null;
        // bestCount is the path length at the last landing cell found. It starts at the current
        // length, so nothing added here is kept if no landing is found.
        int bestCount = path.Count;
        for (int guard = 0; guard < 100; guard++)
        {
            bool jump;
            Node next = FallNext(cur, out jump);
            if (next == null)
            {
                break;
            }
            if (next.CanStoreItem())
            {
                if (next.item != null)
                {
                    break;
                }
                path.Add(next.WorldPosition());
                jumps.Add(jump);
                best = next;
                bestCount = path.Count;
            }
            else if (next.type == TileType.PassThrough && next.item == null)
            {
                // An empty PassThrough cell is crossed and recorded, but the item cannot stop
                // there.
                path.Add(next.WorldPosition());
                jumps.Add(jump);
            }
            else
            {
                break;
            }
            cur = next;
        }
        // Positions past the last landing are trimmed. Example: below are PassThrough, an empty
        // LightTile, PassThrough, then a wall. Three positions are added, the third is removed,
        // and the LightTile is returned.
        if (path.Count > bestCount)
        {
            path.RemoveRange(bestCount, path.Count - bestCount);
            jumps.RemoveRange(bestCount, jumps.Count - bestCount);
        }
        return best;
    }

    /// <summary>
    /// 竖直方向上有物体会掉下来（上方有可移动的物体，或者能走到生成点）
    /// </summary>
    internal bool HasVerticalSupply()
    {
        Node cur = this;
        for (int guard = 0; cur != null && guard < 100; guard++)
        {
            if (cur != this)
            {
                if (!cur.CanGoThrough())
                {
                    return false;
                }
                // The first live item above decides: a movable one means supply, and an immovable
                // one blocks it. Items being destroyed are looked past.
                if (cur.item != null && !cur.item.destroying)
                {
                    return cur.item.Movable();
                }
            }
            // Reaching a spawner along an open column means new items will arrive, including when
            // this cell is itself the spawner.
            if (cur.CanStoreItem() && cur.tile != null && cur.tile.IsSpawner)
            {
                return true;
            }
            cur = FallSource(cur);
        }
        return false;
    }

    // 物体从 n 往下掉到的格子：传送门入口掉到出口，否则下方格子
    private Node FallNext(Node n, out bool jump)
    {
        Node to;
        // A portal entrance sends its item straight to the exit, and jump marks that step.
        if (board.fromToNodeDict.TryGetValue(n, out to) && to != null)
        {
            jump = true;
            return to;
        }
        jump = false;
        return n.BottomNeighbor();
    }

    // 掉到 n 的物体来自的格子：传送门出口来自入口，否则上方格子（上方是传送门入口时没有）
    private Node FallSource(Node n)
    {
        foreach (KeyValuePair<Node, Node> kv in board.fromToNodeDict)
        {
            if (kv.Value == n)
            {
                return kv.Key;
            }
        }
        Node up = n.TopNeighbor();
        // An item above a portal entrance goes into the portal instead, so nothing reaches n from
        // above.
        if (up != null && board.fromToNodeDict.ContainsKey(up))
        {
            return null;
        }
        return up;
    }

    #endregion

    #region matching

    /// <summary>
    /// 经过这个格子的同色连线（Colum 只看竖、None 横竖两个方向）；不够 matches 个时返回空列表
    /// </summary>
    public List<Item> FindMatches(FindDirection direction = FindDirection.None, int matches = 3)
    {
        // Only the None direction includes the row; any other direction checks the column alone.
        return Lines(direction == FindDirection.None, matches, MatchFilter.Any);
    }

    /// <summary>
    /// 5 连（彩虹），按连线顺序
    /// </summary>
    public List<Item> GetMatchesSame()
    {
        return LongRun(5);
    }

    /// <summary>
    /// L/T/十字（炸弹）：这个格子是横竖两条 3 连的交点
    /// </summary>
    public List<Item> GetMatchesBomb()
    {
        // Both runs pass through this cell, and AddNew keeps the shared item once. Example: a row
        // of 3 crossing a column of 3 here gives 5 items.
        List<Item> row = Run(true, MatchFilter.Combine);
        if (row.Count < 3)
        {
            return null;
        }
        List<Item> column = Run(false, MatchFilter.Combine);
        if (column.Count < 3)
        {
            return null;
        }
        List<Item> result = new List<Item>(row);
        AddNew(result, column);
        return result;
    }

    /// <summary>
    /// 4 连（横/竖特效）
    /// </summary>
    public List<Item> GetMatchesColRow()
    {
        return LongRun(4);
    }

    /// <summary>
    /// 普通 3 连（跳过本轮已经要组合或要消除的）
    /// </summary>
    public List<Item> GetMatchesNormal()
    {
        List<Item> result = Lines(true, 3, MatchFilter.Normal);
        // Returns null rather than an empty list when nothing matches.
        return result.Count > 0 ? result : null;
    }

    // 经过这个格子的横线（withRow 时）和竖线里至少 matches 个的，合在一起
    private List<Item> Lines(bool withRow, int matches, MatchFilter filter)
    {
        List<Item> result = new List<Item>();
        if (withRow)
        {
            List<Item> row = Run(true, filter);
            if (row.Count >= matches)
            {
                // Row items come first, then column items not already present, so the crossing
                // item appears once.
                result.AddRange(row);
            }
        }
        List<Item> column = Run(false, filter);
        if (column.Count >= matches)
        {
            AddNew(result, column);
        }
        return result;
    }

    // 横或竖（先看横）至少 length 个的连线，没有时为 null
    private List<Item> LongRun(int length)
    {
        // A long enough row is returned before the column is checked.
        List<Item> row = Run(true, MatchFilter.Combine);
        if (row.Count >= length)
        {
            return row;
        }
        List<Item> column = Run(false, MatchFilter.Combine);
        if (column.Count >= length)
        {
            return column;
        }
        return null;
    }

    // 把 items 里 list 还没有的加到 list 后面
    private static void AddNew(List<Item> list, List<Item> items)
    {
        foreach (Item it in items)
        {
            if (!list.Contains(it))
            {
                list.Add(it);
            }
        }
    }

    /// <summary>
    /// Any accepts every matchable item. Combine also rejects items marked toBeCombine, and Normal
    /// also rejects items marked toBeDestroy.
    /// </summary>
    private enum MatchFilter
    {
        Any,
        Combine,
        Normal,
    }

    private static bool CanMatch(Item it, MatchFilter filter)
    {
        // Items that are falling, being destroyed, not matchable or with a colour of 0 or less
        // never match.
        if (it == null || it.destroying || it.dropping || !it.Matchable() || it.color <= 0)
        {
            return false;
        }
        if (filter != MatchFilter.Any && it.toBeCombine)
        {
            return false;
        }
        if (filter == MatchFilter.Normal && it.toBeDestroy)
        {
            return false;
        }
        return true;
    }

    // 经过这个格子的同色连续物体，从左到右 / 从上到下
    private List<Item> Run(bool horizontal, MatchFilter filter)
    {
        List<Item> list = new List<Item>();
        if (!CanMatch(item, filter))
        {
            return list;
        }
        int c = item.color;
        // Cells to the left or above are gathered outward and then reversed, so the run reads left
        // to right or top to bottom. Example: same colour at columns 1–4 with this cell at 3 gives
        // [2, 1], reversed to [1, 2], then 3 and 4.
        List<Item> before = new List<Item>();
        Node n = this;
        for (int guard = 0; guard < 100; guard++)
        {
            n = horizontal ? n.leftNeighbor() : n.TopNeighbor();
            if (n == null || !CanMatch(n.item, filter) || n.item.color != c)
            {
                break;
            }
            before.Add(n.item);
        }
        before.Reverse();
        list.AddRange(before);
        list.Add(item);
        n = this;
        for (int guard = 0; guard < 100; guard++)
        {
            n = horizontal ? n.RightNeighbor() : n.BottomNeighbor();
            if (n == null || !CanMatch(n.item, filter) || n.item.color != c)
            {
                break;
            }
            list.Add(n.item);
        }
        return list;
    }

    #endregion

    #region layers

    /// <summary>
    /// 在这里铺上脚垫（没有的话），脚垫目标减一
    /// </summary>
    public void FootclothSpread()
    {
        // Only one footcloth goes on each cell, and only on storable cells.
        if (footcloth != null || !CanStoreItem())
        {
            return;
        }
        GameObject go = Instantiate(Resources.Load(Configure.FootclothPrefab), cacheTransform) as GameObject;
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<SpriteRenderer>().sortingOrder = 2;
        footcloth = go.AddComponent<Footcloth>();

        GameTarget cur = LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Footcloth);
        // The footcloth target drops once per new footcloth and never goes below 0; the target UI
        // is refreshed either way.
        if (cur != null && cur.amount > 0)
        {
            cur.amount--;
        }
        board.targetUI.UpdateTargetAmount();
    }

    /// <summary>
    /// 打一下这里的果冻
    /// </summary>
    public void JellyExplode()
    {
        if (jelly != null)
        {
            jelly.Hit();
        }
    }

    #endregion
}
