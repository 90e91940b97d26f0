/*
 * Collects level targets and drives the board's no-match reshuffle. When no swap is possible,
 * NoMatchesRegenerateCoroutine checks that the board is idle and starts NoMatchesRegenerate, which
 * shrinks and replaces ordinary items, then hands control back through
 * OnRegenerateBoardAnimComplete and FindMatches. The Collect methods are called as pieces are
 * cleared: they match the piece against LevelLoader's target list, lower the matching amounts,
 * refresh targetUI, and launch fly-to-UI coroutines that share the flight curve and the
 * flyingItem, collectingItemGoList and listFlyingCollectableItem bookkeeping. When IsLevelComplete
 * holds, they reset matchCount and schedule repeated FindMatches calls.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;

public partial class Board : MonoBehaviour
{
    /// <summary>
    /// Runs the reshuffle in timed stages: 0.3 s after the shrink starts, particles spawn; at 0.85
    /// s, empty nodes are refilled; at 1.2 s, the action callback runs. Only ordinary movable items
    /// are replaced, so special pieces keep their nodes.
    /// </summary>
    IEnumerator NoMatchesRegenerate(System.Action action)
    {
        bool generateBreaker= false;

        // A second no-match shuffle within 10 seconds of the previous one also drops a
        // Cookie1BombBreaker onto the board. For example, shuffles at 30 s and 36 s give a breaker
        // on the second one, but a third at 50 s does not.
        if (Time.time - lastNoMatchTime < 10)
        {
            generateBreaker = true;

            //生成大破戒
            while (true)
            {
                // Random nodes are tried until one can store an item. An existing item there is
                // converted in place; otherwise a new one is generated.
                Node node = nodes[UnityEngine.Random.Range(0, nodes.Count)];
                if (node != null)
                {
                    if (node.CanStoreItem())
                    {
                        if (node.item != null)
                        {
                            node.item.ChangeType(ItemType.Cookie1BombBreaker);
                        }
                        else
                        {
                            node.GenerateItem(ItemType.Cookie1BombBreaker);
                        }
                        break;
                    }
                }
            }
        }
        // This is updated even when no breaker was made, so the 10-second window always counts
        // from the latest shuffle.
        lastNoMatchTime = Time.time;

        List<Node> listNodeChange = new List<Node>();

        for (int i = 0; i < nodes.Count; i++)
        {
            Node node = nodes[i];

            if (node == null)
            {
                continue;
            }

            if (node.item == null)
            {
                continue;
            }

            Item item = node.item;
            if (!item.Movable())
            {
                continue;
            }

            // Special pieces are excluded. That includes breakers, so the breaker made above is
            // not shrunk away.
            if (
                ((item.IsCoconut() || item.IsCollectable() || item.IsTimebomb() || item.IsCookieRainbow() || item.IsBreaker() || item.IsMonster() || item.IsEgg())))
            {
                continue;
            }

            MovableOil tempMovableOil = null;
            if (item.movableOil != null)
            {
                tempMovableOil = item.movableOil;
            }

            listNodeChange.Add(item.node);

            // The item is not removed from its node now. It stays readable for the particle stage
            // and is destroyed only when the 0.8 s shrink finishes.
            item.transform.DOScale(0f, 0.8f)
            .SetEase(Ease.InBack)
            .OnComplete(() =>
            {
                UnityEngine.Object.Destroy(item.gameObject);
            });
        }

        // At this point the shrink tweens are still running, so nodeParticle.item below still
        // refers to the live item.
        yield return Yielders.GetWaitForSeconds(0.3f);

        for (int i = 0; i < listNodeChange.Count; i++)
        {
            Node nodeParticle = listNodeChange[i];
            if (nodeParticle.item.IsFruit() && !nodeParticle.item.IsBreaker())
            {
                // The effect path is chosen by the item's color minus one and is spawned at the
                // item's current position.
                ParticleManager.Instance.SpawnParticle("Effects/Common/effect_xiaochu_f" + (nodeParticle.item.color - 1), nodeParticle.item.transform.position, null, -2f);
            }
        }

        // 0.3 s + 0.55 s = 0.85 s, which outlasts the 0.8 s shrink. By now the shrunk items are
        // destroyed and compare equal to null under Unity's object equality.
        yield return Yielders.GetWaitForSeconds(0.55f);

        //第二阶段～～生成新的物体
        for (int i = 0; i < listNodeChange.Count; i++)
        {
            Node nodeChange = listNodeChange[i];

            // Nodes whose item is still alive keep it; only nodes left empty are refilled.
            if (nodeChange.item != null)
            {
                continue;
            }

            //生成新的元素来重新填充～～
            nodeChange.GenerateItem();
            // The flag is set right after GenerateItem, so the new item plays its spawn animation.
            nodeChange.item.showSpawnAnim = true;
        }

        yield return Yielders.GetWaitForSeconds(0.35f);

        if (action != null)
        {
            action.Invoke();
        }
    }

    /// <summary>
    /// Entry point for a reshuffle, with guards against reshuffling while the board is busy.
    /// </summary>
    IEnumerator NoMatchesRegenerateCoroutine()
    {
        // While any collected piece is still flying to the UI, the coroutine ends at once. In that
        // case it neither reshuffles nor changes the state.
        while (flyingItem > 0)
            yield break;

        // A reshuffle would replace items that are still falling or being destroyed, so it waits
        // for a settled board.
        if (nodes.Find(a => a != null && a.item != null && (a.item.dropping || a.item.destroying)))
        {
            Debug.Log("Can't Regenerate Because There some item dropping");
            yield break;
        }

        //接住的话状态就是正在重生中
        if (state == GameState.WaitUserSwap)
            state = GameState.NoMatchesRegenerate;
        else
            yield break;

        //关闭地图的出口标志
        foreach (var obj in map_exit_symbols)
        {
            obj.SetActive(false);
        }

        AudioManager.Instance.PlaySound("Sound/word_shuffling");
        tipWordUI.Show("Textures/word/word_shuffing", 0);
        // The callback first restores WaitUserSwap and then calls FindMatches, so the match search
        // runs in the normal waiting state.
        StartCoroutine(NoMatchesRegenerate(() =>
        {
            OnRegenerateBoardAnimComplete();
            FindMatches();
        }));
    }


    /// <summary>
    /// Undoes the setup from NoMatchesRegenerateCoroutine: it reopens input, shows a hint for the
    /// new layout, and re-shows the exit symbols.
    /// </summary>
    void OnRegenerateBoardAnimComplete()
    {
        state = GameState.WaitUserSwap;
        Hint();

        foreach (var obj in map_exit_symbols)
        {
            obj.SetActive(true);
        }
    }

    /// <summary>
    /// 收集小熊coroutine
    /// </summary>
    IEnumerator CollectBearCoroutine(GameObject collectingItem, Vector3 startPos, TargetType targetType, bool decrease, GameTarget wantedTarget)
    {
        // The object stays in collectingItemGoList until it lands, so other code can see that a
        // bear is still in flight.
        collectingItemGoList.Add(collectingItem);

        #region 动画,Item走向目标的动画
        // The bear waits 0.5 s in place before it starts to move. During that wait it is not yet
        // counted in flyingItem.
        yield return Yielders.GetWaitForSeconds(0.5f);
        collectingItem.GetComponent<MeshRenderer>().sortingOrder = 11;
        flyingItem++;
        // The z is fixed at -19 for both ends, so the flight stays on one depth plane in front of
        // the board.
        startPos.z = -19;
        collectingItem.transform.position = startPos;

        //计算目标位置,判断在左边或者右边
        Vector3 targetPos = targetUI.GetTargetItemPosition(wantedTarget);
        targetPos.z = -19;
        bool isLeft = targetPos.x < startPos.x;
        Vector3 posCenter = startPos + (isLeft ? new Vector3(1.3f, -1.7f, 0) : new Vector3(-1.3f, -1.7f, 0));
        Vector3 posCenter2 = startPos + (isLeft ? new Vector3(3.0f, 0, 0) : new Vector3(-3.0f, 0, 0));
        Vector3[] path = new Vector3[] { startPos, posCenter, posCenter2, targetPos };
        float time = UnityEngine.Random.Range(0.7f, 0.9f);
        float speed = 15;
        // Flight time is the flat XY distance divided by speed. For example, 6 units at speed 15
        // take 0.4 s.
        time = Vector3.Distance(new Vector3(startPos.x, startPos.y, 0), new Vector3(targetPos.x, targetPos.y, 0)) / speed;

        Vector3 startScale = collectingItem.transform.localScale;
        Vector3 endScale = 0.2f * Vector3.one;
        float startTime = Time.time;
        bool decreaseAmount = true;
        GameTarget wantedTargetTemp = wantedTarget;
        float timer = 0;
        float bendingFactor = 3.0f; // Adjust pre level
        float bendingDist = 5.0f;
        // The bend grows with distance: 3 per 5 units. A 10-unit flight gets a factor of 6.
        bendingFactor = Vector3.Distance(startPos, targetPos) / bendingDist * bendingFactor;
        while (timer <= time)
        {
            timer += Time.deltaTime;

            // This works out to 1 - cos(t·π/2), where t = timer / time. It is an ease-in that
            // starts slow and reaches 1 at arrival; halfway through, t = 0.5 gives about 0.29.
            float easeTime = Mathf.Sin(timer / time * (Mathf.PI / 2) + (Mathf.PI * 1.5f)) + 1;
            collectingItem.transform.localScale = Vector3.Lerp(startScale, endScale, timer / time);
            collectingItem.transform.position = Vector3.Lerp(startPos, targetPos,
                easeTime);
            // Here cos(e·π/2) - 1 + e is 0 at both ends and peaks mid-flight; at e = 0.5 it is
            // about 0.21. With factor 6, the bear is pushed about 1.2 units along +x and +y, which
            // bows the straight path into an arc.
            float bendingX = Mathf.Sin(easeTime * (Mathf.PI / 2) + Mathf.PI / 2) - (-easeTime + 1);
            float bendingY = Mathf.Sin(easeTime * (Mathf.PI / 2) + Mathf.PI / 2) - (-easeTime + 1);
            float bendingZ = Mathf.Sin(easeTime * (Mathf.PI / 2) + Mathf.PI / 2) - (-easeTime + 1);
            collectingItem.transform.position += new Vector3(bendingFactor * bendingX, bendingFactor * bendingY, 0);
            yield return null;
        }
        #endregion

        #region 动画结束,目标数量逻辑,计算胜利失败及收集物被销毁
        // Unlike most item targets, the bear target is lowered only when the bear lands, and it
        // never goes below zero.
        if (wantedTargetTemp.amount > 0)
        {
            wantedTargetTemp.amount--;
        }

        targetUI.UpdateTargetAmount();
        if (IsLevelComplete())
        {
            if (IsLevelComplete())
                FindMatches();
        }

        if (collectingItemGoList.Contains(collectingItem))
        {
            collectingItemGoList.Remove(collectingItem);
        }
        AudioManager.Instance.PlaySoundCollect();
        Destroy(collectingItem.gameObject);
        // flyingItem is released before FindMatches runs, so a reshuffle can start again
        // afterwards.
        flyingItem--;
        FindMatches();
        #endregion
    }

    /// <summary>
    /// 收集果冻
    /// </summary>
    /// <param name="jelly"></param>
    public void CollectJelly(Jelly jelly)
    {
        // Each Bear target scans the bear layers; a Jelly target counts only Jelly1 pieces. A
        // single call can therefore clear several bears.
        List<GameTarget> gameTargetList = LevelLoader.gameTargetData;

        for (int gameTargetDataIndex = 0; gameTargetDataIndex < gameTargetList.Count; gameTargetDataIndex++)
        {
            if (gameTargetList[gameTargetDataIndex].type == TargetType.Bear)
            {
                if (Util.IsNullOrEmpty(LevelLoader.bearLayerData))
                {
                    // With no bear data, the method returns for the whole call, so no target after
                    // this one in the list is checked.
                    return;
                }
                List<TargetBearData> bearDataList = LevelLoader.bearLayerData;

                for (int bearLDataIndex = 0; bearLDataIndex < LevelLoader.bearLayerData.Count; bearLDataIndex++)
                {
                    // Layers of type "0", "1" or "2" are never counted as bears here.
                    if (bearDataList[bearLDataIndex].type == "0" ||
                        bearDataList[bearLDataIndex].type == "1" ||
                        bearDataList[bearLDataIndex].type == "2")
                    {
                        continue;
                    }
                    // The cleared flag stops a bear from being collected again on a later jelly
                    // clear.
                    if (bearDataList[bearLDataIndex].cleared)
                    {
                        continue;
                    }

                    bool clearBear = true;
                    if(Util.IsNullOrEmpty(bearDataList[bearLDataIndex].nodes))
                    {
                        continue;
                    }
                    // A bear is uncovered only when none of its nodes still holds a jelly. A
                    // single remaining jelly keeps it in place.
                    foreach (Node bearItemNode in bearDataList[bearLDataIndex].nodes)
                    {
                        try
                        {
                            if (bearItemNode != null && bearItemNode.jelly != null)
                            {
                                clearBear = false;
                            }
                        } catch (Exception)
                        {
                            throw;
                        }
                    }
                    if (clearBear)
                    {
                        GameTarget wantedTarget = gameTargetList[gameTargetDataIndex];
                        TargetBearData tempBear = bearDataList[bearLDataIndex];
                        bearDataList[bearLDataIndex].cleared = true;
                        // The order is raised so the old sprite draws above the board until it is
                        // replaced below.
                        tempBear.bearGameObject.GetComponent<SpriteRenderer>().sortingOrder = 119;
                        GameObject markedOldBearGameObject = tempBear.bearGameObject;
                        GameObject newSpineBear = Instantiate(Resources.Load("Prefabs/SpineAnim/jellybear")) as GameObject;//load or Instantiate spine prefabs
                        AudioManager.Instance.PlaySound("Sound/sound_clear_bear");//play sound
                        //重新把spine的位置,缩放倍数,与打空以前的bear保持一致
                        newSpineBear.transform.position = markedOldBearGameObject.transform.position;
                        newSpineBear.transform.localScale = markedOldBearGameObject.transform.localScale;


                        Vector3 markeBearPosition = markedOldBearGameObject.transform.position;
                        markedOldBearGameObject.layer = LayerMask.NameToLayer("UI");
                        newSpineBear.layer = LayerMask.NameToLayer("UI");//设置spine 的layer为UI
                        // A bear rotated 90 degrees on z uses the horizontal animation; any other
                        // angle uses the vertical one.
                        if (markedOldBearGameObject.transform.eulerAngles.z == 90)
                        {
                            newSpineBear.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "jellybear_heng", false);
                        } else
                        {
                            newSpineBear.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "jellybear_shu", false);
                        }
                        Destroy(markedOldBearGameObject);
                        // The spine object takes the old bear's position and scale, then flies to
                        // the target UI. Its amount is lowered there on arrival.
                        StartCoroutine(CollectBearCoroutine(newSpineBear, markeBearPosition, TargetType.Bear, true, wantedTarget));
                    }
                }
            }
            else if (gameTargetList[gameTargetDataIndex].type == TargetType.Jelly)
            {
                if (jelly != null && jelly.type == JellyType.Jelly1)
                {
                    // The amount is lowered only while above zero, so extra jelly clears do
                    // nothing once the target is met.
                    if (gameTargetList[gameTargetDataIndex].amount > 0)
                    {
                        gameTargetList[gameTargetDataIndex].amount--;
                        targetUI.UpdateTargetAmount();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Collects collectable pieces that have reached the exit area and match a Cat target's color.
    /// It returns true when at least one was taken.
    /// </summary>
    bool CollectCollectable()
    {
        bool haveCat = false;

        List<GameTarget> cats = null;
        List<Item> listItem = GetListItem();
        if (LevelLoader.Instance == null)
            return false;
        //遍历生成颜色的list
        foreach (GameTarget targetObj in global::LevelLoader.Instance.gameTargetData)
        {
            if (targetObj.type == TargetType.Cat)
            {
                if (!haveCat)
                {
                    haveCat = true;
                }

                if (cats == null)
                {
                    cats = new List<GameTarget>();
                }
                cats.Add(targetObj);
            }
        }

        // Levels without any Cat target return false before the board is scanned.
        if (!haveCat)
        {
            return false;
        }

        bool collected = false;
        int color = -1;
        Vector3 targetPosition = Vector3.zero;
        GameTarget wantedTarget = null;
        List<Item> catList = new List<Item>();
        Dictionary<Item, GameTarget> dictCat = new Dictionary<Item, GameTarget>();
        LevelLoader levelLoaderInstance = LevelLoader.Instance;
        bool onTopArea = false; // Flag for checking if current item is in first stage area

        for (int i = 0; i < listItem.Count; i++)
        {
            Item item = listItem[i];
            // Pieces that are still dropping or swapping are skipped. They are picked up on a
            // later call, once they settle.
            if (item != null && listItem[i].IsCollectable() && !item.dropping && !item.swapping)
            {
                onTopArea = false;
                // Without exit data, the exit area is the row numbered row - 1. Otherwise it is
                // the set of (i, j) cells listed in mapExitData.
                if (levelLoaderInstance.mapExitData == null || levelLoaderInstance.mapExitData.Count <= 0)
                {
                    // Detect if current item is on first stage area
                    if (item.node.i == levelLoaderInstance.row - 1)
                    {
                        onTopArea = true;
                    }
                }
                else
                {
                    // Detect if current item is on first stage area
                    if (levelLoaderInstance.mapExitData.Contains(new Vector2(item.node.i, item.node.j)))
                    {
                        onTopArea = true;
                    }
                }
                if (!onTopArea)
                {
                    continue;
                }

                //如果有同样颜色
                foreach (GameTarget wantedTargetOuter in cats)
                {
                    // The piece is matched against every Cat target of its color. It is destroyed
                    // here, and dictCat remembers which target it counts for.
                    if (item.color == wantedTargetOuter.color && !item.destroying)
                    {
                        color = item.color;//设置颜色到color属性
                        wantedTarget = wantedTargetOuter;
                        targetPosition = item.transform.position;
                        collected = true;

                        catList.Add(item);
                        dictCat.Add(item, wantedTargetOuter);
                        item.Destroy(true, true);
                    }
                }
            }
        }

        // Called whether or not anything was collected, so the board reacts to the cells just
        // emptied.
        FindMatches();

        if (collected)
        {
            foreach (Item item in catList)
            {
                AudioManager.Instance.PlaySound("Sound/sound_clear_collectable");

                //收集动画工作
                //动态创建GameObject，需要指定layer为UI, 这样才能适配UI缩放
                GameObject collectingItem = ResourceManager.CreateSprite("Textures/symbol/f1" + (item.color + 1), transform, 11, "UI");
                collectingItem.layer = LayerMask.NameToLayer("UI");
                collectingItem.transform.position = item.transform.position;

                GameObject effectObject = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_collect", item.transform.position, null, -1f);

                // The amount is lowered as soon as the piece is collected, not when it lands.
                // CollectItemCoroutine only refreshes the UI afterwards.
                if (dictCat[item].amount > 0 && collectingItem != null)
                {
                    dictCat[item].amount--;
                    //check whether complete
                    if (IsLevelComplete())
                    {
                        if (IsLevelComplete())
                        {
                            // Resetting matchCount and repeating FindMatches every 0.5 s keeps the
                            // board resolving until the end-of-level flow takes over.
                            matchCount = 0;
                            InvokeRepeating("FindMatches", 0.0f, 0.5f);
                        }
                    }
                }

                StartCoroutine(CollectItemCoroutine(collectingItem, item, TargetType.Cat, true, dictCat[item]));
            }

            return true;
        }
        return false;
    }
    /// <summary>
    ///  to find collecting the collectable items
    /// </summary>
    /// <param name="item"></param>
    public void CollectItem(Item item)
    {
        // Each target in the list is checked on its own, and the per-target state is reset at the
        // end of each loop. One item can therefore count for several targets. For example, a bomb
        // breaker whose color matches a Cookie target lowers both that Cookie target and a Bomb
        // target.
        GameObject collectingItem = null;
        List<GameTarget> gameTargetList = LevelLoader.gameTargetData;
        GameTarget wantedTarget = null;
        bool collected = false;
        TargetType targetType = TargetType.None;
        for (int gameTargetListIndex = 0; gameTargetListIndex < gameTargetList.Count; gameTargetListIndex++)
        {
            switch (gameTargetList[gameTargetListIndex].type)
            {
                case TargetType.None:
                    break;
                case TargetType.Cookie:
                    // Cookie targets accept plain cookies and row, column and bomb breakers, but
                    // only of the target's color.
                    if (item.IsCookie() || item.IsRomBreaker(item.type) || item.IsColumnBreaker(item.type) || item.IsBombBreaker())
                    {
                        if (item.color == gameTargetList[gameTargetListIndex].color)
                        {
                            wantedTarget = gameTargetList[gameTargetListIndex];
                            targetType = TargetType.Cookie;
                            // A flying icon is made only while the target still needs pieces.
                            // Otherwise the amount is simply left at zero.
                            if (wantedTarget.amount > 0)
                            {
                                collectingItem = ResourceManager.CreateSprite("Textures/symbol/f" + (item.color - 1), transform, 11);
                            }
                            collected = true;
                        }
                    }
                    break;
                case TargetType.Stone:
                    // Only the last layer counts: Stone1Layer, chocolate at layerNumber 1, and
                    // Coconut1Layer. Clearing an outer layer does not lower the target.
                    if (item.IsStone() && item.type == ItemType.Stone1Layer)
                    {
                        wantedTarget = gameTargetList[gameTargetListIndex];
                        targetType = TargetType.Stone;
                        collected = true;
                    }
                    break;
                case TargetType.Chocolate:
                    if (item.IsChocolate() && item.layerNumber == 1)
                    {
                        wantedTarget = gameTargetList[gameTargetListIndex];
                        targetType = TargetType.Chocolate;
                        collected = true;
                    }
                    break;
                case TargetType.Coconut:
                    if (item.IsCoconut() && item.type == ItemType.Coconut1Layer)
                    {
                        wantedTarget = gameTargetList[gameTargetListIndex];
                        targetType = TargetType.Coconut;
                        collected = true;
                    }
                    break;
                case TargetType.Firefly:
                    if (item.IsFireflyBox())
                    {
                        wantedTarget = gameTargetList[gameTargetListIndex];
                        targetType = TargetType.Firefly;
                        if (wantedTarget.amount > 0)
                        {
                            collectingItem = Instantiate(Resources.Load("Prefabs/Anim/target_firefly_0")) as GameObject;
                        }
                        collected = true;
                    }
                    break;
                case TargetType.Bomb:
                    if (item.IsBombBreaker())
                    {
                        wantedTarget = gameTargetList[gameTargetListIndex];
                        targetType = TargetType.Bomb;
                        if (wantedTarget.amount > 0)
                        {
                            collectingItem = ResourceManager.CreateSprite("Textures/symbol/target_bomb", transform, 11);
                        }
                        collected = true;
                    }
                    break;
                default:
                    break;
            }

            // With an icon, the amount drops now and the UI refreshes when the icon lands. Without
            // one, a matched target drops and refreshes at once.
            if (collectingItem != null)
            {
                collectingItem.GetComponent<SpriteRenderer>().sortingLayerName = "UI";

                if (wantedTarget.amount > 0)
                {
                    wantedTarget.amount--;
                }
                StartCoroutine(CollectItemCoroutine(collectingItem, item, targetType, collected, wantedTarget));
            }
            else if (collected)
            {
                if (wantedTarget.amount > 0)
                {
                    wantedTarget.amount--;
                }
                targetUI.UpdateTargetAmount();
            }
            // Reset so that the next target in the list starts from no match.
            collectingItem = null;
            collected = false;
        }
    }

    /// <summary>
    /// Counts a cleared Oil1 patch toward every Oil target. If oil is null or not Oil1, only the UI
    /// refresh at the end runs.
    /// </summary>
    public void CollectOil(Oil oil)
    {
        List<GameTarget> gameTargetList = LevelLoader.gameTargetData;

        GameTarget wantedTarget = null;
        for (int gameTargetIndex = 0; gameTargetIndex < gameTargetList.Count; gameTargetIndex++)
        {
            bool collected = false;

            TargetType targetType = gameTargetList[gameTargetIndex].type;
            switch (targetType)
            {
                case TargetType.Oil:
                    if (oil != null && oil.type == OilType.Oil1)
                    {
                        wantedTarget = gameTargetList[gameTargetIndex];
                        collected = true;
                    }
                    break;
                default:
                    break;
            }

            if (collected)
            {
                // The sprite is created and destroyed within this call, so no flying icon stays
                // visible.
                GameObject collectingItem = ResourceManager.CreateSprite("Textures/symbol/oil1", transform, 11, "UI");
                collectingItem.layer = LayerMask.NameToLayer("UI");
                Vector3 startPos = oil.transform.position;
                Vector3 targetPos = targetUI.GetTargetPosition(TargetType.Oil);

                if (wantedTarget.amount > 0)
                {
                    wantedTarget.amount--;
                }
                targetUI.UpdateTargetAmount();

                // On completion, FindMatches repeats every 0.5 s, starting after a 0.5 s delay.
                if (IsLevelComplete() && IsLevelComplete())
                {
                    matchCount = 0;
                    InvokeRepeating("FindMatches", 0.5f, 0.5f);
                }

                Destroy(collectingItem.gameObject);
            }
        }

        targetUI.UpdateTargetAmount();
    }

    /// <summary>
    /// Only Lock1 locks count. For those, every Lock target with an amount above zero is lowered by
    /// one.
    /// </summary>
    public void CollectLock(Lock lockScript)
    {
        if (lockScript != null && lockScript.type == LockType.Lock1)
        {

        }
        else
        {
            return;
        }

        List<GameTarget> gameTargetList = LevelLoader.gameTargetData;

        for (int gameTargetIndex = 0; gameTargetIndex < gameTargetList.Count; gameTargetIndex++)
        {
            if (gameTargetList[gameTargetIndex].type == TargetType.Lock)
            {
                if (gameTargetList[gameTargetIndex].amount > 0)
                {
                    gameTargetList[gameTargetIndex].amount--;
                    targetUI.UpdateTargetAmount();
                }
            }

        }
    }

    /// <summary>
    /// Flies an already-counted target icon from the item to its slot in targetUI. It then
    /// refreshes that slot, checks for completion, and removes the icon.
    /// </summary>
    IEnumerator CollectItemCoroutine(GameObject collectingItem, Item item, TargetType targetType, bool decrease, GameTarget wantedTarget)
    {
        // The icon is listed in listFlyingCollectableItem for the length of the flight and is
        // removed just before it is destroyed.
        listFlyingCollectableItem.Add(collectingItem);
        // Firefly boxes and factories stay visible on the board. Every other item is hidden at
        // once by scaling it to zero, so it seems to leave as the icon.
        if (item.IsFireflyBox() || item.IsFactory())
        {

        }
        else
        {
            item.transform.localScale = Vector3.zero;
        }

        bool decreased = false;

        collectingItem.GetComponent<SpriteRenderer>().sortingOrder = 11;

        collectingItem.layer = LayerMask.NameToLayer("UI");
        Vector3 startPos = item.transform.position;
        startPos.z = -19;
        collectingItem.transform.position = startPos;

        //计算目标位置，判断在左边或者右边
        Vector3 targetPos = targetUI.GetTargetItemPosition(wantedTarget);
        targetPos.z = -19;
        bool isLeft = targetPos.x < startPos.x;
        Vector3 posCenter = startPos + (isLeft ? new Vector3(1.3f, -1.7f, 0) : new Vector3(-1.3f, -1.7f, 0));
        Vector3 posCenter2 = startPos + (isLeft ? new Vector3(3.0f, 0, 0) : new Vector3(-3.0f, 0, 0));
        Vector3[] path = new Vector3[] { startPos, posCenter, posCenter2, targetPos };
        float time = UnityEngine.Random.Range(0.7f, 0.9f);
        float speed = 15;
        // Speed 15 makes item icons faster than coins. An 7.5-unit trip takes 0.5 s here, but 0.83
        // s at the coin speed of 9.
        time = Vector3.Distance(new Vector3(startPos.x, startPos.y, 0), new Vector3(targetPos.x, targetPos.y, 0)) / speed;

        Vector3 startScale = collectingItem.transform.localScale;
        Vector3 endScale = 0.9f * Vector3.one;
        float startTime = Time.time;
        bool decreaseAmount = decrease;
        GameTarget wantedTargetTemp = wantedTarget;

        float timer = 0;
        float bendingFactor = 3.0f; // Adjust pre level
        float bendingDist = 5.0f;
        bendingFactor = Vector3.Distance(startPos, targetPos) / bendingDist * bendingFactor;
        while (timer <= time)
        {
            timer += Time.deltaTime;

            // This is the same ease-in and diagonal bend as the bear flight. Both fall to zero at
            // the ends, so the icon lands exactly on targetPos.
            float easeTime = Mathf.Sin(timer / time * (Mathf.PI / 2) + (Mathf.PI * 1.5f)) + 1;
            collectingItem.transform.position = Vector3.Lerp(startPos, targetPos,
                easeTime);
            float bendingX = Mathf.Sin(easeTime * (Mathf.PI / 2) + Mathf.PI / 2) - (-easeTime + 1);
            float bendingY = Mathf.Sin(easeTime * (Mathf.PI / 2) + Mathf.PI / 2) - (-easeTime + 1);
            float bendingZ = Mathf.Sin(easeTime * (Mathf.PI / 2) + Mathf.PI / 2) - (-easeTime + 1);
            collectingItem.transform.position += new Vector3(bendingFactor * bendingX, bendingFactor * bendingY, 0);


            yield return null;
        }

        // The target's amount was already lowered by the caller; this only redraws the slot.
        targetUI.UpdateTargetAmount(wantedTargetTemp);

        decreased = true;

        if (IsLevelComplete() && IsLevelComplete())
        {
            // The 0.52 s pause lets the landing settle before the repeated FindMatches calls
            // start.
            yield return Yielders.GetWaitForSeconds(0.52f);
            matchCount = 0;
            InvokeRepeating("FindMatches", 0.0f, 0.5f);
        }

        AudioManager.Instance.PlaySoundCollect();
        if (listFlyingCollectableItem.Contains(collectingItem))
        {
            listFlyingCollectableItem.Remove(collectingItem);
        }
        Destroy(collectingItem.gameObject);

        // Zeroing this timer restarts the mission-result countdown after each landing.
        checkMissionResultTimer = 0;
    }

    /// <summary>
    /// Flies a coin effect from a board position to the coin counter. The coin is credited through
    /// topUI only when it arrives.
    /// </summary>
    IEnumerator CollectCoinCoroutine(Vector3 startPosition)
    {
        // The prefab is loaded through ResMgr and instantiated fresh for each coin.
        GameObject collectingItem = Instantiate((GameObject)ResMgr.GetInstance().LoadAssetSync("Prefabs/Anim/effect_coin_6", null));

        bool decreased = false;
        collectingItem.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
        collectingItem.GetComponent<SpriteRenderer>().sortingOrder = 11;
        collectingItem.layer = LayerMask.NameToLayer("UI");
        Vector3 startPos = startPosition;
        startPos.z = -19;
        collectingItem.transform.position = startPos;

        //计算目标位置，判断在左边或者右边
        Vector3 targetPos = topUI.GetCoinUIPosition();
        targetPos.z = -19;
        bool isLeft = targetPos.x < startPos.x;
        Vector3 posCenter = startPos + (isLeft ? new Vector3(1.3f, -1.7f, 0) : new Vector3(-1.3f, -1.7f, 0));
        Vector3 posCenter2 = startPos + (isLeft ? new Vector3(3.0f, 0, 0) : new Vector3(-3.0f, 0, 0));
        Vector3[] path = new Vector3[] { startPos, posCenter, posCenter2, targetPos };
        float time = UnityEngine.Random.Range(0.7f, 0.9f);
        float speed = 9;
        // At speed 9 a coin takes longer than an item icon over the same distance. For example,
        // 4.5 units take 0.5 s.
        time = Vector3.Distance(new Vector3(startPos.x, startPos.y, 0), new Vector3(targetPos.x, targetPos.y, 0)) / speed;

        Vector3 startScale = collectingItem.transform.localScale;
        Vector3 endScale = 0.9f * Vector3.one;
        float startTime = Time.time;

        float timer = 0;
        float bendingFactor = 3.0f; // Adjust pre level
        float bendingDist = 5.0f;
        bendingFactor = Vector3.Distance(startPos, targetPos) / bendingDist * bendingFactor;
        // This is the same sine ease and diagonal bend as the item flight, so the arc peaks
        // mid-flight and closes at the counter.
        while (timer <= time)
        {
            timer += Time.deltaTime;

            float easeTime = Mathf.Sin(timer / time * (Mathf.PI / 2) + (Mathf.PI * 1.5f)) + 1;
            collectingItem.transform.position = Vector3.Lerp(startPos, targetPos,
                easeTime);
            float bendingX = Mathf.Sin(easeTime * (Mathf.PI / 2) + Mathf.PI / 2) - (-easeTime + 1);
            float bendingY = Mathf.Sin(easeTime * (Mathf.PI / 2) + Mathf.PI / 2) - (-easeTime + 1);
            float bendingZ = Mathf.Sin(easeTime * (Mathf.PI / 2) + Mathf.PI / 2) - (-easeTime + 1);
            collectingItem.transform.position += new Vector3(bendingFactor * bendingX, bendingFactor * bendingY, 0);


            yield return null;
        }

        // The coin counter is bumped after the flight, before the sound plays and the object is
        // destroyed.
        topUI.CollectCoin();

        AudioManager.Instance.PlaySoundCollect();
        Destroy(collectingItem.gameObject);
    }

    /// <summary>
    /// A DOTween-based flight, as opposed to the per-frame loop used elsewhere. Unlike
    /// CollectItemCoroutine, it lowers the target amount itself when the flight ends.
    /// </summary>
    void CollectItemAnimation(GameObject collectingItem, Item item, TargetType targetType, bool decrease, GameTarget wantedTarget)
    {
        collectingItem.layer = LayerMask.NameToLayer("UI");
        Vector3 startPos = item.transform.position;
        startPos.z = -19;
        collectingItem.transform.position = startPos;

        //计算目标位置，判断在左边或者右边
        Vector3 targetPos = targetUI.GetTargetItemPosition(wantedTarget);
        targetPos.z = -19;
        bool isLeft = targetPos.x < startPos.x;
        // The control points bend the path away from the target first. For a target on the left,
        // the icon dips to +1.3, -1.7, then swings to +3, 0, before curving back.
        Vector3 posCenter = startPos + (isLeft ? new Vector3(1.3f, -1.7f, 0) : new Vector3(-1.3f, -1.7f, 0));
        Vector3 posCenter2 = startPos + (isLeft ? new Vector3(3.0f, 0, 0) : new Vector3(-3.0f, 0, 0));
        Vector3[] path = new Vector3[] { startPos, posCenter, posCenter2, targetPos };
        float time = UnityEngine.Random.Range(0.7f, 0.9f);
        float speed = 9;
        time = Vector3.Distance(new Vector3(startPos.x, startPos.y, 0), new Vector3(targetPos.x, targetPos.y, 0)) / speed;

        Vector3 startScale = collectingItem.transform.localScale;
        Vector3 endScale = 0.9f * Vector3.one;
        float startTime = Time.time;
        bool decreaseAmount = decrease;
        GameTarget wantedTargetTemp = wantedTarget;

        // During the first quarter of the flight, the icon grows to 1.35 and tilts 15 degrees
        // toward the side away from the target.
        collectingItem.transform.DOScale(1.35f * Vector3.one, time / 4).SetEase(Ease.InSine);
        collectingItem.transform.DORotate(new Vector3(0, 0, isLeft ? -15 : 15), time / 2).SetEase(Ease.InSine);

        // The shrink and untilt start at 90% of the flight time.
        collectingItem.transform.DOScale(0.8f * Vector3.one, time / 4).SetDelay(time - time / 10);
        collectingItem.transform.DORotate(new Vector3(0, 0, 0), time / 4).SetDelay(time - time / 10);


        // A Catmull-Rom path passes through all four points, sampled at resolution 10, with an
        // InSine ease so the icon accelerates toward the UI.
        collectingItem.transform.DOPath(path, time, PathType.CatmullRom, PathMode.Full3D, 10).OnUpdate(delegate ()
        {

        }).SetEase(Ease.InSine).onComplete += delegate
        {
            // The amount stops at zero, so late arrivals after the target is met change nothing.
            if (wantedTargetTemp.amount > 0)
            {
                wantedTargetTemp.amount--;
            }

            targetUI.UpdateTargetAmount();

            // On completion, FindMatches starts at once and repeats every 0.5 s. The icon is
            // destroyed in either case.
            if (IsLevelComplete() && IsLevelComplete())
            {
                matchCount = 0;
                InvokeRepeating("FindMatches", 0.0f, 0.5f);
            }
            Destroy(collectingItem.gameObject);

        };

    }



}
