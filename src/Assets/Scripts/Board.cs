/*
 * Implements the booster actions and builds the board layers. Each booster coroutine shows a
 * RaycastMask panel, plays an animation and waits, then applies its effect to whatever item
 * occupies the tapped node at that moment. It then decrements its booster count, refreshes
 * boosterUI and hides the mask half a second later. GenerateBoard creates one Node per cell into
 * nodes in row-major order, then builds the layers in a fixed order that later steps depend on.
 * Road generation strips jelly that the jelly layer already placed, the bear layer reads jelly,
 * and the oil layer inspects items from GenerateItemLayer. The two shake helpers share the item's
 * inShakeScale flag so their tweens never overlap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public partial class Board : MonoBehaviour
{
    /// <summary>
    /// Hammer booster for a single cell. The player cannot tap other cells until the mask is hidden
    /// at the end, about 1.15 s after the start plus any FindMatches work.
    /// </summary>
    public IEnumerator OnMagicHammer(Item item)
    {
        AndroidSDKManager.Instance.Use("prop_hammer");

        AudioManager.Instance.PlaySound("Sound/sound_magic_hammer");
        UIManager.Instance.ShowPanel(UIType.RaycastMask);

        // The node is kept rather than the item, so after the wait the code reads currentNode.item
        // afresh and acts on whatever occupies the cell then, or on nothing if it is empty.
        Node currentNode = item.node;
        GameObject animHammer = GameObject.Instantiate(ResMgr.GetInstance().LoadAssetSync("Prefabs/Anim/hammer") as GameObject);
        animHammer.transform.position = item.node.transform.position+fMagicHammerPosOffset;

        // Effects and damage are applied only after 0.65 s, so the hit follows the hammer prefab's
        // first 0.65 s.
        yield return Yielders.GetWaitForSeconds(0.65f);

        Destroy(animHammer, 1);
        // The shake is skipped while DOTween reports a running tween for the item, so the punch
        // does not stack on another animation.
        if (currentNode.item != null && !DOTween.IsTweening(currentNode.item))
        {
            currentNode.item.transform.DOShakeScale(0.3f, 1f, 10, 90, true);
        }
        var fxBomb = GameObject.Instantiate(ResMgr.GetInstance().LoadAssetSync("Effects/Common/effect_chuizi_daji") as GameObject);
        fxBomb.gameObject.SetActive(true);
        fxBomb.transform.position = currentNode.transform.position;
        Destroy(fxBomb, 5);

        AudioManager.Instance.PlaySoundSwitch();

        canRoadMove = true;
        if (currentNode.item != null)
        {
            // Outcome by item kind: monsters get Destroy(true), factories and firefly boxes take
            // one OnHit instead of being removed, a rainbow breaker is fired through
            // RainbowWithNothing, and any other item gets a plain Destroy.
            if (currentNode.item.IsMonster())
            {
                currentNode.item.Destroy(true);
            }
            else if (currentNode.item.IsFactory() || currentNode.item.IsFireflyBox())
            {
                currentNode.item.OnHit();
            }
            else if (currentNode.item.IsRainbowBreaker())
            {
                RainbowWithNothing(currentNode.item);
            }
            else
            {
                currentNode.item.Destroy();
            }
        }
        // FindMatches is invoked by its name as a string 0.03 s later, so renaming that method
        // breaks this call without any compile error.
        Invoke("FindMatches",0.03f);

        // The booster is consumed even when the cell turned out to be empty and nothing was hit;
        // the count is decremented with no lower bound here.
        boosterUI.BoostUsed();
        GameDataManager.Instance.SingleBoosterCount--;
        boosterUI.RefreshView();

        yield return Yielders.GetWaitForSeconds(0.5f);
        UIManager.Instance.HidePanel(UIType.RaycastMask, true);
    }

    /// <summary>
    /// Bomb booster, following the same mask, wait, effect and consume sequence as the hammer but
    /// with a 0.85 s flight delay.
    /// </summary>
    public IEnumerator OnMagicBomb(Item item)
    {
        AndroidSDKManager.Instance.Use("prop_bomb");

        AudioManager.Instance.PlaySound("Sound/sound_magic_bomb_fly");
        UIManager.Instance.ShowPanel(UIType.RaycastMask);

        Node currentNode = item.node;
        GameObject animBomb = GameObject.Instantiate(ResMgr.GetInstance().LoadAssetSync("Prefabs/Anim/bomb") as GameObject);
        animBomb.transform.position = currentNode.item.node.transform.position;

        yield return Yielders.GetWaitForSeconds(0.85f);
        Destroy(animBomb, 1);

        AudioManager.Instance.PlaySoundSwitch();

        // If the item is gone by the end of the wait, the explosion effect is placed on the node
        // centre and nothing is destroyed, but the booster count still drops below.
        if (currentNode != null)
        {
            var fxBomb = GameObject.Instantiate(ResMgr.GetInstance().LoadAssetSync("Effects/Common/effect_bomb_explode") as GameObject);
            Destroy(fxBomb, 5);
            if (currentNode.item!=null)
            {
                fxBomb.transform.position = currentNode.item.transform.position;
                AudioManager.Instance.PlaySound("Sound/sound_tool_bomb1");
                // Clearing the surrounding area is left to the item's BombDestory, and this
                // coroutine only positions the effect and plays the sound.
                currentNode.item.BombDestory();
            }
            else
            {
                fxBomb.transform.position = currentNode.transform.position;
            }
        }
        boosterUI.BoostUsed();
        GameDataManager.Instance.BombBoosterCount--;
        boosterUI.RefreshView();

        yield return Yielders.GetWaitForSeconds(0.5f);
        UIManager.Instance.HidePanel(UIType.RaycastMask, true);
    }

    /// <summary>
    /// Same-color booster. Unlike the other two, it plays the switch sound at the start and reports
    /// nothing to AndroidSDKManager.
    /// </summary>
    public IEnumerator OnMagicSame(Item item)
    {
        AudioManager.Instance.PlaySoundSwitch();
        AudioManager.Instance.PlaySound("Sound/sound_magic_same");

        UIManager.Instance.ShowPanel(UIType.RaycastMask);

        Node currentNode = item.node;

        GameObject animBomb = GameObject.Instantiate(ResMgr.GetInstance().LoadAssetSync("Prefabs/Anim/magicSame") as GameObject);
        animBomb.transform.position = currentNode.item.node.transform.position;

        yield return Yielders.GetWaitForSeconds(0.85f);
        Destroy(animBomb, 1);

        if (currentNode != null)
        {
            // The color comes from the originally tapped item, but the call goes to the item
            // currently on the node, with the tapped item passed as the second argument.
            currentNode.item.DestroyItemSameColor(item.color,item);
        }
        boosterUI.BoostUsed();
        GameDataManager.Instance.SameBoosterCount--;
        boosterUI.RefreshView();

        yield return Yielders.GetWaitForSeconds(0.5f);
        UIManager.Instance.HidePanel(UIType.RaycastMask, true);
    }

    public void FixedUpdate()
    {
        if (state == GameState.wait)
        {
        }
        else if (state == GameState.BonusTime)
        {
        }
        else if (state == GameState.NoMatchesRegenerate)
        {
        }
    }

    /// <summary>
    /// Punch-scales an item once. Any call made while the item's inShakeScale flag is set is
    /// ignored, rather than queued.
    /// </summary>
    private void ShakeItemScale(Item item)
    {
        if (item.inShakeScale)
        {
            return;
        }
        item.inShakeScale = true;
        var itemLocalScale = item.transform.localScale;
        // The completion callback forces the scale back to exactly one and clears the flag, so the
        // next shake can run.
        item.transform.DOPunchScale(new Vector3(-0.2f, -0.2f, -0.2f), 0.35f, 10, 1f).OnComplete(() =>
        {
            item.transform.localScale = Vector3.one;
            item.inShakeScale = false;
        });
    }

    /// <summary>
    /// This uses the same inShakeScale flag as ShakeItemScale, so while either tween runs both
    /// helpers ignore new calls for that item.
    /// </summary>
    private void ShakeItemPosition(Item item)
    {
        if (item.inShakeScale)
        {
            return;
        }
        item.inShakeScale = true;
        // The world position is captured before shaking and restored on completion, so the random
        // offsets of the shake cannot leave the item displaced.
        var  orignPos=item.transform.position;
        item.transform.DOShakePosition(itemShakePosition.duration, itemShakePosition.strength, itemShakePosition.vibrato,
            itemShakePosition.randomness, itemShakePosition.snapping).OnComplete(() =>
        {
            item.transform.position = orignPos;
            item.inShakeScale = false;
        });
    }

    //=============== Init the board =========================
    // Generate the board
    private void GenerateBoard()
    {
        // Row and column come from the loaded level, so LevelLoader.Instance must be loaded before
        // this runs.
        var row = LevelLoader.Instance.row;
        var column = LevelLoader.Instance.column;
        // the different board tiles
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                var nodeLocalPosition = NodeLocalPosition(i, j);
                // This index is used only in the object name; for example, cell (2,3) on a
                // 9-column board is named "Node 21".
                var nodeOrder = i * column + j;

                GameObject board =
                    Instantiate(Resources.Load("Prefabs/PlayScene/Node"), transform) as GameObject;
                board.transform.localPosition = nodeLocalPosition;
                board.name = "Node " + nodeOrder;
                board.GetComponent<Node>().board = this;

                board.GetComponent<Node>().i = i;
                board.GetComponent<Node>().j = j;
                // Nodes are appended row by row, so the index of a node in nodes equals i * column
                // + j. The footcloth and oil layers rely on that index lining up with their
                // per-cell data lists.
                nodes.Add(board.GetComponent<Node>());
            }
        }


        // Later layers read what earlier ones built. Roads remove jelly, bears look at jelly, and
        // oil checks the items from GenerateItemLayer, so reordering these calls changes the
        // result.
        GenerateTileLayer();
        GenerateTileBoard();
        GenerateBar();
        GenerateJellyLayer();
        GenerateFootclothLayer();
        GenerateRoadLayer();
        GenerateBearLayer();
        GenerateItemLayer();
        GenerateOilLayer();
        GenerateLockLayer();
        GenerateMapExitSprite();
    }

    /// <summary>
    /// Exit markers are only drawn when the level has a Cat target. With no exit data, every
    /// storable cell in row row - 1 gets one; otherwise only the listed cells do, each entry read
    /// as (row, column).
    /// </summary>
    private void GenerateMapExitSprite()
    {
        var levelData = LevelLoader.Instance;

        var gameTargetCat=LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Cat);
        if (gameTargetCat!=null)
        {
            if (Util.IsNullOrEmpty(levelData.mapExitData))
            {
                for (int j = 0; j < levelData.column; j++)
                {
                    var node = GetNode(levelData.row - 1, j);
                    if (node.CanStoreItem())
                    {
                        // Each marker sits 0.7 units below the node centre. It bobs 0.1 up over
                        // 0.8 s and fades to alpha 0.7, both looping forever in yoyo mode.
                        var sp = ResourceManager.CreateSprite("Textures/map/map_exit", node.transform, 5);
                        var pos = -Vector3.up*0.7f;
                        sp.transform.localPosition = pos;
                        sp.transform.DOLocalMove(pos+Vector3.up*0.1f, 0.8f).SetEase(Ease.InOutQuad).SetLoops(-1,LoopType.Yoyo);
                        sp.GetComponent<SpriteRenderer>().DOFade(0.7f, 0.8f).SetLoops(-1,LoopType.Yoyo);

                        // Kept sprites are recorded in map_exit_symbols; a sprite whose cell is
                        // not in the exit list is destroyed immediately.
                        if (levelData.mapExitData == null || LevelLoader.mapExitData.Count <= 0)
                        {
                            map_exit_symbols.Add(sp);
                        }
                        else if (levelData.mapExitData.Contains(new Vector2(node.i, node.j)))
                        {
                            map_exit_symbols.Add(sp);
                        }
                        else
                        {
                            Destroy(sp);
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < levelData.mapExitData.Count; j++)
                {
                    var node = GetNode((int) levelData.mapExitData[j].x, (int) levelData.mapExitData[j].y);
                    if (node.CanStoreItem())
                    {
                        var sp = ResourceManager.CreateSprite("Textures/map/map_exit", node.transform, 5);
                        var pos = -Vector3.up*0.7f;
                        sp.transform.localPosition = pos;
                        sp.transform.DOLocalMove(pos+Vector3.up*0.1f, 0.8f).SetEase(Ease.InOutQuad).SetLoops(-1,LoopType.Yoyo);
                        sp.GetComponent<SpriteRenderer>().DOFade(0.7f, 0.8f).SetLoops(-1,LoopType.Yoyo);
                        if (levelData.mapExitData == null || LevelLoader.mapExitData.Count <= 0)
                        {
                            map_exit_symbols.Add(sp);
                        }
                        else if (levelData.mapExitData.Contains(new Vector2(node.i, node.j)))
                        {
                            map_exit_symbols.Add(sp);
                        }
                        else
                        {
                            Destroy(sp);
                        }
                    }
                }
            }
        }
    }

    //道路
    private void GenerateRoadLayer()
    {
        var roadData = LevelLoader.Instance.roadData;
        if (roadData == null || roadData.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < roadData.Count; i++)
        {
            var data = roadData[i];
            var road = new List<Node>();
            try
            {
                for (int j = 0; j < data.Count; j++)
                {
                    var x = (int) data[j].x;
                    var y = (int) data[j].y;
                    var node = GetNode(x, y);
                    // Cells join the road list in data order, which is the order LockItemsInRoad
                    // walks later.
                    road.Add(node);
                    // Jelly already placed by GenerateJellyLayer is removed from road cells, so a
                    // road cell never keeps a jelly.
                    if (node.jelly)
                    {
                        Destroy(node.jelly.gameObject);
                        node.jelly = null;
                    }

                    Node lastNode = null;
                    Node nexNode = null;

                    if (j == 0)
                    {
                        lastNode = GetNode((int) data[data.Count - 1].x, (int) data[data.Count - 1].y);
                    }
                    else
                    {
                        lastNode = GetNode((int) data[j - 1].x, (int) data[j - 1].y);
                    }

                    if (j == data.Count - 1)
                    {
                        nexNode = GetNode((int) data[0].x, (int) data[0].y);
                    }
                    else
                    {
                        nexNode = GetNode((int) data[j + 1].x, (int) data[j + 1].y);
                    }

                    GameObject roadLayerSprite = null;
                    // Same column as both neighbours gives a vertical bar, rotated 270 when the
                    // next cell has a smaller row than the previous one, or 90 otherwise.
                    if (node.j == lastNode.j && node.j == nexNode.j)//竖直方向
                    {
                        roadLayerSprite = ResourceManager.CreateSprite("Textures/map/map_road_bar", node.transform, 2);
                        if (nexNode.i < lastNode.i)
                        {
                            roadLayerSprite.transform.Rotate(Vector3.forward, 270);
                        }
                        else
                        {
                            roadLayerSprite.transform.Rotate(Vector3.forward, 90);
                        }
                    }
                    else if (node.i == lastNode.i && node.i == nexNode.i)//水平方向
                    {
                        roadLayerSprite = ResourceManager.CreateSprite("Textures/map/map_road_bar", node.transform, 2);
                        if (nexNode.j > lastNode.j)
                        {
                            roadLayerSprite.transform.Rotate(Vector3.forward, 180);
                        }
                    }
                    else if (node.j == lastNode.j && node.i == nexNode.i)//  ∟ 右上角
                    {
                        roadLayerSprite = ResourceManager.CreateSprite("Textures/map/map_road_angle", node.transform, 2);
                        if (lastNode.i > node.i)
                        {
                            if (node.j < nexNode.j)
                            {
                                roadLayerSprite.transform.Rotate(Vector3.forward, 180);
                            }
                            else
                            {
                                roadLayerSprite.transform.Rotate(Vector3.forward, 90);
                            }
                        }
                        else
                        {
                            if (node.j < nexNode.j)
                            {
                                roadLayerSprite.transform.Rotate(Vector3.forward, 270);
                            }
                        }
                    }
                    else if (node.i == lastNode.i && node.j == nexNode.j) // └ 左上角
                    {
                        roadLayerSprite = ResourceManager.CreateSprite("Textures/map/map_road_angle", node.transform, 2);
                        if (nexNode.i > node.i)
                        {
                            if (lastNode.j > node.j)
                            {
                                roadLayerSprite.transform.Rotate(Vector3.forward, 180);
                            }
                            else
                            {
                                roadLayerSprite.transform.Rotate(Vector3.forward, 90);
                            }
                        }
                        else
                        {
                            if (nexNode.i < node.i && lastNode.j > node.j)
                            {
                                roadLayerSprite.transform.Rotate(Vector3.forward, 270);
                            }
                        }
                    }
                    else
                    {
                        //比较前后出入
                        if (j == 0)
                        {
                            //判断下个岔口和当前的关系，第一个画为上下 左右特殊处理
                            roadLayerSprite = ResourceManager.CreateSprite("Textures/map/map_road_bar", node.transform,
                                2);
                            if (nexNode.j == node.j)
                            {
                                roadLayerSprite.transform.Rotate(Vector3.forward, 90);
                            }
                            else if (nexNode.j > node.j)
                            {
                                roadLayerSprite.transform.Rotate(Vector3.forward, 180);
                            }
                        }

                        if (j == data.Count - 1)
                        {
                            //判断最后一个
                            roadLayerSprite = ResourceManager.CreateSprite("Textures/map/map_road_bar", node.transform,
                                2);
                            if (nexNode.j == node.j)
                            {
                                roadLayerSprite.transform.Rotate(Vector3.forward, 90);
                            }
                            else if (lastNode.j < node.j)
                            {
                                roadLayerSprite.transform.Rotate(Vector3.forward, 180);
                            }
                        }
                    }

                    // The sprite is centred on its node, since CreateSprite parents it to
                    // node.transform.
                    if (roadLayerSprite != null)
                    {
                        roadLayerSprite.transform.localPosition = Vector3.zero;
                    }
                }
                roads.Add(road);
            }
            catch (Exception)
            {
                Debug.LogError("生成道路错误！");
                throw;
            }
        }
    }

    //脚垫
    private void GenerateFootclothLayer()
    {
        var footclothValue = LevelLoader.Instance.footclothValue;
        var gameTargetData = LevelLoader.Instance.gameTargetData;
        //判断目标中是否存在
        var targetData = gameTargetData.Find(a => a.type == TargetType.Footcloth);
        if (targetData == null)
        {
            return;
        }
        for (var i = 0; i < footclothValue.Count; i++)
        {
            if (footclothValue[i] == 0)
            {
                continue;
            }
            var node = nodes[i];
            // Cells that cannot store an item get no footcloth even if their value is non-zero.
            if (!node.CanStoreItem())
            {
                continue;
            }
            GameObject footcloth =              
                Instantiate(Resources.Load("Prefabs/Items/footcloth"), node.transform) as GameObject;
            footcloth.transform.localPosition = Vector3.zero;
            footcloth.GetComponent<SpriteRenderer>().sortingOrder = 2;
            // The Footcloth component is added at runtime and linked to the node, rather than
            // coming with the prefab.
            node.footcloth = footcloth.AddComponent<Footcloth>();
        }
    }

    //生成围栏
    private void GenerateBar()
    {
        var barData = LevelLoader.Instance.barData;
        if (barData == null || barData.Count == 0)
        {
            return;
        }
        var barD0 = Resources.Load("Prefabs/PlayScene/map_bar_d0") as GameObject;
        var barD1 = Resources.Load("Prefabs/PlayScene/map_bar_d1") as GameObject;

        for (var i = 0; i < barData.Count; i++)
        {
            var barItemData1 = barData[i][0];
            var barItemData2 = barData[i][1];

            var node1 = GetNode((int) barItemData1.x, (int) barItemData1.y);
            var node2 = GetNode((int) barItemData2.x, (int) barItemData2.y);
            var pos = node1.cacheTransform.position +
                      (node2.cacheTransform.position - node1.cacheTransform.position) / 2;
            pos.z = 0;

            GameObject bar = null;

            // The pair is skipped, and no flags are set, when either cell cannot store an item.
            if (!node1.CanStoreItem() || !node2.CanStoreItem())
            {
                continue;
            }

            // Same row means the cells sit side by side. For example, (2,3) and (2,4) give (2,3) a
            // rightBar and (2,4) a leftBar, with the d0 sprite.
            if (barItemData1.x == barItemData2.x)
            {
                bar = Instantiate(barD0, pos, Quaternion.identity, transform);

                if (barItemData1.y < barItemData2.y)
                {
                    node1.rightBar = true;
                    node2.leftBar = true;
                }
                else
                {
                    node1.leftBar = true;
                    node2.rightBar = true;
                }
            }
            else
            {
                bar = Instantiate(barD1, pos, Quaternion.identity, transform);

                // In the other case the lower row index gets bottomBar and the higher one gets
                // topBar, so this treats a larger row as lying below.
                if (barItemData1.x < barItemData2.x)
                {
                    node1.bottomBar = true;
                    node2.topBar = true;
                }
                else
                {
                    node1.topBar = true;
                    node2.bottomBar = true;
                }
            }

            if (bar != null)
            {
                bar.GetComponent<SpriteRenderer>().sortingOrder = 3;
                // Local z is zeroed again after parenting, because the parent transform can
                // reintroduce a depth offset to the world position set above.
                var localPosition = bar.transform.localPosition;
                localPosition.z = 0;
                bar.transform.localPosition = localPosition;
            }
        }
    }

    /// <summary>
    /// Places jelly bears. Cells are visited in row order, and the whole method stops at the first
    /// cell whose index is past the end of bearLayerData.
    /// </summary>
    private void GenerateBearLayer()
    {
        var bearLayerData = LevelLoader.Instance.bearLayerData;
        if (bearLayerData == null || bearLayerData.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < Row; i++)
        {
            for (int j = 0; j < Column; j++)
            {
                var nodeOrder = NodeOrder(i, j);
                if (nodeOrder >= bearLayerData.Count)
                {
                    return;
                }
                var direction = Vector2.zero;
                GameObject bearGameObject = null;
                try
                {
                    // A letter sets the footprint as (rows, columns). For example, "b" covers 2
                    // rows and 4 columns, and "h" covers 2 rows and 1 column. Digits and unknown
                    // codes give no bear.
                    switch (bearLayerData[nodeOrder].type.ToLower())
                    {
                        case "0":
                        case "1":
                        case "2":
                            break;
                        case "a":
                            direction = new Vector2(1,2);
                            break;
                        case "b":
                            direction = new Vector2(2,4);
                            break;
                        case "c":
                            direction = new Vector2(3,6);
                            break;
                        case "d":
                            direction = new Vector2(4,8);
                            break;
                        case "h":
                            direction = new Vector2(2, 1);
                            break;
                        case "i":
                            direction = new Vector2(4, 2);
                            break;
                        case "j":
                            direction = new Vector2(6, 3);
                            break;
                        case "k":
                            direction = new Vector2(8, 4);
                            break;

                        default:
                            break;
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                if (direction!=Vector2.zero)
                {
                    bearLayerData[nodeOrder].nodes=new List<Node>();
                    bool isFailed = false;
                    // The footprint extends from the anchor cell toward smaller row indices (i -
                    // x) and larger column indices (j + y).
                    for (int x = 0; x < direction.x; x++)
                    {
                        if (isFailed)
                        {
                            break;
                        }
                        for (int y = 0; y < direction.y; y++)
                        {
                            var node = GetNode(i - x, j + y);
                            if (node != null)
                            {
                                // Only cells that hold jelly or cannot store an item are
                                // collected, and other in-board cells are passed over. Any
                                // off-board coordinate clears the list and stops the scan.
                                if (node.jelly != null||!node.CanStoreItem())
                                {
                                    bearLayerData[nodeOrder].nodes.Add(GetNode(i - x, j + y));
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                bearLayerData[nodeOrder].nodes.Clear();
                                isFailed = true;
                                break;
                            }
                        }
                    }
           

                    //校验
                    var regex = new Regex(@"^[A-Za-z]$");
                    // A single-letter bear is cancelled when the collected list is empty or holds
                    // a cell that cannot store items. Its type becomes "0" and the Bear target
                    // amount drops by one, so the level goal stays reachable.
                    if (Util.IsNullOrEmpty(bearLayerData[nodeOrder].nodes) || bearLayerData[nodeOrder].nodes.Find(a => a.CanStoreItem() == false) != null)
                    {
                        if (regex.IsMatch(bearLayerData[nodeOrder].type))
                        {
                            bearLayerData[nodeOrder].type = "0";
                            var target = LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Bear);
                            target.amount--;
                            continue;
                        }
                    }
            
                    bearGameObject =
                        GameObject.Instantiate(ResMgr.GetInstance().LoadAssetSync("Prefabs/JellyBear/jellybear") as GameObject,transform);
                    // For a footprint wider than tall, such as "a" at 1×2, the scale is
                    // (bearScale.x*1, bearScale.y*2) and the sprite is turned 90°. Otherwise
                    // columns scale x and rows scale y.
                    if (direction.x<direction.y)
                    {
                        bearGameObject.transform.localScale = new Vector3(bearScale.x*direction.x,bearScale.y*direction.y,1);
                        bearGameObject.transform.Rotate(Vector3.forward,90);
                    }
                    else
                    {
                        bearGameObject.transform.localScale = new Vector3(bearScale.x*direction.y,bearScale.y*direction.x,1);
                    }
      
                    // The offset centres the sprite over the footprint. For "b" (2 rows, 4
                    // columns) it is (1.5, 0.5) times nodeSize from the anchor centre, with z
                    // pushed to 9.
                    bearGameObject.transform.position = Vector3.forward * 9 + GetNode(i, j).transform.position +
                                                        new Vector3(direction.y / 2 * nodeSize - 0.5f * nodeSize,
                                                            direction.x / 2 * nodeSize - 0.5f * nodeSize, 0);
                    //设置层级
                    if (bearGameObject != null && bearGameObject.GetComponent<SpriteRenderer>())
                    {
                        var sp = bearGameObject.GetComponent<SpriteRenderer>();
                        sp.sortingLayerName = "Default";
                        sp.sortingOrder = 1;
                    }

                    // The created object is stored back on the level data entry, alongside the
                    // covered nodes collected above.
                    bearLayerData[nodeOrder].bearGameObject = bearGameObject;
                }
            }
        }
    }

    /// <summary>
    /// Places oil. It runs after the item layer because oil is only put on cells that already hold
    /// a timebomb, cookie, bomb breaker, row or column breaker, butterfly or rainbow breaker.
    /// </summary>
    private void GenerateOilLayer()
    {
        //没有油垢数据
        if (LevelLoader.Instance.oilLayerData == null || LevelLoader.Instance.oilLayerData.Count <= 0)
        {
            return;
        }
        for (var i = 0; i < Row; i++)
        {
            for (var j = 0; j < Column; j++)
            {
                var nodeOrder = NodeOrder(i, j);
                var tileType = LevelLoader.Instance.tileLayerData[nodeOrder];
                // Cells with no tile or with a PassThrough tile are skipped.
                if (LevelLoader.Instance.tileLayerData[nodeOrder] == TileType.None || tileType == TileType.PassThrough)
                {
                    continue;
                }
                var node = GetNode(i, j);
                if (node.item==null||!node.item.IsTimebomb()&&!node.item.IsCookie()&&!node.item.IsBombBreaker()&&!node.item.IsColOrRowBreaker()&&!node.item.IsButterfly()&&!node.item.IsRainbowBreaker())
                {
                    continue;
                }
                    GameObject oil=null;
                switch (LevelLoader.Instance.oilLayerData[nodeOrder])
                {
                    case OilType.None:
                        break;
                    case OilType.Oil1:
                        oil = Instantiate(Resources.Load("Prefabs/Items/Oil1")) as GameObject;
                        break;
                    case OilType.Oil2:
                        oil = Instantiate(Resources.Load("Prefabs/Items/Oil2")) as GameObject;
                        break;
                    default:
                        break;
                }
                if (oil != null)
                {
                    // Oil is parented under the node and linked through node.oil, with sorting
                    // order 10 so it draws above the lower layers.
                    oil.transform.SetParent(nodes[nodeOrder].transform);
                    oil.name = "Oil";
                    oil.transform.localPosition = Vector3.zero;
                    node.oil = oil.GetComponent<Oil>();
                    oil.GetComponent<Oil>().type = LevelLoader.Instance.oilLayerData[nodeOrder];
                    
                    if (oil != null && oil.GetComponent<SpriteRenderer>())
                    {
                        var sp = oil.GetComponent<SpriteRenderer>();
                        sp.sortingLayerName = "Default";
                        sp.sortingOrder = 10;
                    }
                }
            }
        }

        // With AutoOilTarget, any configured Oil target is replaced by one whose amount equals the
        // number of nodes that actually received oil. If none did, the old target is removed and
        // no new one is added.
        if (LevelLoader.Instance.AutoOilTarget)
        {
            var targetData =  LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Oil);
            LevelLoader.Instance.gameTargetData.Remove(targetData);
            var oilNodes = nodes.FindAll(a => a.oil != null);
            if (Util.IsNullOrEmpty(oilNodes))
            {
                return;
            }
            int count = 0;
            count = oilNodes.Count;
            LevelLoader.Instance.gameTargetData.Add(new GameTarget(TargetType.Oil, -1, count, "Prefabs/Items/Oil1"));
        }
    }

    /// <summary>
    /// Places locks on cells with a tile, choosing the prefab by lock type. Each lock is linked to
    /// its node through lockScript and draws at sorting order 10.
    /// </summary>
    private void GenerateLockLayer()
    {
        if (LevelLoader.Instance.lockLayerData.Count <= 0)
        {
            return;
        }
        for (var i = 0; i < Row; i++)
        {
            for (var j = 0; j < Column; j++)
            {
                var nodeOrder = NodeOrder(i, j);
               TileType tileType = LevelLoader.Instance.tileLayerData[nodeOrder];
                    if (LevelLoader.Instance.tileLayerData[nodeOrder] == TileType.None || tileType==TileType.PassThrough)
                {
                    continue;
                }
                GameObject lockObj = null;
                // 判断类型
                switch (LevelLoader.Instance.lockLayerData[nodeOrder])
                {
                    case LockType.None:
                        break;
                    case LockType.Lock1:
                        lockObj = Instantiate(Resources.Load("Prefabs/Items/lock1")) as GameObject;
                        break;
                    case LockType.Lock2:
                        lockObj = Instantiate(Resources.Load("Prefabs/Items/lock2")) as GameObject;
                        break;
                    default:
                        break;
                }
                // 设置游戏物品（道具，障碍等）
                if (lockObj != null)
                {
                    Node node = GetNode(i, j);
                    lockObj.transform.SetParent(nodes[nodeOrder].transform);
                    lockObj.name = "Lock";
                    lockObj.transform.localPosition = Vector3.zero;
                    node.lockScript=lockObj.GetComponent<Lock>();
                    lockObj.GetComponent<Lock>().type = LevelLoader.Instance.lockLayerData[nodeOrder];

                    if (lockObj != null && lockObj.GetComponent<SpriteRenderer>())
                    {
                        var sp = lockObj.GetComponent<SpriteRenderer>();
                        sp.sortingLayerName = "Default";
                        sp.sortingOrder = 10;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 收集道路上的物品
    /// </summary>
    public void LockItemsInRoad()
    {
        for (int i = 0; i < roads.Count; i++)
        {
            for (int j = 0; j < roads[i].Count; j++)
            {
                var node= roads[i][j];
                if (node != null && node.item!=null)
                {
                    roadMoveItemList.Add(node.item);
                }
            }
        }
    }


    /// <summary>
    /// Places jelly on cells with a tile. Each Jelly gets its type and a back-reference to its
    /// node. The road layer, which runs later, removes jelly from road cells again.
    /// </summary>
    private void GenerateJellyLayer()
    {
        if (LevelLoader.Instance.jellyLayerData == null || LevelLoader.Instance.jellyLayerData.Count == 0)
        {
            return;
        }
        for (var i = 0; i < Row; i++)
        {
            for (var j = 0; j < Column; j++)
            {
                var nodeOrder = NodeOrder(i, j);
                var tileType = LevelLoader.Instance.tileLayerData[nodeOrder];
                if (LevelLoader.Instance.tileLayerData[nodeOrder] == TileType.None || tileType==TileType.PassThrough)
                {
                    continue;
                }
                GameObject jelly = null;
                // 判断类型
                switch (LevelLoader.Instance.jellyLayerData[nodeOrder])
                {
                    case JellyType.None:
                        break;
                    case JellyType.Jelly1:
                        jelly = Instantiate(Resources.Load("Prefabs/JellyBear/jelly1")) as GameObject;
                        break;
                    case JellyType.Jelly2:
                        jelly = Instantiate(Resources.Load("Prefabs/JellyBear/jelly2")) as GameObject;
                        break;
                    default:
                        break;
                }
                // 设置游戏物品（道具，障碍等）
                if (jelly != null)
                {
                    Node node = GetNode(i, j);
                    jelly.transform.SetParent(nodes[nodeOrder].transform);
                    jelly.name = "Jelly";
                    jelly.transform.localPosition = Vector3.zero;
                    node.jelly = jelly.GetComponent<Jelly>();
                    jelly.GetComponent<Jelly>().type = LevelLoader.Instance.jellyLayerData[nodeOrder];
                    // The node link is set in both directions, node.jelly and jelly.node, so
                    // either side can find the other.
                    jelly.GetComponent<Jelly>().node = node;
              
                    if (jelly != null && jelly.GetComponent<SpriteRenderer>())
                    {
                        var sp = jelly.GetComponent<SpriteRenderer>();
                        sp.sortingLayerName = "Default";
                        // Jelly draws at sorting order 2, below bars (3), exit markers and oil or
                        // locks (10).
                        sp.sortingOrder = 2;
                    }
                }
            }
        }
    }
}
