/*
 * Builds the board's tile, item, mask, movable-oil, portal and cake data from
 * LevelLoader.Instance, answers grid queries, and runs the rainbow item's effects. Nodes live in
 * one flat list where cell (i, j) is at index i * column + j, and every level list read here uses
 * that same order. GenerateTileLayer has to run before GenerateTileBoard, because it assigns each
 * node's tile. GenerateItemLayer creates the items before it adds movable oil, because the oil is
 * attached to those items. The rainbow coroutine shares changeItemsList and the inRainbowDestroy
 * flag with the rest of the board.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using System;
using System.Linq.Expressions;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using Object = UnityEngine.Object;

public partial class Board : MonoBehaviour
{
    #region GENERATE BOARD
    /// <summary>
    /// Walks every cell in row-major order. For each node that can hold an item, it creates the
    /// item from the level data at the same flat index and centers a Mask prefab under that node.
    /// </summary>
    private void GenerateItemLayer()
    {
        int row = LevelLoader.Instance.row;
        int column = LevelLoader.Instance.column;

        List<ItemType> itemLayerData = LevelLoader.Instance.itemLayerData;
        List<ItemData> itemDetailedInfomation = LevelLoader.Instance.itemDetailedInfomation;

        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                // Example: with 9 columns, cell (2, 3) maps to flat index 21 in both nodes and
                // itemLayerData.
                int tileType = this.NodeOrder(i, j);
                if (this.nodes[tileType].CanStoreItem())
                {
                    this.nodes[tileType].GenerateItem(itemLayerData[tileType]);
                    // 遮罩
                    GameObject goMask = Instantiate(Resources.Load("Prefabs/PlayScene/Mask"), nodes[tileType].transform) as GameObject;
                    goMask.name = "Mask";
                    goMask.transform.localPosition = Vector3.zero;
                }
            }
        }
        // Oil is added after every item exists, because GenerateMovableOilLayer reads
        // nodes[count].item.
        this.GenerateMovableOilLayer();
    }

    /// <summary>
    /// Reads itemDetailedInfomation by position, so entry count must line up with node index count.
    /// Entries with no movableOil, or with layerNumber 0, are skipped. So are nodes that ended up
    /// with no item.
    /// </summary>
    private void GenerateMovableOilLayer()
    {
        int row = LevelLoader.Instance.row;
        int column = LevelLoader.Instance.column;

        List<ItemType> itemLayerData = LevelLoader.Instance.itemLayerData;
        List<ItemData> itemDetailedInfomation = LevelLoader.Instance.itemDetailedInfomation;

        for (int count = 0; count < itemDetailedInfomation.Count; count++)
        {
            if (itemDetailedInfomation[count].movableOil != null && itemDetailedInfomation[count].movableOil.layerNumber != 0)
            {
                Item item = nodes[count].item;
                if (item != null)
                {
                    // The sprite path ends in the layer number, so layer 2 loads
                    // "Textures/symbol/moveoil2". It is parented to the item, so it moves with the
                    // item.
                    GameObject goMoveOil = ResourceManager.CreateSprite("Textures/symbol/moveoil" + itemDetailedInfomation[count].movableOil.layerNumber, item.transform, 4);
                    MovableOil moveOil = goMoveOil.AddComponent<MovableOil>();
                    moveOil.layerNumber = itemDetailedInfomation[count].movableOil.layerNumber;
                    // The back-reference lets later item logic reach its oil component.
                    item.movableOil = moveOil;
                }
            }
        }
    }

    /// <summary>
    /// Turns each fromToDict pair into a portal link. Key and value components are passed to
    /// GetNode as (row, column). A pair is dropped if either end is off the board or can't store an
    /// item. After the portals, this builds the cakes and keeps only the Cat-type targets as
    /// collectable targets.
    /// </summary>
    public void InitProperties()
    {
        foreach (KeyValuePair<Vector2, Vector2> item in this.LevelLoader.fromToDict)
        {
            Node fromNode = GetNode((int)item.Key.x, (int)item.Key.y);
            Node toNode = GetNode((int)item.Value.x, (int)item.Value.y);
            if (fromNode == null || !fromNode.CanStoreItem() || toNode == null || !toNode.CanStoreItem())
            {
                continue;
            }
            // The same offset puts the entry effect below the source node's center and the exit
            // effect above the destination node's center.
            float radius = 0.62f;
            ParticleManager.Instance.SpawnParticle("Effects/Common/effect_chuansongmen", -Vector3.up * radius, fromNode.transform, 5f);
            ParticleManager.Instance.SpawnParticle("Effects/Common/effect_chuansongmen1", Vector3.up * radius, toNode.transform, 5f);
            // Dictionary.Add throws if fromNode is already a key, so two pairs that share a source
            // cell can't both be added.
            fromToNodeDict.Add(fromNode, toNode);
        }

        this.InitCakeData();
        this.collectableTargets= LevelLoader.Instance.gameTargetData.FindAll(a=>a.type==TargetType.Cat);
    }

    /// <summary>
    /// 生成蛋糕
    /// </summary>
    private void InitCakeData()
    {
        int cakeIndex = 0;
        List<ItemData> itemList = LevelLoader.Instance.itemDetailedInfomation.FindAll(a => a.type == ItemType.Cake && a.cakeIndex == cakeIndex);

        while (!Util.IsNullOrEmpty(itemList))
        {
            List<Node> nodeList = new List<Node>();
            for (int i = 0; i < itemList.Count; i++)
            {
                // IndexOf finds the entry's position in the full list, and that position doubles
                // as the node index.
                Item item = nodes[LevelLoader.Instance.itemDetailedInfomation.IndexOf(itemList[i])].item;
                if (item == null) continue;
                nodeList.Add(item.node);
            }
            // A cake group with no surviving items ends the scan, so later indices are never read.
            if (nodeList.Count == 0)
                break;

            cakeIndexDict.Add(cakeIndex, new Cake(cakeIndex, nodeList));

            cakeIndex++;
            itemList = LevelLoader.Instance.itemDetailedInfomation.FindAll(a => a.type == ItemType.Cake && a.cakeIndex == cakeIndex);
        }
    }

    /// <summary>
    /// Rerolls the colors of random-origin items inside any run of three or more until no run
    /// remains, for at most 100 passes. A pass rerolls first and checks afterwards, so an empty
    /// starting match list still runs one pass that changes nothing. It also stops early when
    /// exactly one group remains and it holds a butterfly or a timebomb whose origin type isn't
    /// CookieRandom.
    /// </summary>
    private void GenerateNoMatches()
    {
        int tryTimes = 0;
        List<List<Item>> matches = this.GetMatches(FindDirection.None, 3);

        do
        {
            tryTimes++;
            foreach (List<Item> matchlist in matches)
            {
                foreach (Item item in matchlist)
                {
                    if (item != null)
                    {
                        // Only items whose origin type is CookieRandom get a new color.
                        // Fixed-color items keep theirs, so some matches can't be broken.
                        if (item.OriginCookieType() == ItemType.CookieRandom || (item.OriginCookieType() == ItemType.CookieRandom && item.IsTimebomb()))
                        {
                            item.GenerateColor();
                        }
                    }
                }
            }
            matches = this.GetMatches(FindDirection.None, 3);
            if (matches.Count == 1)
            {
                if (matches[0].FindAll((Item a) => a.IsButterfly() || (a.IsTimebomb() && a.OriginCookieType() != ItemType.CookieRandom)).Count > 0)
                {
                    break;
                }
            }
            // The cap bounds setup time. A board that still has matches after 100 passes is kept
            // as it is.
            if (tryTimes >= 100)
            {
                break;
            }
        }
        while (matches.Count > 0);
    }

    /// <summary>
    /// 生成Tile地板
    /// </summary>
    private void GenerateTileBoard()
    {
        int row = LevelLoader.Instance.row;
        int column = LevelLoader.Instance.column;

        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                int tileType = i * column + j;
                nodes[tileType].tile.SetBoard();
            }
        }
    }

    /// <summary>
    /// Creates a tile prefab for every cell and links the tile and the node in both directions.
    /// None and PassThrough share the NoneTile prefab, but node.type and tile.type still keep them
    /// apart.
    /// </summary>
    private void GenerateTileLayer()
    {
        int row = LevelLoader.Instance.row;
        int column = LevelLoader.Instance.column;

        List<TileType> tileLayerData = LevelLoader.Instance.tileLayerData;
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                int tileType = i * column + j;
                GameObject tilePrefab = null;
                // Only these four values yield a prefab, and the lines below need one.
                switch (tileLayerData[tileType])
                {
                    case TileType.None:
                        tilePrefab = Instantiate(Resources.Load("Prefabs/PlayScene/TileLayer/NoneTile"), nodes[tileType].gameObject.transform) as GameObject;
                        break;
                    case TileType.PassThrough:
                        tilePrefab = Instantiate(Resources.Load("Prefabs/PlayScene/TileLayer/NoneTile"), nodes[tileType].gameObject.transform) as GameObject;
                        break;
                    case TileType.LightTile:
                        tilePrefab = Instantiate(Resources.Load("Prefabs/PlayScene/TileLayer/LightTile"), nodes[tileType].gameObject.transform) as GameObject;
                        break;
                    case TileType.DarkTile:
                        tilePrefab = Instantiate(Resources.Load("Prefabs/PlayScene/TileLayer/DarkTile"), nodes[tileType].gameObject.transform) as GameObject;
                        break;
                }

                tilePrefab.transform.localPosition = Vector3.zero;
                nodes[tileType].type = tileLayerData[tileType];
                nodes[tileType].tile = tilePrefab.GetComponent<Tile>();

                tilePrefab.GetComponent<Tile>().node = nodes[tileType];
                tilePrefab.GetComponent<Tile>().type = tileLayerData[tileType];
                if (tilePrefab.GetComponent<SpriteRenderer>())
                {
                    SpriteRenderer sp = tilePrefab.GetComponent<SpriteRenderer>();
                    // Puts tiles at order 0 on the Default sorting layer.
                    sp.sortingLayerName = "Default";
                    sp.sortingOrder = 0;
                }
                // spawnerTileData holds flat indices, so a tile is marked as a spawner when its
                // own index is listed.
                if (LevelLoader.Instance.spawnerTileData.Contains(tileType))
                {
                    tilePrefab.GetComponent<Tile>().IsSpawner = true;
                }
            }
        }
    }
    #endregion

    #region GETTERS
    /// <summary>
    /// Returns one entry per non-null node, and an entry is null when that node is empty. Its
    /// length therefore counts nodes, not items.
    /// </summary>
    public List<Item> GetListItem()
    {
        List<Item> nodeItemList = new List<Item>();
        foreach (Node node in this.nodes)
        {
            if (node != null)
            {
                nodeItemList.Add(node.item);
            }
        }
        return nodeItemList;
    }

    public List<Node> GetNodes()
    {
        return this.nodes;
    }

    /// <summary>
    /// Swaps both links: node to item and item to node. SetParent keeps world positions by default,
    /// so the items don't move on screen here.
    /// </summary>
    private void SwapItem(Item item1, Item item2)
    {
        (item1.node.item, item2.node.item) = (item2, item1);
        (item1.node, item2.node) = (item2.node, item1.node);
        item1.transform.SetParent(item1.node.transform);
        item2.transform.SetParent(item2.node.transform);
    }

    /// <summary>
    /// Returns the movable, non-monster item directly above. If the node above can't store items
    /// but still holds one, it repeats the search from that item. Otherwise it returns null.
    /// </summary>
    private Item GetCanSwapUpperItem(Item monster)
    {
        Node upNode = monster.node.TopNeighbor();
        if (upNode != null && upNode.item != null && upNode.item.Movable() && !upNode.item.IsMonster())
        {
            return upNode.item;
        }

        if (upNode != null && !upNode.CanStoreItem() && upNode.item != null) // 上端是自动落空，继续向上寻找
        {
            return GetCanSwapUpperItem(upNode.item);
        }
        return null;
    }

    /// <summary>
    /// Lists the column from top to bottom, one entry per existing node, including null entries for
    /// empty nodes.
    /// </summary>
    public List<Item> ColumnItems(int column)
    {
        List<Item> itemList = new List<Item>();
        int row = LevelLoader.Instance.row;

        for (int i = 0; i < row; i++)
        {
            if (this.GetNode(i, column) != null)
            {
                itemList.Add(this.GetNode(i, column).item);
            }
        }
        return itemList;
    }

    public List<Node> GetColumnNodes(int column)
    {
        List<Node> nodeList = new List<Node>();
        int row = LevelLoader.Instance.row;

        for (int i = 0; i < row; i++)
        {
            if (this.GetNode(i, column) != null)
            {
                nodeList.Add(this.GetNode(i, column));
            }
        }
        return nodeList;
    }

    /// <summary>
    /// The for loop declares both the column count and the index j in its initializer.
    /// </summary>
    public List<Item> RowItems(int row)
    {
        List<Item> itemList = new List<Item>();
        for (int column = LevelLoader.Instance.column, j = 0; j < column; j++)
        {
            if (this.GetNode(row, j) != null)
            {
                itemList.Add(this.GetNode(row, j).item);
            }
        }
        return itemList;
    }

    public List<Node> GetRowNodes(int row)
    {
        List<Node> nodeList = new List<Node>();
        for (int column = LevelLoader.Instance.column, j = 0; j < column; j++)
        {
            if (this.GetNode(row, j) != null)
            {
                nodeList.Add(this.GetNode(row, j));
            }
        }
        return nodeList;
    }

    /// <summary>
    /// Takes the 3x3 block around the node, the node itself included. GetNode clips it at the
    /// edges, so a corner node yields 4 entries.
    /// </summary>
    public List<Item> AroundItems(Node node)
    {
        List<Item> around = new List<Item>();
        for (int i = node.i - 1; i <= node.i + 1; i++)
        {
            for (int j = node.j - 1; j <= node.j + 1; j++)
            {
                if (this.GetNode(i, j) != null)
                {
                    around.Add(this.GetNode(i, j).item);
                }
            }
        }
        return around;
    }

    public List<Node> GetAroundNodes(Node node)
    {
        List<Node> nodeList = new List<Node>();
        for (int i = node.i - 1; i <= node.i + 1; i++)
        {
            for (int j = node.j - 1; j <= node.j + 1; j++)
            {
                if (this.GetNode(i, j) != null)
                {
                    nodeList.Add(this.GetNode(i, j));
                }
            }
        }
        return nodeList;
    }

    /// <summary>
    /// Collects the nodes within Manhattan distance radius. The row span narrows by one on each
    /// side for every row away from the center. Radius 1 gives 5 nodes, radius 2 gives 13, fewer at
    /// the edges.
    /// </summary>
    public List<Node> GetDiamondNodes(Node node, int radius)
    {
        List<Node> nodeList = new List<Node>();
        for (int i = node.i - radius; i <= node.i + radius; i++)
        {
            for (int j = node.j - (radius - Mathf.Abs(node.i - i)); j <= node.j + (radius - Mathf.Abs(node.i - i)); j++)
            {
                if (this.GetNode(i, j) != null)
                {
                    nodeList.Add(this.GetNode(i, j));
                }
            }
        }
        return nodeList;
    }

    /// <summary>
    /// Steps down the column from row i and returns the world position of the first item it finds.
    /// It returns Vector3.zero once it passes the bottom row.
    /// </summary>
    private Vector3 ColumnFirstItemPosition(int i, int j)
    {
        Node node = this.GetNode(i, j);
        if (node != null)
        {
            Item item = node.item;
            if (item != null)
            {
                return item.gameObject.transform.position;
            }
            return this.ColumnFirstItemPosition(i + 1, j);
        }

        return Vector3.zero;
    }
    #endregion

    public float NodeSize()
    {
        return this.nodeSize;
    }

    public void SetItemsToBeCombine(List<Item> items)
    {
        foreach (Item item in items)
        {
            item.toBeCombine = true;
        }
    }

    /// <summary>
    /// Pulls the source node's item into this node, so the source must hold an item. The path comes
    /// from node.GetMovePath, gets the source's grid position appended when needed, and is reversed
    /// before use. A drop path is stored only when it has more than one point. Drop targets and new
    /// items are then refreshed.
    /// </summary>
    public void GetSourceNodeRecurity(Node node)
    {
        Node srcNode = node.GetSourceNode();
        if (srcNode == null)
        {
            return;
        }

        Vector3 firstSrcNodePos = ColumnFirstItemPosition(0, srcNode.j);
        List<Vector3> path = node.GetMovePath();
        // The grid point is added only when the source node isn't placed exactly there.
        if (srcNode.transform.position != NodeLocalPosition(srcNode.i, srcNode.j))
        {
            path.Add(NodeLocalPosition(srcNode.i, srcNode.j));
        }

        node.item = srcNode.item;
        node.item.gameObject.transform.SetParent(node.gameObject.transform);
        node.item.node = node;
        srcNode.item = null;

        if (path.Count > 1)
        {
            path.Reverse();
            node.item.dropPath = path;
        }
        SetDropTargets();

        GenerateNewItems(Vector3.zero);
    }

    /// <summary>
    /// Counts each timebomb with a positive number down by one. Bombs already at 0 stay at 0. Its
    /// digit sprite is then swapped, so 3 becomes 2 and loads "Textures/symbol/num2".
    /// </summary>
    public void UpdateTimebomb()
    {
        for (int j = 0; j < this.nodes.Count; ++j)
        {
            var node = nodes[j];
            if (node == null || node.item == null || node.item.type != ItemType.Timebomb)
            {
                continue;
            }

            if (node.item.timebombNumber <= 0) continue;

            node.item.timebombNumber--;

            // The digit renderer has to sit three children deep, each time at child index 0.
            SpriteRenderer sp = node.item.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
            sp.sprite = Resources.Load<GameObject>("Textures/symbol/num" + node.item.timebombNumber).GetComponent<SpriteRenderer>().sprite;
        }
    }

    private int NodeOrder(int i, int j)
    {
        int column = LevelLoader.Instance.column;
        return i * column + j;
    }
    /// <summary>
    /// Returns null for any cell off the board. The neighborhood and row/column queries rely on
    /// this to clip at the edges.
    /// </summary>
    public Node GetNode(int row, int column)
    {
        if (row < 0 || row >= LevelLoader.Instance.row || column < 0 || column >= LevelLoader.Instance.column)
        {
            return null;
        }
        return nodes[row * LevelLoader.Instance.column + column];
    }

    /// <summary>
    /// Centers the grid on the origin, with rows going downward. Example: 9x9 with nodeSize 1 gives
    /// a start of (-4, 4). Node (0, 0) sits at (-4, 4) and node (8, 8) at (4, -4).
    /// </summary>
    public Vector3 NodeLocalPosition(int i, int j)
    {
        float w = this.nodeSize;
        float h = this.nodeSize;
        int row = LevelLoader.Instance.row;
        int column = LevelLoader.Instance.column;
        Vector3 startPos = Vector3.zero;
        startPos = new Vector3(-(column - 1) * w / 2, (row - 1) * h / 2, 0);
        float positionX = startPos.x + j * w;
        float positionY = startPos.y - i * h;
        return new Vector3(positionX, positionY, 0);
    }

    /// <summary>
    /// 棒棒糖道具
    /// </summary>
    public void ChangeBoardCookiesType(ItemType changeTo, int color)
    {
        foreach (Node node in nodes)
        {
            if (node != null && node.item != null && node.item.IsCookie() && node.item.color == color)
            {
                changeItemsList.Add(node.item);
                node.item.ChangeType(changeTo);
            }
        }
    }

    /// <summary>
    /// Checks the flag before starting, so a rainbow already being destroyed doesn't start a second
    /// run.
    /// </summary>
    public void RainbowWithBreaker(Item rainbow, ItemType changeTo, int color, Item swapItem = null)
    {
        if (rainbow.rainbowDestroying) return;
        StartCoroutine(RainbowWithBreakerCoroutine(rainbow, changeTo, color, swapItem));
    }

    /// <summary>
    /// Lifts the rainbow and, after waitTime, moves its sprite to the UI layer. It then gathers
    /// same-color targets and flies a trail to each target, changing that target's type. Finally it
    /// destroys the rainbow, the changed items and the swap item, and rechecks matches.
    /// inRainbowDestroy stays true from the start until the final FindMatches.
    /// </summary>
    private IEnumerator RainbowWithBreakerCoroutine(Item rainbow, ItemType changeTo, int color, Item swapItem = null)
    {
        if (rainbow.rainbowDestroying) yield break;

        rainbow.rainbowDestroying = true;
        inRainbowDestroy = true;
        rainbow.goSprite.GetComponent<SpriteRenderer>().sortingOrder = 99;
        float yOffset = rainbow.transform.position.y + 0.5f;

        rainbow.transform.DOMoveY(yOffset, rainbowMoveUpTime).SetEase(Ease.InOutSine);

        yield return Yielders.GetWaitForSeconds(this.waitTime);

        // 切换层级 到界面层
        rainbow.goSprite.gameObject.layer = LayerMask.NameToLayer("UI");

        Vector3 rainbowPosition = rainbow.transform.position;

        GameObject effectFashe = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fashe", Vector3.zero, rainbow.goSprite.transform);
        bool footclothSpread = false;
        // Footcloth spreads to the targets when either the rainbow's node or the swapped item's
        // node has one.
        if (rainbow.node.footcloth != null || (swapItem != null && swapItem.node.footcloth != null))
        {
            footclothSpread = true;
        }

        foreach (Node node in nodes)
        {
            if (node != null && node.item != null)
            {
                // When the swapped item is a breaker or rainbow breaker, same-color breakers are
                // collected too. Otherwise only cookies are.
                if (node.item.IsCookie() || (swapItem != null && (swapItem.IsBreaker() || swapItem.IsRainbowBreaker())))
                {
                    if (node.item.color == color)
                    {
                        if (node.item.IsCookie() || node.item.IsBreaker())
                        {
                            changeItemsList.Add(node.item);
                        }
                    }
                }
            }
        }

        GameObject effectFlyend = null;
        // With no targets, it skips the flight phase and blasts the rainbow and the swap item
        // right away.
        if (Util.IsNullOrEmpty(changeItemsList))
        {
            Destroy(effectFashe);

            effectFlyend = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fly_end", rainbow.transform.position, null);
            effectFlyend.transform.position = rainbow.transform.position;

            if (rainbow != null)
            {
                rainbow.Destroy(true, ignoreLastHit: true);
                rainbowPosition = rainbow.transform.position;
            }
            AudioManager.Instance.PlaySound("Sound/sound_tool_same_blast_2");

            ParticleManager.Instance.SpawnParticle("Effects/Common/effect_rainbow_blast", rainbowPosition, null);
            if (swapItem != null)
            {
                swapItem.Destroy(false, ignoreLastHit: true);
            }
            FindMatches();
            inRainbowDestroy = false;
            yield break;
        }

        List<Item> changeTypeList = new List<Item>();
        List<Transform> flyTrailItems = new List<Transform>();

        // The copy is consumed by the flight loop, so changeItemsList keeps every target for the
        // destruction phase.
        for (int i = 0; i < changeItemsList.Count; ++i)
        {
            changeTypeList.Add(changeItemsList[i]);
        }

        {
            int counter = 0;
            float timer = 0.0f;
            float flySpeed = 19;
            float timeInterval = 0.08f;
            // Adds up frame time and sends a trail to one random remaining target each time 0.08 s
            // is passed.
            while (changeTypeList.Count > 0)
            {
                timer += Time.deltaTime;
                if (timer > timeInterval)
                {
                    timer = 0.0f;
                    int index = UnityEngine.Random.Range(0, changeTypeList.Count);
                    Item it = changeTypeList[index];
                    Node currentNode = it.node;
                    changeTypeList.Remove(it);

                    if (it == null) continue;

                    if (rainbow != null)
                    {
                        rainbowPosition = rainbow.transform.position;
                    }
                    GameObject flyTrail = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fly1", rainbow.transform.position, null);

                    // The fly sound plays on every second trail: the 1st, 3rd, 5th and so on.
                    if (flyTrailItems.Count % 2 == 0)
                    {
                        AudioManager.Instance.PlaySound("Sound/sound_rainbow_fly");
                    }
                    flyTrailItems.Add(flyTrail.transform);

                    float distance = Vector3.Distance(flyTrail.transform.position, it.transform.position);
                    // Flight time is proportional to distance. A target 3.8 units away is reached
                    // in 0.2 s.
                    float duration = distance / flySpeed;
                    Vector3 dir = it.transform.position - flyTrail.transform.position;
                    dir = dir.normalized;
                    flyTrail.transform.DOMove(it.transform.position, duration)
                           .SetEase(Ease.InExpo)
                           .OnComplete(() =>
                           {
                               GameObject flyTail = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_shouji", it.transform.position, null);
                               it.ChangeType(changeTo);
                               Destroy(flyTail, 3.5f);
                               Destroy(flyTrail, 2.0f);

                               // currentNode is captured before the flight, so the spread targets
                               // the node the item was on when the trail left.
                               if (footclothSpread && currentNode != null)
                               {
                                   currentNode.FootclothSpread();
                               }
                           });
                    yield return null;
                }
                yield return null;
                counter++;
            }
        }
        // This delay gives the trails launched last time to land before the rainbow blasts.
        yield return Yielders.GetWaitForSeconds(rainbowDestroyDelay);

        Destroy(effectFashe);

        effectFlyend = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fly_end", rainbow.transform.position, null);
        effectFlyend.transform.position = rainbow.transform.position;

        if (rainbow != null)
        {
            rainbow.Destroy(true, ignoreLastHit: true);
            rainbowPosition = rainbow.transform.position;
        }
        AudioManager.Instance.PlaySound("Sound/sound_tool_same_blast_2");

        ParticleManager.Instance.SpawnParticle("Effects/Common/effect_rainbow_blast", rainbowPosition, null);

        // Destroys the changed items in random order, 0.09 s apart.
        while (changeItemsList.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, changeItemsList.Count);
            Item it = changeItemsList[index];
            changeItemsList.Remove(it);
            it.Destroy(it, true);
            yield return Yielders.GetWaitForSeconds(0.09f);
        }

        if (swapItem != null)
        {
            swapItem.Destroy(false, ignoreLastHit: true);
        }
        // Matches are checked only after the last destruction and a final delay, and then the flag
        // is cleared.
        yield return Yielders.GetWaitForSeconds(rainbowDestroyDelay2);
        FindMatches();
        inRainbowDestroy = false;
    }

    /// <summary>
    /// Uses the same destroying-flag guard as RainbowWithBreaker before starting its coroutine.
    /// </summary>
    public void RainbowWithNothing(Item rainbow)
    {
        if (rainbow.rainbowDestroying) return;
        StartCoroutine(RainbowWithNothingCoroutine(rainbow));
    }
}
