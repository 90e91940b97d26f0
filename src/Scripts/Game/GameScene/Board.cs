/*
 * Handles board-side effects and state changes. It animates collected items to the target panel,
 * works out which collectable target types need spawning, settles items down their columns,
 * gathers matches and spreads chocolate. It also runs factory and cake effects, the radial
 * clear-all and double-rainbow waves, and the end-of-level transitions. Several routines share the
 * flyingItem counter: they raise it when a delayed effect or flight starts and lower it when that
 * effect ends. The wave routines raise inBreakerEffect while they run and finish by calling
 * FindMatches, so matches created by the clear get resolved.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Board : MonoBehaviour
{
    /// <summary>
    /// Flies a collected item along a curved path from startPos to targetPos while shrinking it. On
    /// arrival it lowers the wanted target's amount, refreshes the target UI and, if the level is
    /// complete, resets matchCount and restarts FindMatches every 0.5 s. The flying object is
    /// destroyed last.
    /// </summary>
    private void CollectItemAnimation(GameObject collectingItem, Vector3 startPos, Vector3 targetPos, bool decrease, GameTarget wantedTarget)
    {
        collectingItem.layer = LayerMask.NameToLayer("UI");
        // Both endpoints are pinned to z = -19 so the whole flight stays in one depth plane;
        // factory flights use the same depth.
        startPos.z = -19f;
        collectingItem.transform.position = startPos;
        targetPos.z = -19f;

        // The middle control point sits 3 to 5 units below the target, so the Catmull-Rom curve
        // dips under the target before rising into it; for a target at (2, 6) the midpoint lands
        // between (2, 1) and (2, 3).
        Vector3 undeMid = targetPos + new Vector3(0, -UnityEngine.Random.Range(3f, 5f), 0);

        Vector3[] paths = new Vector3[]
        {
                startPos,
                undeMid,
                targetPos
        };

        // A random 0.7–0.9 s duration staggers the arrivals when several items are collected at
        // once.
        float time = UnityEngine.Random.Range(0.7f, 0.9f);
        var startScale = collectingItem.transform.localScale;
        Vector3 endScale = (0.9f * Vector3.one);
        float startTime = Time.time;
        collectingItem.transform.DOPath(paths, time, PathType.CatmullRom).SetEase(Ease.Linear).OnUpdate(() =>
        {
            // Scale follows elapsed time over duration; Vector3.Lerp clamps its fraction to 0..1,
            // so a late frame still ends at 0.9 scale.
            collectingItem.transform.localScale = Vector3.Lerp(startScale, endScale, (Time.time - startTime) / time);
        }).OnComplete(() =>
        {
            // The guard keeps the amount at zero or above when more items arrive than are still
            // needed.
            if (wantedTarget.amount > 0)
                wantedTarget.amount--;

            targetUI.UpdateTargetAmount();

            if (IsLevelComplete())
            {
                if (IsLevelComplete())
                {
                    matchCount = 0;
                    // InvokeRepeating calls FindMatches by name, first immediately and then every
                    // 0.5 s, until it is cancelled elsewhere.
                    InvokeRepeating("FindMatches", 0.0f, 0.5f);
                }
            }

            Destroy(collectingItem.gameObject);
        });
    }
    /// <summary>
    /// Returns the types of collectable targets that are still needed (amount &gt; 0) and have no
    /// instance on the board. It returns null when there are no collectable targets or nothing
    /// qualifies. The result is the shared collectableGenerateTypes list itself, cleared at the
    /// start of every call, so callers must not hold it across calls. Example: target A with amount
    /// 2 and none on the board, and target B with amount 0, gives [A].
    /// </summary>
    private List<ItemType> CheckGenerateCollectable()
    {
        if (collectableTargets == null || collectableTargets.Count <= 0)
            return null;
        var catInBoard = GetItemCountInBoard(catTypes);
        int totalTargetCount = 0;
        if (collectableGenerateTypes is not null)
            collectableGenerateTypes.Clear();

        foreach (var target in collectableTargets)
        {
            totalTargetCount += target.amount;
            // Contains stops two targets of the same item type from adding that type twice.
            if (!collectableGenerateTypes.Contains(target.itemType) && target.amount > 0 && GetItemCountInBoard(target.itemType) == 0)
            {
                collectableGenerateTypes.Add(target.itemType);
            }
        }

        if (collectableGenerateTypes != null && collectableGenerateTypes.Count > 0)
        {
            return collectableGenerateTypes;
        }
        return null;
    }


    /// <summary>
    /// Counts nodes whose item type appears in the given list; null nodes and empty nodes are
    /// skipped.
    /// </summary>
    private int GetItemCountInBoard(List<ItemType> types)
    {
        int count = 0;
        Node node = null;
        for (int i = 0; i < nodes.Count; i++)
        {
            node = nodes[i];
            if (node != null && node.item != null && types.Contains(node.item.type))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Single-type form of the count above, with the same skipping of null and empty nodes.
    /// </summary>
    private int GetItemCountInBoard(ItemType type)
    {
        int count = 0;
        foreach (var node in nodes)
        {
            if (node != null && node.item != null && node.item.type == type)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Drops each movable item to the lowest empty storable cell it can reach in its column. Only
    /// the node links and the parent transform are moved here. GetNode is called as (row j, column
    /// i), and rows are scanned from row - 1 upward, so lower items settle first and upper items
    /// can fall into the space they freed.
    /// </summary>
    void SetDropTargets()
    {
        var row = LevelLoader.Instance.row;
        var column = LevelLoader.Instance.column;
        for (var i = 0; i < column; ++i)
        {
            for (var j = row - 1; j >= 0; --j)
            {
                Node n = GetNode(j, i);
                if (n == null)
                    continue;

                Item startItem = n.item;
                if (startItem == null)
                    continue;

                if (startItem.Movable())
                {
                    Node end = n.BottomNeighbor();

                    if (end != null && end.CanGoThrough())
                    {
                        if (end.item == null)
                        {
                            // Starting past the bottom neighbour, end keeps moving to the farthest
                            // empty storable cell. The walk stops at a cell that cannot be passed
                            // or holds an immovable item. Example: an item at row 2 with rows 3–5
                            // empty and an immovable item at row 6 ends at row 5.
                            for (var k = j + 2; k < row; ++k)
                            {
                                if (GetNode(k, i).item == null && GetNode(k, i).CanStoreItem())
                                    end = GetNode(k, i);
                                if (!GetNode(k, i).CanGoThrough())
                                    break;
                                if (GetNode(k, i).item != null && !GetNode(k, i).item.Movable())
                                    break;
                            }
                        }
                        // Rechecked because the bottom neighbour may be occupied or not storable,
                        // in which case the item stays put.
                        if (end != null && end.item == null && end.CanStoreItem())
                        {
                            end.item = startItem;// 将数据移动到底部
                            // Re-parenting makes the item's transform follow its new node; its
                            // position is not set in this method.
                            end.item.transform.SetParent(end.transform);
                            end.item.node = end; // end下落，则item作为数据自然需要同步自己的数据，将掉落后的node作为新node
                            n.item = null; // 但是start node还需要知道它原先的node不再存储着豆子，那么原先的位置也是需要null的对象表达无数据，则置null
                        }
                    }
                }
            }
        }
    }

    /// <param name="matches">连接Node中Item的数量</param>
    public List<List<Item>> GetMatches(FindDirection direction = FindDirection.None, int matches = 3)
    {
        // Asks every non-null node, in row-major order, for its matches in the given direction. It
        // keeps only the lists with at least `matches` items, which is 3 by default.
        List<List<Item>> ret = new List<List<Item>>();

        var row = LevelLoader.Instance.row;
        var column = LevelLoader.Instance.column;

        for (int i = 0; i < row; ++i)
        {
            for (int j = 0; j < column; ++j)
            {
                if (GetNode(i, j) != null)
                {
                    List<Item> currentMatches = GetNode(i, j).FindMatches(direction, matches);
                    if (currentMatches is not null && currentMatches.Count >= matches)// 在交换后棋盘中，每个点都会计算可能产生的Match结果，可以越界边缘点交换
                        ret.Add(currentMatches);
                }
            }
        }


        return ret;
    }

    /// <summary>
    /// If the board has no chocolate but the level has a chocolate target, one random plain item is
    /// turned into chocolate at layer 1. A plain item here is movable, destroyable, not special,
    /// not a timebomb and not collectable. Otherwise every orthogonal neighbour of every chocolate
    /// that passes ChocolateCanSpreadTo is gathered, and one is converted at random. A neighbour
    /// shared by two chocolates is listed twice, which doubles its chance.
    /// </summary>
    void ChocolateSpread()
    {
        var chocolates = GetItems(ItemType.Chocolate);
        var spreadNodes = new List<Node>();

        if (chocolates == null || chocolates.Count <= 0)
        {
            bool hasTargetChocolate = false;
            foreach (var t in LevelLoader.gameTargetData)
            {
                if (t.type == TargetType.Chocolate)
                {
                    hasTargetChocolate = true;
                    break;
                }
            }
            if (hasTargetChocolate)
            {
                List<Item> randomItem = new List<Item>();
                foreach (var n in nodes)
                {
                    if (n == null || n.item == null || !n.item.Movable() || !n.item.Destroyable() || n.item.IsBombBreaker() || n.item.IsButterfly() || n.item.IsBreaker() || n.item.IsRainbowBreaker())
                    {
                        continue;
                    }
                    if (n.item == null)
                        continue;
                    if (n.item.IsTimebomb() || n.item.IsCollectable())
                        continue;
                    randomItem.Add(n.item);
                }
                if (randomItem != null && randomItem.Count > 0)
                {
                    var item = randomItem[UnityEngine.Random.Range(0, randomItem.Count)];
                    item.ChangeType(ItemType.Chocolate);
                    item.layerNumber = 1;
                }
            }
            return;
        }

        // 对棋盘上所有有巧克力豆的豆子，向周围铺巧克力豆
        foreach (var c in chocolates)
        {
            var itemNode = c.node;
            var top = itemNode.TopNeighbor();
            var bottom = itemNode.BottomNeighbor();
            var left = itemNode.leftNeighbor();
            var right = itemNode.RightNeighbor();

            var list = new List<Node> { top, bottom, left, right };
            foreach (var n in list)
            {
                if (ChocolateCanSpreadTo(n))
                {
                    spreadNodes.Add(n);
                }
            }

        }

        if (Util.IsNullOrEmpty(spreadNodes))
        {
            return;
        }

        var randomNode = spreadNodes[UnityEngine.Random.Range(0, spreadNodes.Count)];
        // The node's previous item type is stored by board index before ChangeType overwrites it.
        LevelLoader.Instance.hideConfigItemLayerData[randomNode.OrderOnBoard()] = randomNode.item.type;
        randomNode.item.ChangeType(ItemType.Chocolate);
        randomNode.item.layerNumber = 1;
    }

    /// <summary>
    /// Returns true only for a non-null movable item that is not a coconut, butterfly, rainbow
    /// breaker, timebomb, row or column breaker, or collectable.
    /// </summary>
    bool ChocolateCanSpreadTo(Node n)
    {
        if (n != null && n.item != null && n.item.Movable() && !n.item.IsCoconut() && !n.item.IsButterfly() && !n.item.IsRainbowBreaker() && !n.item.IsTimebomb() && !n.item.IsColOrRowBreaker())
        {
            var item = n.item;
            if (item.IsCollectable())
            {
                return false;
            }
            return true;
        }
        return false;
    }

    #region factory
    /// <summary>
    /// Runs the production synchronously, then lowers flyingItem by one.
    /// </summary>
    public void FactoryProduce(Item item)
    {
        FactoryProduceCoroutine(item);
        flyingItem--;
    }

    /// <summary>
    /// Picks random nodes, up to 1000 tries, to find at most four targets. A target must be
    /// storable, not already targeted, and either empty or holding a plain cookie of another colour
    /// with no oil or lock, while the factory itself has no movable oil. Each pick launches a
    /// sprite that flies from the factory in 0.9 s, with flyingItem raised for the flight and
    /// lowered when it lands.
    /// </summary>
    public void FactoryProduceCoroutine(Item item)
    {
        try
        {
            var produceCount = 0;
            var targetItems = GetListItem();
            // The 1000-try cap ends the loop when fewer than four eligible nodes exist.
            for (int tries = 0; produceCount < 4 && tries < 1000; tries++)
            {
                var nn = nodes[UnityEngine.Random.Range(0, nodes.Count)];
                if (nn != null && nn.CanStoreItem() && !factoryProduceNodeList.Contains(nn))
                {
                    if (nn.item != null && !nn.item.IsFactory() && nn.item.IsCookie() && nn.oil == null && nn.lockScript == null && item.movableOil == null && nn.item.color != item.color)
                    {
                        produceCount++;
                        // Reserving the node in factoryProduceNodeList stops a second flight from
                        // choosing it until this one lands.
                        factoryProduceNodeList.Add(nn);
                        var orignPos = item.transform.position;
                        var targetPos = nn.item.transform.position;
                        orignPos.z = -19f;
                        targetPos.z = -19f;
                        // The sprite index is the factory colour minus one.
                        var displayItem = ResourceManager.CreateSprite("Textures/symbol/f" + (item.color - 1));
                        displayItem.transform.position = orignPos;
                        displayItem.GetComponent<SpriteRenderer>().sortingOrder = 99;
                        flyingItem++;
                        displayItem.transform.DOMove(targetPos, 0.9f).SetEase(Ease.InSine).OnStart(() =>
                        {
                        }).OnComplete(() =>
                        {
                            item.inProducing = false;
                            flyingItem--;
                            GameObject.Destroy(displayItem);
                            // The node's contents may change during the 0.9 s flight, so on
                            // arrival an empty node gets a new cookie and an occupied node is
                            // recoloured.
                            if (nn.item == null)
                                nn.GenerateItem((ItemType)Enum.Parse(typeof(ItemType), "Cookie" + item.color));
                            else
                                nn.item.ChangeColor(item.color);
                            factoryProduceNodeList.Remove(nn);
                        });
                    }
                    else if (nn.item == null)
                    {
                        produceCount++;
                        factoryProduceNodeList.Add(nn);
                        var orignPos = item.transform.position;
                        // An empty node has no item transform, so the flight aims at the node's
                        // own world position.
                        var targetPos = nn.WorldPosition();
                        orignPos.z = -19f;
                        targetPos.z = -19f;
                        var displayItem = ResourceManager.CreateSprite("Textures/symbol/f" + (item.color - 1));
                        displayItem.transform.position = orignPos;
                        displayItem.GetComponent<SpriteRenderer>().sortingOrder = 99;
                        flyingItem++;
                        displayItem.transform.DOMove(targetPos, 0.9f).SetEase(Ease.InSine).OnStart(() =>
                        {
                        }).OnComplete(() =>
                        {
                            item.inProducing = false;
                            flyingItem--;
                            GameObject.Destroy(displayItem);
                            if (nn.item == null)
                                nn.GenerateItem((ItemType)Enum.Parse(typeof(ItemType), "Cookie" + item.color));
                            else
                                nn.item.ChangeColor(item.color);
                            factoryProduceNodeList.Remove(nn);
                        });
                    }
                }
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    #endregion

    #region 蛋糕

    /// <summary>
    /// A coroutine that waits 1 s, destroys every non-cake item and runs JellyExplode on nodes that
    /// are empty or hold cake. It then destroys every part of the cake at cakeWaitForDestroyIndex,
    /// waits 0.1 s and resets the index to -1. flyingItem stays raised for the whole sequence, and
    /// cakeIndexDict must contain that index by then or the lookup throws.
    /// </summary>
    public IEnumerator CakeExplosion()
    {
        Debug.Log("CakeExplosion");
        flyingItem++;
        yield return Yielders.GetWaitForSeconds(1f);
        var items = GetListItem();
        var allNodes = GetNodes();
        foreach (var node in allNodes)
        {
            if (node == null)
            {
                continue;
            }
            Item item = node.item;
            if (item != null && !item.IsCake())
            {
                item.Destroy(false, true);
            }
            else
            {
                node.JellyExplode();
            }
        }
        for (int i = 0; i < cakeIndexDict[cakeWaitForDestroyIndex].cakeParts.Count; ++i)
        {
            cakeIndexDict[cakeWaitForDestroyIndex].cakeParts[i].item.Destroy(true, true);
        }
        yield return Yielders.GetWaitForSeconds(0.1f);
        cakeWaitForDestroyIndex = -1;
        flyingItem--;

    }
    #endregion

    /// <summary>
    /// Destroys every item from GetListItem with the same flags that the wave clears use.
    /// </summary>
    private void DestroyAllItem()
    {
        List<Item> items = GetListItem();
        foreach (var item in items)
        {
            if (item != null)
            {
                item.Destroy(false, true);
            }
        }

    }

    public void DestroyAllItems(Item item)
    {
        StartCoroutine(DestroyALlItemsCoroutine(item));
    }

    /// <summary>
    /// After 0.1 s this starts the camera water wave at the item and grows a radius at 4.5 units/s
    /// until it reaches 20, which takes about 4.4 s. Each frame, every not-yet-hit item inside the
    /// radius is destroyed, and movable ones are first punched outward. It then waits 0.1 s, clears
    /// inBreakerEffect and runs FindMatches.
    /// </summary>
    IEnumerator DestroyALlItemsCoroutine(Item i)
    {
        yield return Yielders.GetWaitForSeconds(0.1f);

        Camera.main.transform.GetComponent<WaterWaveEffect>().enabled = true;
        Camera.main.transform.GetComponent<WaterWaveEffect>().enableEffect = true;
        Camera.main.transform.GetComponent<WaterWaveEffect>().StartWave(i.transform.position);
        // The item list is a snapshot taken once, so items created during the wave are not hit.
        var items = GetListItem();
        List<Item> effectedItems = new List<Item>();
        float effectRaidus = 0;
        float speed = 4.5f;
        inBreakerEffect = true;
        var startPos = i.transform.position;
        while (effectRaidus < 20)
        {
            effectRaidus += speed * Time.deltaTime;
            Debug.DrawLine(startPos, startPos + effectRaidus * Vector3.right);
            foreach (var item in items)
            {
                // effectedItems makes each item be handled once, even though every frame rescans
                // the whole list.
                if (!effectedItems.Contains(item) && item != null && effectRaidus > Vector3.Distance(item.transform.position, startPos))
                {
                    //Destroy item on effect radius ...

                    effectedItems.Add(item);
                    Node currentNode = item.node;

                    // An item already detached from its node is only marked as hit, not destroyed
                    // again.
                    if (currentNode == null || currentNode.item == null)
                    {
                        continue;
                    }

                    //Animate the item before destroy ...
                    if (item.Movable())
                    {
                        var bombDirection = item.transform.position - startPos;
                        bombDirection = bombDirection.normalized;

                        // Push strength is bombPower divided by the square root of the distance:
                        // at distance 4 it is bombPower / 2, so nearer items are pushed harder.
                        float distance01 = Mathf.Sqrt(Vector3.Distance(item.transform.position, startPos));


                        float power = (bombPower / distance01);
                        bombDirection = bombDirection * power;

                        var pineItemSprite = item.transform.GetChild(0);
                        pineItemSprite.transform.localPosition = Vector3.zero;
                        // Resetting the sprite offset and killing its running tweens keeps
                        // overlapping punches from leaving a lasting offset.
                        DOTween.Kill(pineItemSprite, false);
                        item.transform.GetChild(0).transform.DOPunchPosition(bombDirection,
                                    bombPunch.duration, bombPunch.vibrato).OnComplete(() =>
                                    {
                                        pineItemSprite.transform.localPosition = Vector3.zero;
                                    });

                        item.transform.GetChild(0).transform.DOPunchScale(bombDirection * 0.1f,
                           bombPunch.duration, bombPunch.vibrato).OnComplete(() =>
                           {
                               pineItemSprite.transform.localScale = Vector3.one;
                           });
                    }

                    item.Destroy(false, true);
                }
            }

            yield return new WaitForEndOfFrame();
        }

        yield return Yielders.GetWaitForSeconds(0.1f);

        inBreakerEffect = false;

        FindMatches();// Rainbow找Match
    }

    public void TwoRainbowDestroy(Item item, Item item2)
    {
        StartCoroutine(TwoRainbowDestroyCoroutine(item, item2));
    }

    /// <summary>
    /// Plays launch effects for both rainbows, destroys them after 0.42 s, then runs a wave from
    /// the first one's position. The wave grows until its radius reaches 5 + 1.5 × the distance to
    /// node (4, 4); a start 3 units from that node gives 9.5. Every hit item gets
    /// dontDestroyNeighbor set before it is destroyed. The coroutine then disables the wave effect,
    /// runs FindMatches, destroys the particles and clears inRainbowDestroy.
    /// </summary>
    IEnumerator TwoRainbowDestroyCoroutine(Item i, Item i2)
    {
        // Footcloth is checked while both rainbows still sit on their nodes; if either has it,
        // every node the wave hits spreads footcloth.
        bool footclothSpread = false;
        if (i.node.footcloth != null || i2.node.footcloth != null)
            footclothSpread = true;
        inRainbowDestroy = true;
        AudioManager.Instance.PlaySoundToolSameSame();
        // The start point is captured before the rainbows are destroyed.
        Vector3 startPos = i.transform.position;

        var fashe1 = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fashe", i.transform.position);
        var fashe2 = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fashe", i2.transform.position);

        var effectTwoRainbowStep1 = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_two1", i.transform.position);
        yield return Yielders.GetWaitForSeconds(0.1f);
        Destroy(fashe1);
        Destroy(fashe2);

        var flyend1 = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fly_end", i.transform.position);
        var flyend2 = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fly_end", i2.transform.position);

        Camera.main.transform.GetComponent<WaterWaveEffect>().enabled = true;
        Camera.main.transform.GetComponent<WaterWaveEffect>().enableEffect = true;
        Camera.main.transform.GetComponent<WaterWaveEffect>().StartWave(i.transform.position);

        yield return Yielders.GetWaitForSeconds(0.32f);
        i.Destroy(true, true);
        i2.Destroy(true, true);

        var effectTwoRainbowExplode = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_two2", i2.transform.position);

        var items = GetListItem();
        List<Item> effectedItems = new List<Item>();
        float effectRaidus = 0;
        float speed = 4.5f;
        inBreakerEffect = true;
        var requiredRedius = 5 + (startPos - transform.TransformPoint(NodeLocalPosition(4, 4))).magnitude * 1.5f;
        Debug.Log("Redius: " + requiredRedius);
        Debug.Log("StartPos: " + (startPos - transform.TransformPoint(NodeLocalPosition(5, 5))).magnitude);
        while (effectRaidus < requiredRedius)
        {
            effectRaidus += speed * Time.deltaTime;
            Debug.DrawLine(startPos, startPos + effectRaidus * Vector3.right);
            foreach (var item in items)
            {
                if (!effectedItems.Contains(item) && item != null && effectRaidus > Vector3.Distance(item.transform.position, startPos))
                {
                    //Destroy item on effect radius ...

                    effectedItems.Add(item);
                    Node currentNode = item.node;

                    if (currentNode == null || currentNode.item == null)
                    {
                        continue;
                    }
                    if (currentNode != null && footclothSpread == true)
                        currentNode.FootclothSpread();
                    if (item.Movable())
                    {
                        var bombDirection = item.transform.position - startPos;
                        bombDirection = bombDirection.normalized;

                        float distance01 = Mathf.Sqrt(Vector3.Distance(item.transform.position, startPos));

                        float power = (bombPower / distance01);
                        bombDirection = bombDirection * power;

                        var pineItemSprite = item.transform.GetChild(0);
                        pineItemSprite.transform.localPosition = Vector3.zero;

                        item.dontDestroyNeighbor = true;
                        item.Destroy(false, true);
                    }
                    else
                    {
                        item.dontDestroyNeighbor = true;
                        item.Destroy(false, true);
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }
        yield return Yielders.GetWaitForSeconds(0.1f);
        inBreakerEffect = false;

        Camera.main.transform.GetComponent<WaterWaveEffect>().enabled = false;

        FindMatches();// Rainbow找Match

        Destroy(effectTwoRainbowStep1);
        Destroy(flyend1);
        Destroy(flyend2);

        inRainbowDestroy = false;
    }

    /// <summary>
    /// If moves remain, or any storable node still holds a breaker or rainbow cookie, the game
    /// enters BonusTime. That stops the timer, shows the completion word and sound, waits 2.5 s and
    /// starts BonusTime. Otherwise the state becomes GameWin and the win UI appears after 1.5 s.
    /// </summary>
    IEnumerator OnLevelComplete()
    {
        if (MoveLeft > 0 || nodes.Find(a => a != null && a.CanStoreItem() && a.item != null && (a.item.IsBreaker() || a.item.IsCookieRainbow())))
        {
            stopTimer = true;
            state = GameState.BonusTime;

            tipWordUI.Show("Textures/word/word_complete", 0f);
            AudioManager.Instance.PlaySound("Sound/word_missioncompleted");
            yield return Yielders.GetWaitForSeconds(2.5f);
            StartCoroutine(BonusTime());
            yield break;
        }
        else
        {
            state = GameState.GameWin;
            yield return Yielders.GetWaitForSeconds(1.5f);
            winUI.Show();
            yield break;
        }
    }

    /// <summary>
    /// Sets GameFailed and, after 0.5 s, lowers matchCount, releases swapLock and shows the
    /// out-of-moves UI.
    /// </summary>
    IEnumerator OnLevelFailed()
    {
        state = GameState.GameFailed;
        yield return Yielders.GetWaitForSeconds(0.5f);
        matchCount--;
        swapLock = false;
        outofmoveUI.Show();

    }
}
