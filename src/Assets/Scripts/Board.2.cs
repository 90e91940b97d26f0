/*
 * Resolves the board after a move in the match game. The DestroyMatches coroutine works in rounds:
 * it collects same-type, bomb-shape, row/column-shape and plain three-or-more groups, and turns
 * them into combines or destructions. It then waits for the flying, destroying and dropping
 * counters to reach zero, refills, and runs again while GetMatches still reports matches. When the
 * cascade ends, a matchCount guard lets one instance do the end-of-turn work: road tracks scroll,
 * time or move limits are checked, monsters advance, hints and chocolate spread run, and combo
 * words are shown. MissionResultCheck decides win or fail from the moves left and the same
 * in-flight counters. The remaining helpers find bomb centres, monster top rows and road
 * rotations, and work through shared Board flags such as swapLock, canRoadMove and canMoveMonster.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public partial class Board : MonoBehaviour
{
    /// <summary>
    /// Each pass of the outer loop is one cascade round: scan, destroy, wait, refill, and check
    /// again for matches. Special groups are scanned before plain ones, and in this order:
    /// same-type, then bomb, then row/column. isCombineDestroy is set when any special group is
    /// found and is not cleared between rounds, so every later round of this call also takes the
    /// extra waitTime04 pause.
    /// </summary>
    private IEnumerator DestroyMatches()
    {
        // combo starts at 0 and goes up only when a finished round leaves new matches. The first
        // round's sound uses combo 0, and a cascade of three rounds ends with combo 2.
        int combo = 0;
        bool isCombineDestroy = false;

        // These buckets hold copies of the groups found in the current round, one bucket per kind.
        // They are cleared at the top of every round and destroyed together in the final block.
        List<List<Item>> listlistMatchedRainbow = new List<List<Item>>();
        List<List<Item>> listlistMatchedBomb = new List<List<Item>>();
        List<List<Item>> listlistMatchedColRow = new List<List<Item>>();
        List<List<Item>> listlistMatchedNormal = new List<List<Item>>();

        while (true)
        {
            listlistMatchedRainbow.Clear();
            listlistMatchedBomb.Clear();
            listlistMatchedColRow.Clear();
            listlistMatchedNormal.Clear();

            yield return Yielders.GetWaitForSeconds(.02f);
            // On each iteration, Clear empties the list returned for the previous node. That is
            // why a found group is copied into temp before it is stored; otherwise the stored
            // group could be emptied by the next iteration.
            List<Item> listMatchedRainbow = new List<Item>();
            foreach (var n in nodes)
            {
                if (!n.CanGoToMatching()) continue;
                listMatchedRainbow?.Clear();
                listMatchedRainbow = n.GetMatchesSame();

                if (listMatchedRainbow != null && listMatchedRainbow.Count > 0)
                {
                    List<Item> temp = new List<Item>(listMatchedRainbow);
                    listlistMatchedRainbow.Add(temp);
                    // The group is handed to SetItemsToBeCombine as soon as it is found, before
                    // the scan moves on to the next node.
                    SetItemsToBeCombine(listMatchedRainbow);
                    isCombineDestroy = true;
                }
            }

            // Receives the node chosen as the centre of a bomb combine in the bomb branch below.
            Node centerNode = null;
            List<Item> listMatchedBomb = new List<Item>();
            foreach (var n in nodes)
            {
                if (!n.CanGoToMatching()) continue;
                listMatchedBomb?.Clear();
                listMatchedBomb = n.GetMatchesBomb();

                if (listMatchedBomb != null && listMatchedBomb.Count > 0)
                {
                    List<Item> temp = new List<Item>(listMatchedBomb);
                    listlistMatchedBomb.Add(temp);
                    SetItemsToBeCombine(listMatchedBomb);
                    isCombineDestroy = true;
                }
            }

            // Receives the item that a row/column group collapses into, chosen in the row/column
            // branch below.
            Item combineTo = null;
            List<Item> listMatchedColRow = new List<Item>();
            foreach (var n in nodes)
            {
                if (!n.CanGoToMatching()) continue;
                listMatchedColRow?.Clear();
                listMatchedColRow = n.GetMatchesColRow();

                if (listMatchedColRow != null && listMatchedColRow.Count > 0)
                {
                    List<Item> temp = new List<Item>(listMatchedColRow);
                    listlistMatchedColRow.Add(temp);
                    SetItemsToBeCombine(listMatchedColRow);
                    isCombineDestroy = true;
                }
            }

            List<Item> matchItems = new List<Item>();
            foreach (var n in nodes)
            {
                if (!n.CanGoToMatching()) continue;
                matchItems?.Clear();
                matchItems = n.GetMatchesNormal();

                // Plain groups need at least three items, whereas the special scans accept any
                // non-empty list.
                if (matchItems != null && matchItems.Count > 2)
                {
                    List<Item> temp = new List<Item>(matchItems);
                    listlistMatchedNormal.Add(temp);

                    for (int i = 0; i < matchItems.Count; i++)//等待销毁
                    {
                        // Plain matches are only flagged here with toBeDestroy; they are destroyed
                        // in the final block below, and they never go through SetItemsToBeCombine.
                        matchItems[i].toBeDestroy = true;
                    }

                }
            }

            {//最终销毁
                // The same footcloth rule is applied to each kind of group. If any member's node
                // has a footcloth, every member node that lacks one gets a new footcloth. Each
                // footcloth added lowers the Footcloth target amount by one, not going below zero,
                // and the target UI is refreshed.
                bool hasFootcloth = false;
                foreach (var list in listlistMatchedRainbow)//大十字销毁
                {
                    hasFootcloth = false;
                    foreach (Item item in list)
                    {
                        if (item.node.footcloth != null)
                        {
                            hasFootcloth = true;
                            break;
                        }
                    }
                    if (hasFootcloth)
                    {
                        foreach (Item item in list)
                        {
                            if (item.node.footcloth == null)
                            {
                                Node tempNode = item.node;
                                // The footcloth prefab is created as a child of the node, centred
                                // on it and drawn at sorting order 2.
                                GameObject temp = Instantiate(Resources.Load("Prefabs/Items/footcloth"), tempNode.transform) as GameObject;
                                temp.transform.localPosition = Vector3.zero;
                                temp.GetComponent<SpriteRenderer>().sortingOrder = 2;
                                tempNode.footcloth = temp.AddComponent<Footcloth>();

                                GameTarget cur = LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Footcloth);
                                if (cur.amount > 0)
                                {
                                    cur.amount--;
                                }
                                targetUI.UpdateTargetAmount();
                            }
                        }
                    }

                    // The Find result is used as a condition. When some member already has a
                    // pending next type, the whole group flies to that member and no new special
                    // item is assigned.
                    if (list.Find(a => a.next != ItemType.None))
                    {
                        Vector3 endPositon = list.Find(a => a.next != ItemType.None).transform.position;
                        foreach (Item item in list)
                        {
                            item.DestroyByCombine(endPositon);
                        }
                    }
                    else if (list != null && list.Count > 0)
                    {
                        // With no pending next type, the middle member gets CookieRainbow, at
                        // index (Count - 1) / 2; for five items that is index 2. The Find below
                        // relies on that member now reporting a next type, which gives the target
                        // position.
                        list[(list.Count - 1) / 2].Next = ItemType.CookieRainbow;
                        Vector3 endPositon = list.Find(a => a.next != ItemType.None).transform.position;
                        foreach (Item item in list)
                        {
                            item.DestroyByCombine(endPositon);
                        }
                    }
                    else
                    {
                        foreach (Item item in list)
                        {
                            item.Destroy(false, true);
                        }
                    }

                }

                foreach (var list in listlistMatchedBomb)//炸弹销毁
                {
                    hasFootcloth = false;
                    foreach (Item item in list)
                    {
                        if (item.node.footcloth != null)
                        {
                            hasFootcloth = true;
                            break;
                        }
                    }
                    if (hasFootcloth)
                    {
                        foreach (Item item in list)
                        {
                            if (item.node.footcloth == null)
                            {
                                Node tempNode = item.node;
                                GameObject temp = Instantiate(Resources.Load("Prefabs/Items/footcloth"), tempNode.transform) as GameObject;
                                temp.transform.localPosition = Vector3.zero;
                                temp.GetComponent<SpriteRenderer>().sortingOrder = 2;
                                tempNode.footcloth = temp.AddComponent<Footcloth>();

                                GameTarget cur = LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Footcloth);
                                if (cur.amount > 0)
                                {
                                    cur.amount--;
                                }
                                targetUI.UpdateTargetAmount();
                            }
                        }
                    }
                    if (list.Find(a => a.next != ItemType.None))
                    {
                        Vector3 endPositon = list.Find(a => a.next != ItemType.None).transform.position;
                        foreach (Item item in list)
                        {
                            item.DestroyByCombine(endPositon);
                        }
                    }
                    else if (list != null && list.Count > 0)
                    {
                        // The bomb is placed at the node where the group's shared row and shared
                        // column cross, as found by GetBombCombineCenter. That node's item gets
                        // the bomb breaker that matches its own type.
                        centerNode = GetBombCombineCenter(list);
                        centerNode.item.Next = centerNode.item.GetBombBreaker(centerNode.item.type);

                        Vector3 endPositon = list.Find(a => a.next != ItemType.None).transform.position;
                        foreach (Item item in list)
                        {
                            item.DestroyByCombine(endPositon);
                        }
                    }
                    else
                    {
                        foreach (Item item in list)
                        {
                            item.Destroy(false, true);
                        }
                    }
                }

                foreach (var list in listlistMatchedColRow)//横纵向销毁
                {
                    hasFootcloth = false;
                    foreach (Item item in list)
                    {
                        if (item.node.footcloth != null)
                        {
                            hasFootcloth = true;
                            break;
                        }
                    }
                    if (hasFootcloth)
                    {
                        foreach (Item item in list)
                        {
                            if (item.node.footcloth == null)
                            {
                                Node tempNode = item.node;
                                GameObject temp = Instantiate(Resources.Load("Prefabs/Items/footcloth"), tempNode.transform) as GameObject;
                                temp.transform.localPosition = Vector3.zero;
                                temp.GetComponent<SpriteRenderer>().sortingOrder = 2;
                                tempNode.footcloth = temp.AddComponent<Footcloth>();

                                GameTarget cur = LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Footcloth);
                                if (cur.amount > 0)
                                {
                                    cur.amount--;
                                }
                                targetUI.UpdateTargetAmount();
                            }
                        }
                    }
                    if (list.Find(a => a.next != ItemType.None))
                    {
                        Vector3 endPositon = list.Find(a => a.next != ItemType.None).transform.position;
                        foreach (Item item in list)
                        {
                            item.DestroyByCombine(endPositon);
                        }
                    }
                    else if (list != null && list.Count > 0)
                    {
                        // The target is the member with the largest lastDropOverTime, which means
                        // the item that finished dropping last. On a tie, the earlier member in
                        // the list is kept because the comparison is strict.
                        combineTo = list[0];
                        for (int j = 0; j < list.Count; j++)
                        {
                            if (list[j].lastDropOverTime > combineTo.lastDropOverTime)
                            {
                                combineTo = list[j];
                            }
                        }
                        // The breaker's direction comes from the offset between the first two
                        // members, with its x and y swapped. For example, members at x = 0 and x =
                        // 1 give (-1, 0, 0), which is passed as (0, -1, 0). This step needs at
                        // least two members.
                        Vector3 temp = list[0].transform.position - list[1].transform.position;
                        combineTo.Next = combineTo.GetColRowBreaker(combineTo.type, new Vector3(temp.y, temp.x, 0));

                        Vector3 endPositon = list.Find(a => a.next != ItemType.None).transform.position;
                        foreach (Item item in list)
                        {
                            item.DestroyByCombine(endPositon);
                        }
                    }
                    else
                    {
                        foreach (Item item in list)
                        {
                            item.Destroy(false, true);
                        }
                    }
                }

                foreach (var list in listlistMatchedNormal)//普通三消
                {
                    hasFootcloth = false;
                    foreach (Item item in list)
                    {
                        if (item.node.footcloth != null)
                        {
                            hasFootcloth = true;
                            break;
                        }
                    }
                    if (hasFootcloth)
                    {
                        foreach (Item item in list)
                        {
                            if (item.node.footcloth == null)
                            {
                                Node tempNode = item.node;
                                GameObject temp = Instantiate(Resources.Load("Prefabs/Items/footcloth"), tempNode.transform) as GameObject;
                                temp.transform.localPosition = Vector3.zero;
                                temp.GetComponent<SpriteRenderer>().sortingOrder = 2;
                                tempNode.footcloth = temp.AddComponent<Footcloth>();

                                GameTarget cur = LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Footcloth);
                                if (cur.amount > 0)
                                {
                                    cur.amount--;
                                }
                                targetUI.UpdateTargetAmount();
                            }
                        }
                    }
                    // Plain groups never combine; each member is destroyed directly.
                    foreach (Item item in list)
                    {
                        item.Destroy(false, true);
                    }
                }

            }

            // The combo sound for this round uses the current combo count.
            AudioManager.Instance.PlaySoundCombo(combo);

            // The board polls every 0.02 s until flying items have landed and destroy animations
            // have finished, so that the refill does not start while nodes are still occupied.
            while (flyingItem > 0)//等待生成的目标检测
            {
                yield return Yielders.GetWaitForSeconds(.02f);
            }

            while (DestroyingItem > 0)
            {
                yield return Yielders.GetWaitForSeconds(.02f);
            }
            yield return Yielders.GetWaitForSeconds(.02f);
            //等待炸弹/彩虹引导的爆炸
            if (isCombineDestroy)
            {
                // This extra pause gives the blasts started by bomb or rainbow combines time to
                // finish.
                yield return Yielders.GetWaitForSeconds(waitTime04);
            }
            //等待大十字的炸开
            if (inBigCross)
            {
                // This waits for the big-cross blast, then clears the flag so the next round does
                // not wait for it again.
                yield return Yielders.GetWaitForSeconds(waitTime02);
                inBigCross = false;
            }
            //填补空位置
            GenerateNewItem();
            //掉落方块
            Fill();

            // Refill repeats while items are still dropping, so gaps that appear during the drop
            // are filled as well.
            yield return Yielders.GetWaitForSeconds(.02f);
            while (DroppingItem > 0)
            {
                GenerateNewItem();
                Fill();
                yield return Yielders.GetWaitForSeconds(.02f);
            }
            // If the settled board has matches, another round runs and combo goes up. Otherwise
            // the cascade ends.
            if (GetMatches().Count > 0)
            {
                combo++;
            }
            else
            {
                break;
            }
        }

        // matchCount is raised here and lowered on every exit from the rest of this method. If the
        // count is above 1, another instance is already in the end-of-turn phase, so this one
        // backs out and leaves that work to it.
        matchCount++;
        if (matchCount > 1) // 别的过程已触发检测
        {
            matchCount--;
            yield break; //退出检测
        }

        //游戏未失败
        if (state == GameState.Normal)
        {
            //循环等待滚动出去
            while (WaitForRoadMove())
            {
                // Roads wait until none of their items is swapping or being destroyed.
                yield return Yielders.GetWaitForSeconds(.02f);
            }
            //如果滚动轨道可以滚动
            if (CanRoadMove())
            {
                //锁住没有Match方块的Item
                LockItemsInRoad();
                // LockItemsInRoad is called first, and after a short pause the road sound plays
                // and every road turns one step.
                yield return Yielders.GetWaitForSeconds(.02f);
                AudioManager.Instance.PlaySoundRoad();

                yield return StartCoroutine(RoadMove());
                // The loop waits for the road tweens to report completion through
                // roadMoveItemCount. It gives up after one second of Time.time, even if some
                // tweens have not finished.
                float timer = Time.time;

                while (roadMoveItemCount > 0)
                {
                    if (Time.time - timer > 1f)
                    {
                        break;
                    }
                    yield return Yielders.GetWaitForSeconds(.1f);
                }

                // Items shifted by the road may now line up, so matching is run again.
                FindMatches();

                yield return Yielders.GetWaitForSeconds(.1f);
            }

            if (timeMode)
            {
                // In timed levels, a finished level starts OnLevelComplete here but does not stop
                // this method; the hint and chocolate steps below still run.
                if (TimeLeft > 0)
                {
                    if (IsLevelComplete())
                    {
                        StartCoroutine(OnLevelComplete());
                    }

                    yield return Yielders.GetWaitForSeconds(.5f);

                    if (CanMoveMonster())
                    {
                        yield return new WaitForEndOfFrame();

                        // This pass runs only when CanMoveMonster grants it, and it consumes the
                        // monster flag.
                        FindMatches();

                        yield return Yielders.GetWaitForSeconds(.5f);
                    }

                    // If none of the three hint searches finds a playable move, the board is
                    // regenerated after a one-second pause. Hint is called in either case.
                    if (!GetHintByRainbow() && !GetHintByColRowBomb() && !GetHintByColor())
                    {
                        yield return Yielders.GetWaitForSeconds(1f);
                        StartCoroutine(NoMatchesRegenerateCoroutine());
                    }
                    Hint();

                    // Chocolate spreads only after a round caused by a swap in which no chocolate
                    // was destroyed. Both flags are reset so the next turn starts clean.
                    if (findMatchesCauseBySwap)
                    {
                        if (!destroyedChocolate)
                        {
                            ChocolateSpread();
                        }
                        destroyedChocolate = false;
                    }
                    findMatchesCauseBySwap = false;
                }
                else
                {
                    // When time has run out, the level is won if every target is met and lost
                    // otherwise. Both outcomes stop the timer, release matchCount and end the
                    // coroutine.
                    if (IsLevelComplete())
                    {
                        stopTimer = true;
                        state = GameState.GameWin;

                        yield return Yielders.GetWaitForSeconds(.5f);
                        winUI.Show();
                        matchCount--;
                        yield break;
                    }
                    else
                    {
                        stopTimer = true;
                        state = GameState.GameFailed;
                        yield return Yielders.GetWaitForSeconds(.5f);
                        swapLock = false;
                        outofmoveUI.ShowNoMoreTime();
                        matchCount--;
                        yield break;
                    }
                }

            }
            else
            {
                // In move-limited levels this block runs only while moves remain.
                if (MoveLeft > 0)
                {
                    if (CanMoveMonster())
                    {
                        yield return StartCoroutine(MoveMonster());
                        // A monster sitting on the top storable row of its column loses the game.
                        // Its first child is moved to the FX layer, scaled five times over one
                        // second and faded over 0.9 s, and is destroyed when the scale finishes.
                        // MoveLeft is forced to 0 and the out-of-moves UI opens.
                        var arriveTopMonsters = GetMonstersArriveTop();
                        if (!Util.IsNullOrEmpty(arriveTopMonsters))
                        {
                            Debug.Log("GameOver! Monster Arrive Top!");
                            state = GameState.GameFailed;
                            yield return Yielders.GetWaitForSeconds(.5f);
                            foreach (Item monster in arriveTopMonsters)
                            {
                                monster.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("FX");
                                monster.transform.GetChild(0).DOScale(Vector3.one * 5f, 1f).SetEase(Ease.OutExpo).OnComplete(() =>
                                {
                                    monster.Destroy(true, true);
                                });
                                monster.transform.GetChild(0).GetComponent<SpriteRenderer>().DOFade(0, 0.9f);
                            }
                            MoveLeft = 0;
                            matchCount--;
                            swapLock = false;
                            yield return Yielders.GetWaitForSeconds(.5f);
                            outofmoveUI.Show();
                            yield break;
                        }
                        yield return Yielders.GetWaitForSeconds(.02f);
                        // The board is re-matched after the monsters move, because monster steps
                        // can form matches.
                        FindMatches();
                        yield return Yielders.GetWaitForSeconds(.5f);
                    }

                    if (!GetHintByRainbow() && !GetHintByColRowBomb() && !GetHintByColor())
                    {
                        yield return Yielders.GetWaitForSeconds(1f);

                        StartCoroutine(NoMatchesRegenerateCoroutine());
                    }
                    Hint();

                    if (findMatchesCauseBySwap)
                    {
                        if (!destroyedChocolate)
                        {
                            ChocolateSpread();
                        }
                        destroyedChocolate = false;
                    }
                    findMatchesCauseBySwap = false;
                }

            }

            // This check runs in both timed and move-limited levels while the state is still
            // Normal. Any time bomb whose counter has reached zero or less fails the game, and
            // every such bomb goes off.
            if (CheckTimebombTimeOver().Count > 0)
            {
                state = GameState.GameFailed;
                TimeBombTimeOver = true;

                var bombs = CheckTimebombTimeOver();
                foreach (Item bomb in bombs)
                {
                    bomb.TimebombBomb();
                }
                yield return Yielders.GetWaitForSeconds(.09f);
                outofmoveUI.Show();
                matchCount--;
                yield break;
            }

            // The praise word appears only when at least six seconds have passed since the last
            // one and the game is still running. combo 1 shows nothing but still resets the timer;
            // combo 2 shows amaze, combo 3 shows excited, and combo 4 or more shows incredible.
            if(combo >= 1 && Time.time- 6f> timeLastShowComboWord && state == GameState.Normal)
            {
                if (combo == 1)
                {

                }
                else if (combo == 2)
                {
                    AudioManager.Instance.PlaySoundAmazing();
                    tipWordUI.Show("Textures/word/word_amaze");
                }
                else if (combo == 3)
                {
                    AudioManager.Instance.PlaySoundExcited();
                    tipWordUI.Show("Textures/word/word_excited");
                }
                else if (combo >= 4)
                {
                    AudioManager.Instance.PlaySoundIncredible();
                    tipWordUI.Show("Textures/word/word_incredible");
                }
                timeLastShowComboWord = Time.time;
            }
        }

        // On the normal exit, the road item list is cleared, this instance's matchCount hold is
        // released and swapping is allowed again.
        roadMoveItemList.Clear();
        matchCount--;
        swapLock = false;
    }

    /// <summary>
    /// Decides the level outcome, but does nothing in bonus, win or failed states. With moves left,
    /// it can only declare a win, and only once nothing is dropping or being destroyed. With no
    /// moves left, it also waits for collectables, flying items and rainbow destruction, then
    /// starts either the win or the fail coroutine. Either result sets missionCompleted.
    /// </summary>
    public void MissionResultCheck()
    {
        if (state == GameState.BonusTime || state == GameState.GameWin || state == GameState.GameFailed)
        {
            return;
        }

        if (MoveLeft > 0)
        {
            if (droppingItem > 0 || DestroyingItem > 0)
            {
                return;
            }

            if (IsLevelComplete())
            {
                StartCoroutine(OnLevelComplete());

                missionCompleted = true;
            }
        }
        else
        {
            if (listFlyingCollectableItem.Count > 0 || DroppingItemList.Count > 0 || listDestroyingItem.Count > 0 || droppingItem > 0 || flyingItem > 0 || listDestroyingItem.Count > 0)
            {
                return;
            }
            if (inRainbowDestroy)
            {
                return;
            }

            if (IsLevelComplete())
            {
                StartCoroutine(OnLevelComplete());

                missionCompleted = true;
            }
            else
            {
                StartCoroutine(OnLevelFailed());

                missionCompleted = true;
            }
        }
    }

    /// <summary>
    /// Counts the group's members per row index i and per column index j. The first i and the first
    /// j, in dictionary enumeration order, that hold more than one member give the centre node. For
    /// a T shape at (2,1), (2,2), (2,3), (3,2), (4,2), row 2 and column 2 each hold three members,
    /// so node (2,2) is returned. When no row or column repeats, -1 is passed for that coordinate.
    /// </summary>
    public Node GetBombCombineCenter(List<Item> listNode)
    {
        int x = -1;
        int y = -1;

        Dictionary<int, int> dIx = new Dictionary<int, int>();
        Dictionary<int, int> dIy = new Dictionary<int, int>();

        for (int i = 0; i < listNode.Count; i++)
        {
            if (dIx.ContainsKey(listNode[i].node.i))
            {
                dIx[listNode[i].node.i] += 1;
            }
            else
            {
                dIx[listNode[i].node.i] = 1;
            }
        }

        for (int i = 0; i < listNode.Count; i++)
        {
            if (dIy.ContainsKey(listNode[i].node.j))
            {
                dIy[listNode[i].node.j] += 1;
            }
            else
            {
                dIy[listNode[i].node.j] = 1;
            }
        }

        foreach (var kv in dIx)
        {
            if (kv.Value > 1)
            {
                x = kv.Key;
                break;
            }
        }

        foreach (var kv in dIy)
        {
            if (kv.Value > 1)
            {
                y = kv.Key;
                break;
            }
        }

        return GetNode(x, y);
    }

    #region 移动棋盘

    /// <summary>
    /// Only the first monster found in nodes is checked. A monster counts as at the top when its
    /// row equals the top storable row of its column.
    /// </summary>
    bool MonsterArriveTop()
    {
        Node monsterNode = nodes.Find(a => a != null && a.item != null && a.item.IsMonster());
        if (monsterNode == null)
        {
            return false;
        }
        Item monster = monsterNode.item;
        if (monster == null)
        {
            return false;
        }
        int colmNum = monster.node.j;
        int topRowNum = GetTopRowNum(colmNum);
        if (monster.node.i == topRowNum)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unlike MonsterArriveTop, this checks every monster on the board. It returns each monster
    /// that stands on the top storable row of its column, or an empty list.
    /// </summary>
    List<Item> GetMonstersArriveTop()
    {
        List<Node> monsters = nodes.FindAll(a => a != null && a.item != null && a.item.IsMonster());
        List<Item> arriveTopMonsters = new List<Item>();

        foreach (Node node in monsters)
        {
            var tempMonster = node.item;
            int colmNum = tempMonster.node.j;
            int topRowNum = GetTopRowNum(colmNum);
            if (tempMonster.node.i == topRowNum)
            {
                arriveTopMonsters.Add(tempMonster);
            }
        }

        return arriveTopMonsters;
    }


    /// <summary>
    /// Scans the column from row 0 with increasing i and returns the first row whose node exists
    /// and can store an item. The column must contain such a node, because the recursion has no
    /// other stopping point.
    /// </summary>
    int GetTopRowNum(int columnNum, int i = 0)
    {
        Node n = GetNode(i, columnNum);
        if (n != null && n.CanStoreItem())
        {
            return i;
        }
        else
        {
            return GetTopRowNum(columnNum, i + 1);
        }
    }

    bool IsLevelFailed()
    {
        return false;
    }
    #endregion

    #region 滚动轨道

    /// <summary>
    /// Scans every node of every road instead of stopping early. It returns true if any item on a
    /// road is swapping or being destroyed, and false when there are no roads.
    /// </summary>
    bool WaitForRoadMove()
    {
        if (Util.IsNullOrEmpty(roads))
        {
            return false;
        }
        bool needWait = false;
        for (int i = 0; i < roads.Count; i++)
        {
            for (int j = 0; j < roads[i].Count; j++)
            {
                Node node = roads[i][j];
                if (node != null && node.item != null)
                {
                    if (node.item.swapping || node.item.destroying)
                    {
                        needWait = true;
                    }
                }
            }
        }
        return needWait;
    }

    /// <summary>
    /// Collects every time bomb whose counter has reached zero or less. The list is empty when
    /// there are none.
    /// </summary>
    List<Item> CheckTimebombTimeOver()
    {
        List<Item> listTimebomb = new List<Item>();
        bool isTimebomb = false;

        for (int i = 0; i < nodes.Count; i++)
        {
            Node n = nodes[i];
            if (n == null || n.item == null || n.item.type != ItemType.Timebomb)
            {
                continue;
            }

            if (n.item.timebombNumber <= 0)
            {
                isTimebomb = true;
                listTimebomb.Add(n.item);
            }
        }

        return listTimebomb;
    }

    /// <summary>
    /// Works only on groups of five or more that have no pending next type. In that case the third
    /// member, at index 2, is turned into CookieRainbow.
    /// </summary>
    void SetRainbowCombie(List<Item> combineList)
    {
        if (combineList.Count < 5)
        {
            return;
        }
        bool a = false;
        foreach (Item i in combineList)
        {
            if (i.next != ItemType.None)
            {
                a = true;
                break;
            }
        }

        if (!a)
        {
            combineList[2].Next = ItemType.CookieRainbow;
        }
    }

    /// <summary>
    /// The canRoadMove flag is cleared before CheckRoadMove runs, so a check that fails still uses
    /// up the chance to move. Roads move again only after other code sets the flag.
    /// </summary>
    public bool CanRoadMove()
    {
        //不存在轨道关卡
        if (Util.IsNullOrEmpty(roads))
        {
            return false;
        }
        //非可移动阶段
        if (!canRoadMove)
        {
            return false;
        }

        canRoadMove = false;
        //检验轨道可移动性,不能移出类型为None的水果
        if (!CheckRoadMove())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Turns each road one step toward index 0: the item at index j moves to node j - 1, and the
    /// head item at index 0 wraps around to the last node. Each move is a 0.5 s OutBack tween, and
    /// each tween lowers roadMoveItemCount when it completes. Each road needs at least two nodes.
    /// </summary>
    private IEnumerator RoadMove()
    {
        float duration = 0.5f;
        for (int i = 0; i < roads.Count; i++)
        {
            bool canAttach = true;
            // A road's ends count as joined only if they differ by at most one in both i and j.
            if (Mathf.Abs(roads[i][0].i - roads[i][roads[i].Count - 1].i) > 1 || Mathf.Abs(roads[i][0].j - roads[i][roads[i].Count - 1].j) > 1)
            {
                canAttach = false;
            }

            Item itemHead = roads[i][0].item;
            Item itemTail = roads[i][roads[i].Count - 1].item;

            // When the ends are not joined, the head item is first moved one nodeSize beyond the
            // tail, along the line from the second-last node to the tail. It then slides into the
            // last node from outside instead of crossing the board.
            if (!canAttach)
            {
                if (itemTail.node.i == roads[i][roads[i].Count - 2].i)
                {
                    if (itemTail.node.j < roads[i][roads[i].Count - 2].j)
                    {
                        itemHead.transform.position = itemTail.transform.position + new Vector3(-nodeSize, 0f);
                    }
                    else
                    {
                        itemHead.transform.position = itemTail.transform.position + new Vector3(nodeSize, 0f);
                    }
                }
                else
                {
                    if (itemTail.node.i < roads[i][roads[i].Count - 2].i)
                    {
                        itemHead.transform.position = itemTail.transform.position + new Vector3(0, nodeSize);
                    }
                    else
                    {
                        itemHead.transform.position = itemTail.transform.position + new Vector3(0, -nodeSize);
                    }
                }
            }

            // The head item loses its node before the other items are attached, and it is attached
            // to the last node once they have moved.
            itemHead.node = null;

            for (int j = 1; j < roads[i].Count; j++)
            {
                Node curNode = roads[i][j];
                Node preNode = j == 0 ? roads[i][roads[i].Count - 1] : roads[i][j - 1];
                Node nextNode = j == roads[i].Count - 1 ? roads[i][0] : roads[i][j + 1];

                roadMoveItemCount++;
                curNode.item.transform.DOMove(preNode.cacheTransform.position, duration).SetEase(Ease.OutBack).onComplete += () =>
                {
                    roadMoveItemCount--;
                };

                curNode.item.AttachTo(preNode);
            }

            roadMoveItemCount++;
            itemHead.transform.DOMove(roads[i][roads[i].Count - 1].cacheTransform.position, duration).SetEase(Ease.OutBack).onComplete += () =>
            {
                roadMoveItemCount--;
            };
            itemHead.AttachTo(roads[i][roads[i].Count - 1]);
        }

        yield return Yielders.GetWaitForSeconds(.02f);
    }

    /// <summary>
    /// Every node on every road must hold an item that reports Movable; one empty or fixed node
    /// blocks all roads. With no roads the result is false.
    /// </summary>
    public bool CheckRoadMove()
    {
        //检查是否可以整体移动
        if (Util.IsNullOrEmpty(roads))
        {
            return false;
        }
        for (int i = 0; i < roads.Count; i++)
        {
            for (int j = 0; j < roads[i].Count; j++)
            {
                Node node = roads[i][j];
                Item item = node.item;
                if (node.item == null || !item.Movable())
                {
                    return false;
                }
            }
        }
        return true;
    }
    #endregion

    #region 通关判断

    /// <summary>
    /// The level is complete when no target still has an amount above zero. An empty target list
    /// also counts as complete.
    /// </summary>
    bool IsLevelComplete()
    {
        List<GameTarget> lo = LevelLoader.gameTargetData.FindAll(a => a.amount > 0);
        if (Util.IsNullOrEmpty(lo))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

    #region Monster

    /// <summary>
    /// Monsters never move before the first move is used, which is when MoveLeft still equals the
    /// level's move count. The canMoveMonster flag is consumed before the board is searched, so it
    /// is spent even if no Monster item is found.
    /// </summary>
    bool CanMoveMonster()
    {
        if (MoveLeft == LevelLoader.moves)
        {
            return false;
        }

        if (!canMoveMonster)
        {
            return false;
        }

        canMoveMonster = false;

        if (nodes.Find(a => a != null && a.item != null && a.item.type == ItemType.Monster) != null)
        {
            return true;
        }

        return false;
    }
    #endregion
}
