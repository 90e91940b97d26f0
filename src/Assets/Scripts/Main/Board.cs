/*
 * Refills the grid after items are cleared and runs the level's clearing and end-of-level
 * sequences. Refill works in passes: spawner nodes create items placed above the board, Move pulls
 * existing items down from their source nodes, and Fill, DropItems and UpdateItemsPosition animate
 * the fall. Clearing an item can also destroy or hit obstacles in the four adjacent nodes (cake,
 * coconut, stone, oil, chocolate, factory, firefly box). Coroutines pace queued destruction lists,
 * cake explosions and the bonus phase with short waits. They coordinate through shared fields such
 * as cakeWaitForDestroyIndex, inRainbowDestroy, flyingItem and the DroppingItem and DestroyingItem
 * counters.
 */
using UnityEngine;
using System;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class Board : MonoBehaviour
{
    /// <summary>
    /// Moves every monster on the board, one after another. Each monster swaps places with the item
    /// returned by GetCanSwapUpperItem. Every monster is flagged prepareToMove before any of them
    /// moves, and each flag is cleared when its swap tween completes or when no swap is possible.
    /// </summary>
    private IEnumerator MoveMonster()
    {
        // The Find call only checks that at least one monster exists before the list is built and
        // sorted.
        if (nodes.Find(a => a != null && a.item != null && a.item.type == ItemType.Monster) != null)
        {
            List<Node> monsterNodes = nodes.FindAll(a => a != null && a.item != null && a.item.type == ItemType.Monster);
            // Orders nodes by descending i, so monsters with i values 2, 5 and 3 are processed as
            // 5, 3, 2.
            Comparison<Node> comparison = (node1, node2) =>
            {
                if (node1.i < node2.i)
                    return 1;
                else if (node1.i == node2.i)
                    return 0;
                else return -1;
            };
            monsterNodes.Sort(comparison);
            foreach (Node a in monsterNodes)
            {
                Item monster = a.item;
                a.item.prepareToMove = true;
                Debug.Log(a.i);
            }
            foreach (Node a in monsterNodes)
            {
                Item monster = a.item;
                a.item.prepareToMove = true;
                Debug.Log(a.i);
                Item upperItem = GetCanSwapUpperItem(monster);
                if (upperItem != null)
                {
                    // If either item is still in an earlier swap, waits in 0.1 s steps and asks
                    // for the partner again, because the candidate can change while waiting. The
                    // partner can also disappear, which the null check below handles.
                    while (upperItem != null && (monster.swapping || upperItem.swapping))
                    {
                        yield return Yielders.GetWaitForSeconds(0.1f);
                        upperItem = GetCanSwapUpperItem(monster);
                    }
                    if (upperItem == null)
                    {
                        monster.prepareToMove = false;
                        continue;
                    }
                    monster.goSprite.GetComponent<Animator>().SetTrigger("Jump");
                    monster.swapping = true;
                    // Both items tween toward each other's current position for 0.35 s, each
                    // clearing its own swapping and prepareToMove flags on completion. The
                    // swapping flags set here are what the wait loop above polls for later
                    // monsters.
                    monster.transform.DOMove(upperItem.transform.position, 0.35f).SetEase(Ease.InBack).OnComplete(() => { monster.swapping = false; monster.prepareToMove = false; });
                    upperItem.swapping = true;
                    upperItem.transform.DOMove(monster.transform.position, 0.35f).SetEase(Ease.InBack).OnComplete(() => { upperItem.swapping = false; upperItem.prepareToMove = false; });
                    // SwapItem is given the partner and its node, so the board links can be
                    // exchanged while the tweens are still running.
                    monster.swapItem = upperItem;
                    monster.neighborNode = upperItem.node;
                    monster.SwapItem();
                }
                else
                {
                    a.item.prepareToMove = false;
                }
            }
        }

    }

    /// <summary>
    /// Fills each empty spawner node that can store an item with a new item, scanning column by
    /// column. The item kind is chosen at random in this order: when collectables are available
    /// there is a 1 in 2 chance (Random.Range(0, 2) returns 0 or 1) of spawning one. Otherwise,
    /// while coconuts are still needed, there is a 1 in 5 chance (Range(0, 5) returns 0 to 4) of a
    /// coconut. Otherwise the item comes from the ratio dictionary.
    /// </summary>
    private void GenerateNewItem()
    {
        int rows = LevelLoader.Instance.row;
        int cols = LevelLoader.Instance.column;
        Node node = null;
        Item item = null;
        for (int j = 0; j < cols; j++)
        {
            for (int i = 0; i < Row; i++)
            {
                node = GetNode(i, j);
                if (node == null)
                    continue;
                // Occupied nodes are skipped, so calling this repeatedly only tops up spawners
                // that were emptied.
                if (node.item != null)
                    continue;
                if (node != null && node.tile != null && node.CanStoreItem() && node.tile.IsSpawner)
                {
                    item = node.item;
                    if (item == null)
                    {
                        if (CheckGenerateCollectable() != null && CheckGenerateCollectable().Count > 0 && UnityEngine.Random.Range(0, 2) == 1)
                        {
                            node.SpawnItemByList(CheckGenerateCollectable());
                        }
                        else if (CheckGenerateCoconut() && UnityEngine.Random.Range(0, 5) == 1)
                            node.SpawnItemByList(coconut1Types);
                        else
                            node.SpawnItemByRatioDict();

                    }
                }
            }
        }
    }


    /// <summary>
    /// Clears coconut, stone and cake obstacles next to an item that was destroyed. Nothing happens
    /// while a cake explosion is pending (cakeWaitForDestroyIndex is not -1), or when the source
    /// item is itself a cake, stone, chocolate or coconut. This keeps obstacles from destroying one
    /// another in a chain.
    /// </summary>
    public void DestoryNeighborItems(Item item)
    {
        if (item.type == ItemType.Cake || cakeWaitForDestroyIndex != -1 || item.IsStone() || item.IsChocolate() || item.IsCoconut())
            return;
        DestoryCoconut(item);
        DestroyStone(item);
        DestroyCakePart(item);
    }

    /// <summary>
    /// Same guard as DestoryNeighborItems, but it applies the oil and chocolate spreading rules to
    /// the four neighbors instead.
    /// </summary>
    public void DestroyNeighborOilChocolate(Item item)
    {
        if (item.type == ItemType.Cake || cakeWaitForDestroyIndex != -1 || item.IsStone() || item.IsChocolate() || item.IsCoconut())
            return;
        DestroyOil(item);
        DestoryChocolate(item);
    }

    /// <summary>
    /// Destroys every cake part in the four orthogonal neighbors. All neighbors are gathered before
    /// any Destroy call, so every check sees the board as it was before this hit.
    /// </summary>
    private void DestroyCakePart(Item item)
    {
        if (item.type == ItemType.Cake || cakeWaitForDestroyIndex != -1)
            return;
        List<Item> neighbor = new List<Item>();
        Node top = item.node.TopNeighbor();
        if (top != null && top.item != null && top.item.IsCake())
            neighbor.Add(top.item);

        Node bottom = item.node.BottomNeighbor();
        if (bottom != null && bottom.item != null && bottom.item.IsCake())
            neighbor.Add(bottom.item);

        Node right = item.node.RightNeighbor();
        if (right != null && right.item != null && right.item.IsCake())
            neighbor.Add(right.item);

        Node left = item.node.leftNeighbor();
        if (left != null && left.item != null && left.item.IsCake())
            neighbor.Add(left.item);

        foreach (Item n in neighbor)
        {
            n.Destroy(false, true);
        }
    }

    /// <summary>
    /// Sends OnHit to factories and firefly boxes in the four adjacent nodes. Stones, cakes and
    /// firefly boxes never pass a hit on, so a firefly box being hit does not hit its neighbors in
    /// turn.
    /// </summary>
    public void HitNeighborItems(Item item)
    {
        if ((item.IsStone() || item.IsCake() || item.IsFireflyBox()))
            return;
        Node Top = item.node.TopNeighbor();
        Node Bottom = item.node.BottomNeighbor();
        Node Left = item.node.leftNeighbor();
        Node Right = item.node.RightNeighbor();
        // Edge nodes can have null neighbors; the list keeps them and the loop skips them.
        List<Node> neighborNodes = new List<Node>() { Top, Bottom, Left, Right };

        foreach (Node node in neighborNodes)
        {
            if (node != null && node.item != null)
            {
                if (node.item.type == ItemType.Factory || node.item.IsFireflyBox())
                {
                    node.item.OnHit();
                }
            }
        }
    }
    /// <summary>
    /// Runs only when the destroyed item's own node has no oil. It then destroys the items standing
    /// on neighboring nodes whose oil has a non-zero type. A neighbor node can be oiled with no
    /// item on it, so null entries are skipped when destroying.
    /// </summary>
    public void DestroyOil(Item item)
    {
        if (item.node.oil != null)
            return;
        List<Item> neighbor = new List<Item>();
        Node top = item.node.TopNeighbor();
        if (top != null && top.oil != null && top.oil.type != 0)
            neighbor.Add(top.item);

        Node bottom = item.node.BottomNeighbor();
        if (bottom != null && bottom.oil != null && bottom.oil.type != 0)
            neighbor.Add(bottom.item);

        Node right = item.node.RightNeighbor();
        if (right != null && right.oil != null && right.oil.type != 0)
            neighbor.Add(right.item);

        Node left = item.node.leftNeighbor();
        if (left != null && left.oil != null && left.oil.type != 0)
            neighbor.Add(left.item);

        foreach (Item n in neighbor)
        {
            if (n != null) n.Destroy(false, true);
        }
    }
    /// <summary>
    /// Destroys coconuts in the four adjacent nodes unless the source is itself a coconut or a
    /// stone.
    /// </summary>
    private void DestoryCoconut(Item item)
    {
        if (item.IsCoconut() || item.IsStone())
            return;
        List<Item> neighbor = new List<Item>();
        Node top = item.node.TopNeighbor();
        if (top != null && top.item != null && top.item.IsCoconut())
            neighbor.Add(top.item);

        Node bottom = item.node.BottomNeighbor();
        if (bottom != null && bottom.item != null && bottom.item.IsCoconut())
            neighbor.Add(bottom.item);

        Node right = item.node.RightNeighbor();
        if (right != null && right.item != null && right.item.IsCoconut())
            neighbor.Add(right.item);

        Node left = item.node.leftNeighbor();
        if (left != null && left.item != null && left.item.IsCoconut())
            neighbor.Add(left.item);

        foreach (Item n in neighbor)
        {
            n.Destroy(false, true);
        }
    }

    /// <summary>
    /// Destroys stones in the four adjacent nodes unless the source is itself a stone.
    /// </summary>
    private void DestroyStone(Item item)
    {
        if (item.IsStone())
            return;
        List<Item> neighbor = new List<Item>();
        Node top = item.node.TopNeighbor();
        if (top != null && top.item != null && top.item.IsStone())
            neighbor.Add(top.item);

        Node bottom = item.node.BottomNeighbor();
        if (bottom != null && bottom.item != null && bottom.item.IsStone())
            neighbor.Add(bottom.item);

        Node right = item.node.RightNeighbor();
        if (right != null && right.item != null && right.item.IsStone())
            neighbor.Add(right.item);

        Node left = item.node.leftNeighbor();
        if (left != null && left.item != null && left.item.IsStone())
            neighbor.Add(left.item);

        foreach (Item n in neighbor)
        {
            n.Destroy(false, true);
        }
    }

    /// <summary>
    /// Pulls items down into empty nodes, scanning rows from the last index upward. Spawners sit at
    /// smaller row indexes, so the last row is the bottom. For each empty node that can store an
    /// item, the item of its source node is moved in, reparented under the new node and given a
    /// drop path. New items are then generated above the column.
    /// </summary>
    public void Move()
    {
        int rows = LevelLoader.Instance.row;
        int cols = LevelLoader.Instance.column;
        List<Node> spawners = new List<Node>();

        for (int j = rows - 1; j >= 0; j--)
        {
            bool found = false;
            for (int i = 0; i < cols; i++)
            {
                Node currentNode = GetNode(j, i);
                if (currentNode != null && currentNode.item == null)
                {
                    if (currentNode.CanStoreItem())
                    {
                        Node source = currentNode.GetSourceNode();
                        if (source != null)
                        {
                            // New items for this refill start relative to the top item position of
                            // the source's column.
                            Vector3 newPos = ColumnFirstItemPosition(0, source.j);
                            List<Vector3> paths = currentNode.GetMovePath();
                            // If the source item had not yet settled on its grid position, that
                            // position is added to the path so the item passes through it before
                            // falling further.
                            if (source.transform.position != NodeLocalPosition(source.i, source.j))
                                paths.Add(NodeLocalPosition(source.i, source.j));
                            currentNode.item = source.item;
                            currentNode.item.gameObject.transform.SetParent(currentNode.gameObject.transform);
                            currentNode.item.node = currentNode;
                            // Clearing the source leaves it empty. A node further up, scanned
                            // later in the same pass, can then fill it.
                            source.item = null;
                            // A single-point path needs no animation route, so dropPath is
                            // assigned only when there are at least two points. The list is
                            // reversed before it is stored.
                            if (paths.Count > 1)
                            {
                                paths.Reverse();
                                currentNode.item.dropPath = paths;
                            }
                            SetDropTargets();
                            GenerateNewItems(newPos);
                            found = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys chocolate in the four adjacent nodes unless the source is chocolate, stone or
    /// coconut. destroyedChocolate is set as soon as at least one chocolate piece is destroyed, and
    /// this method never clears it.
    /// </summary>
    private void DestoryChocolate(Item item)
    {
        if (item.IsChocolate() || item.IsStone() || item.IsCoconut())
            return;
        List<Item> neighbor = new List<Item>();
        Node top = item.node.TopNeighbor();
        if (top != null && top.item != null && top.item.IsChocolate())
            neighbor.Add(top.item);

        Node bottom = item.node.BottomNeighbor();
        if (bottom != null && bottom.item != null && bottom.item.IsChocolate())
            neighbor.Add(bottom.item);

        Node right = item.node.RightNeighbor();
        if (right != null && right.item != null && right.item.IsChocolate())
            neighbor.Add(right.item);

        Node left = item.node.leftNeighbor();
        if (left != null && left.item != null && left.item.IsChocolate())
            neighbor.Add(left.item);

        foreach (Item n in neighbor)
        {
            if (!destroyedChocolate)
                destroyedChocolate = true;
            n.Destroy(false, true);
        }
    }


    /// <summary>
    /// Asks every movable item to fill down, scanning each column from the last row index toward
    /// row 0, so lower items move before the items above them.
    /// </summary>
    private void Fill()
    {
        int rows = LevelLoader.Instance.row;
        int cols = LevelLoader.Instance.column;

        for (int j = 0; j < cols; j++)
        {
            for (int i = rows - 1; i >= 0; i--)
            {
                Node node = GetNode(i, j);
                if (node != null)
                {
                    Item item = node.item;
                    if (item != null)
                    {
                        if (item.Movable())
                        {
                            item.FillDown();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts the drop of every item, column by column and bottom row first, in the same order as
    /// Fill.
    /// </summary>
    private void DropItems()
    {
        int rows = LevelLoader.Instance.row;
        int cols = LevelLoader.Instance.column;

        for (int j = 0; j < cols; j++)
        {
            for (int i = rows - 1; i >= 0; i--)
            {
                if (GetNode(i, j) != null)
                    if (GetNode(i, j).item != null)
                        GetNode(i, j).item.Drop();
            }
        }
    }

    public void DestroySameColorList(bool footclothSpread = false)
    {
        StartCoroutine(StartDestroySameColorList(footclothSpread));
    }

    /// <summary>
    /// Waits 0.1 s, then destroys the queued items one by one, 0.05 s apart. Items that are null or
    /// already destroying are skipped and cost no wait. With footclothSpread set, the item's node
    /// spreads footcloth before the item is destroyed. The list is cleared and matching runs again
    /// only after the whole list has been processed.
    /// </summary>
    private IEnumerator StartDestroySameColorList(bool footclothSpread = false)
    {
        yield return Yielders.GetWaitForSeconds(0.1f);
        for (int a = 0; a < sameColorList.Count; a++)
        {
            Item item = sameColorList[a];
            if (item != null && !item.destroying)
            {
                if (footclothSpread && item.node != null)
                    item.node.FootclothSpread();
                item.Destroy(false, true);
                yield return Yielders.GetWaitForSeconds(0.05f);
            }
        }
        sameColorList.Clear();
        FindMatches();
        yield break;
    }

    public void DestroyCake(Item item)
    {
        StartCoroutine(DestroyCakeCoroutine(item));
    }

    /// <summary>
    /// Waits for any cake explosion already in progress, checking every 0.35 s, so that only one
    /// cake explodes at a time. It then finds each cake whose parts include this item's node.
    /// </summary>
    private IEnumerator DestroyCakeCoroutine(Item item)
    {
        yield return Yielders.GetWaitForSeconds(0.02f);
        while (cakeWaitForDestroyIndex != -1)
        {
            yield return Yielders.GetWaitForSeconds(0.35f);
        }
        foreach (var cake in cakeIndexDict)
        {
            if (!cake.Value.cakeParts.Contains(item.node))
                continue;
            // A cake explodes when four of its parts still hold an item on layer 1. For example,
            // with four such parts cakeWaitForDestroyIndex takes that cake's key and CakeExplosion
            // starts. With three, nothing happens yet.
            int existCount = cake.Value.cakeParts.FindAll(a => a.item != null && a.item.layerNumber == 1).Count;
            if (existCount == 4)
            {
                // Setting this index also blocks DestoryNeighborItems and DestroyCakePart until it
                // returns to -1.
                cakeWaitForDestroyIndex = cake.Key;
                StartCoroutine(CakeExplosion());
            }
        }
    }

    public void DestroyChangeItemList()
    {
        StartCoroutine(StartDestroyChangeItemList());
    }

    /// <summary>
    /// Same pacing as StartDestroySameColorList, with 0.1 s between destructions and no footcloth
    /// step. Matching runs again afterwards.
    /// </summary>
    private IEnumerator StartDestroyChangeItemList()
    {
        yield return Yielders.GetWaitForSeconds(0.1f);
        for (int a = 0; a < changeItemsList.Count; a++)
        {
            Item item = changeItemsList[a];
            if (item != null && !item.destroying)
            {
                item.Destroy(false, true);
                yield return Yielders.GetWaitForSeconds(0.1f);
            }
        }
        changeItemsList.Clear();
        FindMatches();
        yield break;
    }

    /// <summary>
    /// Turns a line match into a row or column breaker, unless some item in the match already has a
    /// pending next type. The breaker goes to the movable item with the lowest OrderOnBoard.
    /// </summary>
    private void SetColRowBreakerCombine(List<Item> combine)
    {
        bool someTypes = false;
        foreach (Item item in combine)
        {
            if (item.next != ItemType.Null)
            {
                someTypes = true;
                break;
            }
        }

        if (!someTypes)
        {
            Item newTypeItem = null;
            foreach (Item item in combine)
            {
                if (!item.Movable())
                    continue;
                if (newTypeItem == null)
                    newTypeItem = item;
                else
                {
                    if (item.node.OrderOnBoard() < newTypeItem.node.OrderOnBoard())
                        newTypeItem = item;
                }
            }

            foreach (Item item in combine)
            {
                if (newTypeItem != null && newTypeItem.node != null)
                {
                    // If a matched item sits in the chosen item's right neighbor, the match is
                    // horizontal and a column breaker is assigned. If one sits in its bottom
                    // neighbor, the match is vertical and a row breaker is assigned. The loop
                    // stops at the first hit.
                    if (newTypeItem.node.RightNeighbor() != null && item.node.OrderOnBoard() == newTypeItem.node.RightNeighbor().OrderOnBoard())
                    {
                        newTypeItem.Next = newTypeItem.GetColumnBreaker(newTypeItem.type);
                        break;
                    }
                    else if (newTypeItem.node.BottomNeighbor() && item.node.OrderOnBoard() == newTypeItem.node.BottomNeighbor().OrderOnBoard())
                    {
                        newTypeItem.Next = newTypeItem.GetRowBreaker(newTypeItem.type);
                        break;
                    }
                }
            }
        }
    }


    /// <summary>
    /// One refill pass. Drop targets are set first, then new items are generated at heights based
    /// on the spawner distance (Vector3.zero selects that mode). Existing items are then pulled
    /// from their sources, and finally every item is told to drop.
    /// </summary>
    private void Drop()
    {
        SetDropTargets();
        GenerateNewItems(Vector3.zero);
        Move();
        DropItems();
    }

    /// <summary>
    /// Creates items in empty storable nodes that can reach a spawner. Each new item is placed
    /// above the board and made fully transparent, and its spawnPoint is set to the spawner tile's
    /// position.
    /// </summary>
    private void GenerateNewItems(Vector3 pos)
    {
        int rows = LevelLoader.Instance.row;
        int cols = LevelLoader.Instance.column;

        for (int j = 0; j < cols; j++)
        {
            int height = -1;
            Vector3 newPos = Vector3.zero;
            for (int i = rows - 1; i >= 0; i--)
            {
                // Rows are scanned bottom first, so height is set by the lowest empty node and
                // never shrinks within a column.
                if (GetNode(i, j) != null && GetNode(i, j).item == null && GetNode(i, j).CanStoreItem())
                {
                    Node spawnerNode = FindNearSpwanerNode(i, j);
                    if (spawnerNode == null)
                        continue;
                    // A non-zero pos places every new item one node size above that point,
                    // regardless of its row.
                    if (pos != Vector3.zero)
                    {
                        newPos = pos + Vector3.up * NodeSize();
                    }
                    else
                    {
                        try
                        {
                            // Example: empty rows 4 and 3 with the spawner at row 1 give height 3.
                            // Row 4 then starts 4 node sizes above its own position, and row 3
                            // also starts 4 above its own, so the new items keep a one-node
                            // spacing as they fall.
                            if (i - spawnerNode.i > height)
                                height = i - spawnerNode.i;
                            newPos = NodeLocalPosition(i, j) + Vector3.up * (height + 1) * nodeSize;
                        }
                        catch (Exception)
                        {
                            throw;
                        }

                    }
                    GetNode(i, j).GenerateItem();
                    Item item = GetNode(i, j).item;
                    if (item != null)
                    {
                        item.gameObject.transform.position = newPos;
                        item.spawnPoint = spawnerNode.tile.transform.position;
                        item.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);

                    }
                }

            }
        }
    }

    /// <summary>
    /// Advances falling items each frame, bottom row first. While a rainbow destroy is running,
    /// rainbow cookies and items present in dictEffectItem are held in place. All other items keep
    /// dropping.
    /// </summary>
    private void UpdateItemsPosition(float delta)
    {
        if (LevelLoader.Instance == null)
            return;
        int rows = LevelLoader.Instance.row;
        int cols = LevelLoader.Instance.column;

        for (int j = rows - 1; j >= 0; j--)
        {
            for (int i = 0; i < cols; i++)
            {
                Node node = GetNode(j, i);
                if (node != null)
                {
                    Item item = node.item;
                    if (item != null)
                    {
                        if (item.IsCookieRainbow())
                        {
                            if (!inRainbowDestroy)
                                item.UpdateDrop(delta);
                        }
                        else
                        {
                            if (inRainbowDestroy)
                            {
                                if (!dictEffectItem.ContainsKey(item))
                                    item.UpdateDrop(delta);
                            }
                            else
                                item.UpdateDrop(delta);
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives a bomb breaker to each item that has no pending next type and is part of a
    /// column-direction match of at least three items (a count above 2).
    /// </summary>
    private void SetBombBreakerCombine(List<List<Item>> list)
    {
        foreach (List<Item> combine in list)
        {
            foreach (Item item in combine)
            {
                if (item != null && item.node != null && item.node.FindMatches(FindDirection.Colum, 3).Count > 2 && item.next == ItemType.Null)
                    item.Next = item.GetBombBreaker(item.type);
            }
        }
    }

    /// <summary>
    /// Calls DropDown on every movable node, bottom row first, repeating full passes until
    /// AnyItemCanMove reports that no node can move.
    /// </summary>
    public void DropFromTop()
    {
        int rows = LevelLoader.Instance.row;
        int cols = LevelLoader.Instance.column;
        while (AnyItemCanMove())
        {
            for (int j = rows - 1; j >= 0; j--)
            {
                for (int i = 0; i < cols; i++)
                {
                    if (GetNode(j, i).CanMove())
                        GetNode(j, i).DropDown();
                }
            }
        }
    }

    /// <summary>
    /// Scans the same order as DropFromTop and returns true at the first node that can move.
    /// </summary>
    public bool AnyItemCanMove()
    {
        int rows = LevelLoader.Instance.row;
        int cols = LevelLoader.Instance.column;
        for (int j = rows - 1; j >= 0; j--)
        {
            for (int i = 0; i < cols; i++)
            {
                if (GetNode(j, i).CanMove())
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true only when the level has a coconut target and fewer coconut-type items are on
    /// the board than the target amount. For example, a target of 5 with 3 on the board returns
    /// true, and 5 on the board returns false.
    /// </summary>
    private bool CheckGenerateCoconut()
    {
        int onBoardCount = GetItemCountInBoard(coconutTypes);
        if (LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Coconut) != null)
        {
            int needCount = LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Coconut).amount;
            if (onBoardCount < needCount)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Walks up the column from rowN toward row 0. It returns null as soon as a node holds an item,
    /// because that item blocks the path. Otherwise it returns the first empty spawner that can
    /// store an item, or null if there is none.
    /// </summary>
    private Node FindNearSpwanerNode(int rowN, int colN)
    {
        int rows = LevelLoader.Instance.row;
        for (int j = rowN; j >= 0; j--)
        {
            if (GetNode(j, colN).item != null)
                return null;
            if (GetNode(j, colN).tile.IsSpawner && GetNode(j, colN).item != null)
                return null;
            else if (GetNode(j, colN).CanStoreItem() && GetNode(j, colN).tile.IsSpawner)
                return GetNode(j, colN);

        }
        return null;
    }

    /// <summary>
    /// Launches up to three fish sprites from the butterfly item toward randomly chosen items, and
    /// destroys each target when its fish arrives. Rainbow breakers, other butterflies, items
    /// already destroying and items another fish is heading for are all excluded.
    /// </summary>
    public void DestroyButterfly(Item item)
    {
        int i = 0;
        List<Item> items = new List<Item>();
        foreach (Item _item in GetListItem())
        {
            if (_item != null && !_item.destroying && !butterflyFlyingToList.Contains(_item) && !_item.IsRainbowBreaker() && !_item.IsButterfly())
                items.Add(_item);
        }

        List<Item> destroyItemList = new List<Item>();
        if (items != null && items.Count > 0)
        {
            // With fewer than three candidates all of them are targeted. Otherwise three distinct
            // items are drawn, each removed from the pool once picked.
            if (items.Count < 3)
            {
                destroyItemList.AddRange(items);
            }
            else
            {
                for (i = 0; i < 3; i++)
                {
                    Item _item = items[UnityEngine.Random.Range(0, items.Count)];
                    destroyItemList.Add(_item);
                    items.Remove(_item);
                }
            }

            for (i = 0; i < destroyItemList.Count; i++)
            {
                Item _item = destroyItemList[i];
                // Adding the target to butterflyFlyingToList keeps other butterflies from picking
                // it until its fish lands and removes it again.
                butterflyFlyingToList.Add(_item);
                GameObject go = ResourceManager.CreateSprite("Textures/symbol/fish" + (item.color - 1), transform, 6);
                AudioManager.Instance.PlaySound("Sound/sound_item_birdfly");

                Animator animator1 = go.AddComponent<Animator>();
                animator1.runtimeAnimatorController = (RuntimeAnimatorController)ResMgr.GetInstance().LoadAssetSync("Animator/Fish", typeof(RuntimeAnimatorController));
                // The sprite and animation state are both chosen by the butterfly's color minus
                // one.
                animator1.Play("FishAnim" + (item.color - 1));
                go.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
                Vector3 start = item.transform.position;
                Vector3 end = _item.transform.position;
                Vector3 mid = start + (end - start) / 2;
                Vector3 normal = Quaternion.Euler(0, start.x < end.x ? -90 : 90, 0) * mid.normalized * 2;
                mid += normal;
                mid = start + new Vector3(start.x > end.x ? -0.5f : 0.5f, 1, 0);
                // Both ends are moved to z = -19 so the fish is drawn in front of the board.
                start.z = end.z = -19f;

                // Mirrors the sprite horizontally when the target lies to the right.
                if (start.x < end.x)
                    go.transform.localScale = new UnityEngine.Vector3(-1, 1, 1);

                go.transform.position = start;
                flyingItem++;
                float speed = 5f;
                // Flight time is distance divided by a speed of 5 units per second; a 2.5-unit
                // flight lasts 0.5 s.
                float duration = Vector3.Distance(start, end) / speed;
                go.transform.DOMove(end, duration).SetEase(Ease.InSine).onComplete += () =>
                {
                    flyingItem--;
                    UnityEngine.Object.Destroy(go);
                    _item.Destroy(false, true);
                    butterflyFlyingToList.Remove(_item);
                };
            }
            // flyingItem rises by one per fish and falls by one as each lands. This extra
            // decrement happens once per call, including when there are no targets.
            flyingItem--;
        }
        else
            flyingItem--;
    }

    private IEnumerator StartDestroyButterflyFlyingToList()
    {
        yield return Yielders.GetWaitForSeconds(0.1f);

    }

    /// <summary>
    /// End-of-level bonus. Remaining moves, or remaining time in time mode, become breakers on
    /// random cookies, one unit spent per cookie. Then every special item on the board is set off,
    /// with refills in between, until none remain. Finally the coroutine waits for destroying and
    /// dropping to finish before showing the win screen.
    /// </summary>
    private IEnumerator BonusTime()
    {
        targetUI.Hide();
        yield return Yielders.GetWaitForSeconds(0.5f);
        topUI.ShowCoin();
        int cookieCount = 0;
        if (timeMode)
            cookieCount = TimeLeft;
        else
            cookieCount = MoveLeft;
        List<Item> cookis = new List<Item>();
        if (cookieCount > 0)
        {
            // At most cookieCount cookies are used, so leftover moves beyond the number of cookies
            // are not spent.
            List<Item> cookies = GetRandomCookies(cookieCount);
            foreach (Item cookie in cookies)
            {
                cookie.SetRandomCookieBreakerNextType();
                if (timeMode)
                {
                    TimeLeft--; topUI.UpdateTime(TimeLeft);
                }
                else
                    MoveLeft--;

                cookie.Destroy(false, true);
                yield return Yielders.GetWaitForSeconds(0.1f);
            }
        }
        yield return Yielders.GetWaitForSeconds(0.35f);

        // Special items set off in one round can create new ones, so the outer loop keeps
        // re-reading the board until none remain.
        while (GetAllSpecialItems().Count > 0)
        {
            List<Item> special = GetAllSpecialItems();
            while (special.Count > 0)
            {
                Item item = special[UnityEngine.Random.Range(0, special.Count)];
                if (item != null)
                {
                    Vector3 startPos = item.transform.position;
                    if (item.IsCookieRainbow())
                    {
                        special.Remove(item);
                        yield return Yielders.GetWaitForSeconds(0.25f);

                        // A rainbow is triggered with nothing to pair with. The coroutine polls
                        // every 0.6 s until inRainbowDestroy is cleared, and item updates are
                        // filtered while that flag is set.
                        inRainbowDestroy = true;
                        RainbowWithNothing(item);
                        while (inRainbowDestroy)
                        {
                            yield return Yielders.GetWaitForSeconds(0.6f);
                        }
                        StartCoroutine(CollectCoinCoroutine(startPos));

                    }
                    else
                    {
                        item.Destroy(false, true);
                        yield return Yielders.GetWaitForSeconds(0.05f);
                        StartCoroutine(CollectCoinCoroutine(startPos));
                        special.Remove(item);
                    }

                }
                else
                {
                    special.Remove(item);
                }
            }

            GenerateNewItem();
            yield return Yielders.GetWaitForSeconds(0.02f);
            Fill();
            yield return Yielders.GetWaitForSeconds(0.02f);
            // Keeps generating and filling while items are still falling, so the board is full
            // before matches are resolved.
            while (DroppingItem > 0)
            {
                GenerateNewItem();
                yield return Yielders.GetWaitForSeconds(0.02f);
                Fill();
                yield return Yielders.GetWaitForSeconds(0.02f);
            }
            yield return Yielders.GetWaitForSeconds(0.02f);
            yield return StartCoroutine(DestroyMatches());
        }
        // Waits for all destruction and then all drops to finish before the game state changes to
        // GameWin.
        while (DestroyingItem > 0)
        {
            yield return Yielders.GetWaitForSeconds(0.1f);
        }
        yield return new WaitForEndOfFrame();
        while (DroppingItem > 0)
        {
            yield return Yielders.GetWaitForSeconds(0.1f);
        }
        yield return new WaitForEndOfFrame();

        yield return Yielders.GetWaitForSeconds(0.5f);
        state = GameState.GameWin;
        yield return Yielders.GetWaitForSeconds(0.5f);

        AndroidSDKManager.Instance.ShowInterstitial();
        winUI.Show();

        yield break;
    }

    /// <summary>
    /// Returns up to moveLeft distinct cookies chosen at random from the board. With 5 moves and
    /// only 3 cookies, all 3 are returned.
    /// </summary>
    private List<Item> GetRandomCookies(int moveLeft)
    {
        List<Item> items = new List<Item>();
        List<Item> items1 = new List<Item>();
        foreach (Item item in GetListItem())
        {
            if (item == null || item.node == null)
                continue;
            if (!item.IsCookie())
                continue;
            items.Add(item);
        }
        while (items1.Count < moveLeft && items.Count > 0)
        {
            Item _item = items[UnityEngine.Random.Range(0, items.Count)];
            items1.Add(_item);
            items.Remove(_item);
        }
        return items1;
    }

    /// <summary>
    /// Collects the row or column breakers, rainbow cookies and bomb breakers currently on the
    /// board, skipping items with no node.
    /// </summary>
    private List<Item> GetAllSpecialItems()
    {
        List<Item> items = new List<Item>();
        foreach (Item item in GetListItem())
        {
            if (item == null || item.node == null)
                continue;
            if (item.IsColOrRowBreaker() || item.IsCookieRainbow() || item.IsBombBreaker())
            {
                items.Add(item);
            }
        }
        return items;
    }
}
