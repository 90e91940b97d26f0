/*
 * Runs a level's board frame by frame. Start finds the panels, builds the board, places the
 * pre-game items, sets moves or time and switches the state from wait to WaitUserSwap; until then
 * Update does nothing. Each frame Update then moves items, counts time, checks for a win or out of
 * moves, collects items at the exit, plays the idle hint and reads input, in that order. Idle,
 * PanelUp and the help flags gate most of these steps, while swapLock, inSwap and inMagic mark a
 * running move so input, timer and checks wait for the board to settle.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

// The core of Board: its state, the board's data, the tuning values and the UI it drives; Start builds the
// level, Update moves the items, counts the time down, checks the mission, shows the idle hint and reads the
// player's swaps and booster taps.
public partial class Board : MonoBehaviour
{
    #region State
    /// <summary>
    /// Update returns at once while the state is wait, which lasts until Start has built the level.
    /// </summary>
    public GameState state = GameState.wait;
    // a move (cascade) is being resolved
    public bool swapLock;
    // guard of DestroyMatches' tail (only one tail at a time)
    int matchCount;

    public int moveLeft;
    /// <summary>
    /// Setting the property also refreshes the moves text; assigning the field moveLeft directly
    /// skips the UI.
    /// </summary>
    public int MoveLeft
    {
        get { return moveLeft; }
        set
        {
            moveLeft = value;
            if (topUI != null)
            {
                topUI.UpdateMove(moveLeft);
            }
        }
    }

    int timeLeft;
    public int TimeLeft
    {
        get { return timeLeft; }
        set
        {
            timeLeft = value;
            // Only shown in time mode, which is why Start sets timeMode before TimeLeft.
            if (topUI != null && timeMode)
            {
                topUI.UpdateTime(timeLeft);
            }
        }
    }

    public bool timeMode;
    public bool stopTimer;
    public bool TimeBombTimeOver;
    public bool findMatchesCauseBySwap;
    bool destroyedChocolate;
    bool canRoadMove;
    bool canMoveMonster;
    bool missionCompleted;
    float checkMissionResultTimer;
    float timeLastShowComboWord = -100f;
    float lastNoMatchTime = -100f;
    #endregion

    #region Things in flight
    public int flyingItem;
    public int droppingItem;
    public List<Item> DroppingItemList = new List<Item>();
    public List<Item> listDestroyingItem = new List<Item>();
    List<GameObject> listFlyingCollectableItem = new List<GameObject>();
    List<GameObject> collectingItemGoList = new List<GameObject>();
    int roadMoveItemCount;
    public List<Item> roadMoveItemList = new List<Item>();
    public bool inRainbowDestroy;
    bool inBreakerEffect;
    public bool inBigCross;

    // items that are still falling (Item.Drop adds them to the list, the drop's end removes them)
    public int DroppingItem => DroppingItemList.Count;

    // items whose destruction has started and not ended (destroyed objects drop out of the list)
    public int DestroyingItem
    {
        get
        {
            // Destroyed Unity objects compare equal to null, so the count drops them even if
            // nothing removed them from the list.
            listDestroyingItem.RemoveAll(a => a == null);
            return listDestroyingItem.Count;
        }
    }
    #endregion

    #region Effects
    public List<Item> changeItemsList = new List<Item>();
    public List<Item> sameColorList = new List<Item>();
    public Dictionary<Item, GameObject> dictEffectItem = new Dictionary<Item, GameObject>();
    List<Item> butterflyFlyingToList = new List<Item>();
    List<Node> factoryProduceNodeList = new List<Node>();
    Dictionary<int, Cake> cakeIndexDict = new Dictionary<int, Cake>();
    public int cakeWaitForDestroyIndex = -1;
    #endregion

    #region Hints
    public List<Item> hintItems = new List<Item>();
    int hintCall;
    public float hintDelay = 1f;
    bool playingHintAnim;
    bool inShakeAnim;
    // idle seconds before the hint animation plays, and between its repeats
    public float hintIdleTime = 5f;
    public float hintRepeatTime = 3f;
    float idleTime;
    #endregion

    #region Board data
    /// <summary>
    /// The global:: prefix is needed because this property has the same name as the LevelLoader
    /// type.
    /// </summary>
    public LevelLoader LevelLoader => global::LevelLoader.Instance;
    public List<Node> nodes = new List<Node>();
    public int Row => global::LevelLoader.Instance.row;
    public int Column => global::LevelLoader.Instance.column;
    /// <summary>
    /// Width of one cell in board-local units; input code multiplies it by the board's x scale.
    /// </summary>
    public float nodeSize = 1.24f;
    public List<List<Node>> roads = new List<List<Node>>();
    List<GameObject> map_exit_symbols = new List<GameObject>();
    public Dictionary<Node, Node> fromToNodeDict = new Dictionary<Node, Node>();
    List<GameTarget> collectableTargets = new List<GameTarget>();
    List<ItemType> collectableGenerateTypes = new List<ItemType>();
    List<ItemType> catTypes = new List<ItemType> { ItemType.Cat1, ItemType.Cat2 };
    List<ItemType> coconutTypes = new List<ItemType> { ItemType.Coconut1Layer, ItemType.Coconut2Layer, ItemType.Coconut3Layer };
    List<ItemType> coconut1Types = new List<ItemType> { ItemType.Coconut1Layer };
    #endregion

    #region Tuning
    public float waitTime = 0.4f;
    public float waitTime02 = 0.2f;
    public float waitTime04 = 0.4f;
    public float rainbowMoveUpTime = 0.3f;
    public float rainbowDestroyDelay = 0.3f;
    public float rainbowDestroyDelay2 = 0.3f;
    public float bombPower = 0.6f;
    public TweenShakeSetting bombPunch = new TweenShakeSetting { duration = 0.4f, vibrato = 6 };
    public TweenShakeSetting itemShakePosition = new TweenShakeSetting { duration = 0.3f, strength = 0.12f, vibrato = 12, randomness = 90f };
    public Vector2 bearScale = new Vector2(0.5f, 0.5f);
    public Vector3 fMagicHammerPosOffset = new Vector3(0.5f, 0.5f, 0f);
    public float swapTime = 0.2f;
    public float missionCheckInterval = 0.2f;
    #endregion

    #region UI
    public UITarget targetUI;
    public UITop topUI;
    public UIWin winUI;
    public UITipWord tipWordUI;
    public UIOutOfMove outofmoveUI;
    public Booster boosterUI;
    public UINewbieHelp newbieHelpUI;
    #endregion

    #region Input
    Node pressNode;
    Vector3 pressPosition;
    bool pressUsed;
    // a player swap or a booster animation is running
    bool inSwap;
    bool inMagic;
    // the tutorial: waiting to show it, showing it
    bool helpPending;
    bool helpShowing;
    float timerCounter;
    GameState lastState;
    #endregion

    /// <summary>
    /// FindObjectOfType with true also finds panels that are inactive at this point.
    /// </summary>
    void Start()
    {
        // the panels live on the play canvas, another root of the scene
        targetUI = FindObjectOfType<UITarget>(true);
        topUI = FindObjectOfType<UITop>(true);
        winUI = FindObjectOfType<UIWin>(true);
        tipWordUI = FindObjectOfType<UITipWord>(true);
        outofmoveUI = FindObjectOfType<UIOutOfMove>(true);
        boosterUI = FindObjectOfType<Booster>(true);
        newbieHelpUI = FindObjectOfType<UINewbieHelp>(true);

        GenerateBoard();
        InitProperties();
        GenerateNoMatches();
        // Runs after the board is generated because it picks cookies from nodes.
        PlaceGameBeforeItems();

        // Read before TimeLeft is set, so the setter already shows the time.
        timeMode = LevelLoader.Instance.timeMode;
        TimeLeft = LevelLoader.Instance.timeTotal;
        // in time mode no move is counted; the moves stay above 0 so that buying time and the checks work
        MoveLeft = timeMode ? Mathf.Max(LevelLoader.Instance.moves, 1) : LevelLoader.Instance.moves;
        stopTimer = false;
        if (targetUI != null)
        {
            targetUI.UpdateTargetAmount();
        }
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayBGMGame();
        }

        state = GameState.WaitUserSwap;
        matchCount = 0;
        // The first match search runs with matchCount at 0 and the state already WaitUserSwap.
        FindMatches();

        if (LevelLoader.Instance.hasHelp && newbieHelpUI != null)
        {
            helpPending = true;
            // Pending is set before the coroutine starts, so timer, hint and input are held back
            // during its half-second wait.
            StartCoroutine(ShowHelp());
        }
    }

    void Update()
    {
        if (state == GameState.wait)
        {
            return;
        }
        if (lastState == GameState.GameFailed && state == GameState.WaitUserSwap)
        {
            // moves or time bought: an out-of-moves failure left matchCount off balance (OnLevelFailed, called
            // from MissionResultCheck outside a tail, takes one)
            matchCount = 0;
        }
        // Recorded before the updates, so the next frame can see a change from GameFailed back to
        // WaitUserSwap.
        lastState = state;
        // Items are moved before the timer, mission and input steps look at the board.
        UpdateItemsPosition(Time.deltaTime);
        UpdateTimer();
        UpdateMissionCheck();
        UpdateCollectable();
        UpdateHint();
        UpdateInput();
    }

    bool Idle()
    {
        // True only when no swap, cascade or booster is running.
        return state == GameState.WaitUserSwap && !swapLock && !inSwap && !inMagic;
    }

    /// <summary>
    /// FindObjectOfType without the inactive flag finds only active objects, so a hidden panel does
    /// not count.
    /// </summary>
    bool PanelUp()
    {
        // a popup covers the board (the store is opened by UIManager)
        return FindObjectOfType<UIPause>() || FindObjectOfType<UIOutOfMove>() || FindObjectOfType<UIFailed>()
            || FindObjectOfType<UIBuyProps>() || FindObjectOfType<UIWin>() || FindObjectOfType<UIStore>();
    }

    #region Start
    // the pre-game items chosen in the level info (0 col/row breaker, 1 bomb, 2 rainbow) replace random cookies
    void PlaceGameBeforeItems()
    {
        GameDataManager data = GameDataManager.Instance;
        if (data == null || data.tempData.magicSelectList.Count == 0)
        {
            return;
        }
        List<Item> cookies = new List<Item>();
        foreach (Node n in nodes)
        {
            // Only plain movable cookies not under oil or a lock are candidates.
            if (n != null && n.item != null && n.item.IsCookie() && n.item.Movable() && n.oil == null && n.lockScript == null)
            {
                cookies.Add(n.item);
            }
        }
        // Example: selections [0, 1] with one row/column breaker and no bombs owned. The first
        // selection turns a random cookie into a breaker and spends the breaker; the second is
        // skipped and the cookie pool stays as it is.
        foreach (int select in data.tempData.magicSelectList)
        {
            if (cookies.Count == 0)
            {
                break;
            }
            Item item = cookies[UnityEngine.Random.Range(0, cookies.Count)];
            if (select == 0 && data.GameBeforeItemColRowBreaker > 0)
            {
                // A coin flip picks a row or a column breaker of the cookie's own type.
                item.ChangeType(UnityEngine.Random.Range(0, 2) == 0 ? item.GetRowBreaker(item.type) : item.GetColumnBreaker(item.type));
                data.GameBeforeItemColRowBreaker--;
            }
            else if (select == 1 && data.GameBeforeItemBombBreaker > 0)
            {
                item.ChangeType(item.GetBombBreaker(item.type));
                data.GameBeforeItemBombBreaker--;
            }
            else if (select == 2 && data.GameBeforeItemRainbow > 0)
            {
                item.ChangeType(ItemType.CookieRainbow);
                data.GameBeforeItemRainbow--;
            }
            else
            {
                continue;
            }
            // Each converted cookie leaves the pool, so no cookie is picked twice.
            cookies.Remove(item);
        }
        // Cleared so the selection is not applied again at the next level start.
        data.tempData.magicSelectList.Clear();
    }

    // after UINewbieHelp's Start (which hides it) has run
    IEnumerator ShowHelp()
    {
        yield return Yielders.GetWaitForSeconds(0.5f);
        helpPending = false;
        helpShowing = true;
        newbieHelpUI.Show();
    }

    void CloseHelp()
    {
        if (!helpShowing)
        {
            return;
        }
        helpShowing = false;
        // The overlay may already have closed itself; then only the flag is cleared.
        if (newbieHelpUI != null && newbieHelpUI.gameObject.activeSelf)
        {
            newbieHelpUI.Close();
        }
    }

    // the overlay is up and not closing (it may also be closed by a click on it)
    bool HelpRestricts()
    {
        if (helpPending)
        {
            return true;
        }
        // Clears a stale flag when the overlay was closed by a click on it.
        if (helpShowing && (newbieHelpUI == null || !newbieHelpUI.gameObject.activeSelf))
        {
            helpShowing = false;
        }
        return helpShowing;
    }
    #endregion

    #region Update
    void UpdateTimer()
    {
        // The clock pauses during a cascade, a booster, the tutorial and any popup.
        if (!timeMode || stopTimer || state != GameState.WaitUserSwap || helpPending || helpShowing || PanelUp())
        {
            return;
        }
        if (TimeLeft > 0)
        {
            // Whole seconds are counted from frame time: three frames of 0.4 s take one second off
            // and leave 0.2 for the next.
            timerCounter += Time.deltaTime;
            if (timerCounter >= 1f)
            {
                timerCounter -= 1f;
                TimeLeft--;
            }
        }
        else if (!swapLock && !inSwap && !inMagic)
        {
            // the time is up: DestroyMatches' tail ends the level
            matchCount = 0;
            FindMatches();
        }
    }

    // the win and the out-of-moves checks; a win may be found while a cascade runs (the collect code keeps
    // calling FindMatches once the targets are done), the out-of-moves only on a settled board
    void UpdateMissionCheck()
    {
        if (state == GameState.BonusTime || state == GameState.GameWin)
        {
            // Pending invoked FindMatches calls are cancelled once the level is won or in bonus
            // time.
            CancelInvoke("FindMatches");
        }
        checkMissionResultTimer += Time.deltaTime;
        if (checkMissionResultTimer < missionCheckInterval)
        {
            return;
        }
        checkMissionResultTimer = 0;
        // Example: with moves left, a check runs mid-cascade so a win is seen early. With 0 moves
        // it waits for swapLock to clear, so the last cascade can still win before the failure
        // check.
        if (state == GameState.WaitUserSwap && !inSwap && !inMagic && (MoveLeft > 0 || !swapLock))
        {
            MissionResultCheck();
        }
    }

    // a cat at the map exit is collected once the board has settled
    void UpdateCollectable()
    {
        if (!Idle() || collectableTargets.Count == 0)
        {
            return;
        }
        foreach (Node n in nodes)
        {
            if (n == null || n.item == null || !n.item.IsCollectable() || n.item.dropping || n.item.swapping || n.item.destroying)
            {
                continue;
            }
            // Without exit data the exit is the last row, i == Row - 1; otherwise the node's (i,
            // j) must be listed.
            bool atExit = Util.IsNullOrEmpty(LevelLoader.mapExitData) ? n.i == Row - 1 : LevelLoader.mapExitData.Contains(new Vector2(n.i, n.j));
            // Only items whose colour matches a collectable target count.
            if (atExit && collectableTargets.Exists(t => t.color == n.item.color))
            {
                // At most one collection per frame; later frames pick up the rest.
                CollectCollectable();
                return;
            }
        }
    }

    void UpdateHint()
    {
        if (!Idle() || helpPending || helpShowing || PanelUp())
        {
            idleTime = 0;
            // Blocked input only resets the idle time; a running hint animation stops only when a
            // cascade starts or the state leaves WaitUserSwap.
            if (playingHintAnim && (swapLock || state != GameState.WaitUserSwap))
            {
                StopHintAnim();
                playingHintAnim = false;
            }
            return;
        }
        idleTime += Time.deltaTime;
        if (idleTime >= hintIdleTime)
        {
            // Example with 5 and 3: idle time drops back to 2, so the hint first plays after 5 s,
            // then every 3 s.
            idleTime = hintIdleTime - hintRepeatTime;
            PlayHintAnim();
        }
    }
    #endregion

    #region Input
    bool CanTakeInput()
    {
        // Blocked during any board effect, and while the tutorial is still waiting to show.
        if (!Idle() || inRainbowDestroy || inBreakerEffect || inBigCross || helpPending)
        {
            return false;
        }
        // No input once the time or the moves have run out.
        if (timeMode ? TimeLeft <= 0 : MoveLeft <= 0)
        {
            return false;
        }
        return !PanelUp();
    }

    void UpdateInput()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return;
        }
        // Computed every frame because a drag compares the current point with the press point.
        Vector3 point = cam.ScreenToWorldPoint(Input.mousePosition);
        if (Input.GetMouseButtonDown(0))
        {
            pressNode = null;
            pressUsed = false;
            // A press that starts while input is blocked is dropped entirely, even if the board
            // frees up during the drag.
            if (CanTakeInput())
            {
                pressNode = NodeAtPosition(point);
                pressPosition = point;
                if (pressNode != null && pressNode.item == null)
                {
                    // A press on an empty cell is ignored.
                    pressNode = null;
                }
            }
        }
        if (pressNode == null)
        {
            return;
        }
        if (!pressUsed && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)))
        {
            Vector3 delta = point - pressPosition;
            // A drag counts after half a cell: with nodeSize 1.24 and scale 1, that is 0.62 world
            // units along either axis.
            float half = 0.5f * nodeSize * transform.localScale.x;
            if (Mathf.Abs(delta.x) >= half || Mathf.Abs(delta.y) >= half)
            {
                // One swap attempt per press.
                pressUsed = true;
                Node target;
                // The larger axis of the drag picks the direction; a tie goes vertical.
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                {
                    target = delta.x > 0 ? pressNode.RightNeighbor() : pressNode.leftNeighbor();
                }
                else
                {
                    // rows grow downwards
                    target = delta.y > 0 ? pressNode.TopNeighbor() : pressNode.BottomNeighbor();
                }
                // Input is checked again when the drag passes the threshold, and a swap happens
                // only when no booster is selected.
                if (CanTakeInput() && (boosterUI == null || boosterUI.boosterType == BoosterType.None))
                {
                    TrySwap(pressNode, target);
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            // A booster needs a tap: no drag, released on the pressed node, with a booster chosen.
            if (!pressUsed && NodeAtPosition(point) == pressNode && CanTakeInput()
                && boosterUI != null && boosterUI.boosterType != BoosterType.None)
            {
                TryBooster(pressNode);
            }
            pressNode = null;
        }
    }

    Node NodeAtPosition(Vector3 point)
    {
        // Linear scan: the first node whose square holds the point is returned, and a point
        // outside every square gives null.
        float half = 0.5f * nodeSize * transform.localScale.x;
        foreach (Node n in nodes)
        {
            if (n == null)
            {
                continue;
            }
            Vector3 p = n.transform.position;
            if (Mathf.Abs(point.x - p.x) <= half && Mathf.Abs(point.y - p.y) <= half)
            {
                return n;
            }
        }
        return null;
    }

    bool IsNodeAt(Node node, Vector2 point)
    {
        // The help point's coordinates are truncated to ints before they are compared with the
        // node indices.
        return node != null && node.i == (int)point.x && node.j == (int)point.y;
    }

    // the swap tutorial allows only its own swap, the booster tutorial no swap
    bool HelpAllowsSwap(Node a, Node b)
    {
        if (!HelpRestricts())
        {
            return true;
        }
        // A booster tutorial (helpMagic set) forbids all swaps; a swap tutorial with fewer than
        // two points allows any swap.
        if (!string.IsNullOrEmpty(LevelLoader.helpMagic) || LevelLoader.helpPointsList.Count < 2)
        {
            return string.IsNullOrEmpty(LevelLoader.helpMagic);
        }
        Vector2 p0 = LevelLoader.helpPointsList[0];
        Vector2 p1 = LevelLoader.helpPointsList[1];
        // The pair may be dragged in either direction.
        return (IsNodeAt(a, p0) && IsNodeAt(b, p1)) || (IsNodeAt(a, p1) && IsNodeAt(b, p0));
    }

    void TrySwap(Node a, Node b)
    {
        if (!HelpAllowsSwap(a, b))
        {
            return;
        }
        Item item1 = a.item;
        Item item2 = b != null ? b.item : null;
        // A refused swap only shakes the pressed item: no neighbour, an immovable item, oil, a
        // lock, or CanSwap saying no.
        if (item2 == null || !item1.Movable() || !item2.Movable() || item1.movableOil != null || item2.movableOil != null
            || a.oil != null || b.oil != null || a.lockScript != null || b.lockScript != null || !CanSwap(item1, item2))
        {
            ShakeItemScale(item1);
            return;
        }
        StartCoroutine(SwapCoroutine(item1, item2));
    }

    IEnumerator SwapCoroutine(Item item1, Item item2)
    {
        inSwap = true;
        // On a valid swap swapLock stays set here; only a reverted swap clears it.
        swapLock = true;
        StopHintAnim();
        playingHintAnim = false;
        idleTime = 0;
        AudioManager.Instance.PlaySoundSwitch();

        yield return StartCoroutine(MoveSwapPair(item1, item2));
        if (!SwapResolves(item1, item2))
        {
            // no match: back again, at no cost
            AudioManager.Instance.PlaySoundNoSwap();
            // Running the pair move again swaps the nodes back, since SwapItem exchanges them.
            yield return StartCoroutine(MoveSwapPair(item1, item2));
            ShakeItemPosition(item1);
            swapLock = false;
            inSwap = false;
            yield break;
        }

        // The first valid move closes the tutorial.
        if (HelpRestricts())
        {
            CloseHelp();
        }
        inSwap = false;
    }

    // exchanges the two items' nodes and slides them there
    IEnumerator MoveSwapPair(Item item1, Item item2)
    {
        item1.swapping = true;
        item2.swapping = true;
        SwapItem(item1, item2);
        // Both items slide to their parent's origin over swapTime.
        item1.transform.DOLocalMove(Vector3.zero, swapTime);
        item2.transform.DOLocalMove(Vector3.zero, swapTime);
        yield return Yielders.GetWaitForSeconds(swapTime);
        // Set exactly after the wait, so the items sit at the local origin whatever the tween's
        // last step was.
        item1.transform.localPosition = Vector3.zero;
        item2.transform.localPosition = Vector3.zero;
        item1.swapping = false;
        item2.swapping = false;
    }

    bool HasMatch(Node node)
    {
        // Only a run of three or more counts.
        return node.FindMatches().Count >= 3;
    }

    // decides the moved pair: a special pair fires its combined effect (Item.SwapCombine), a match starts the
    // cascade, a lone breaker fires; false when nothing happens
    bool SwapResolves(Item item1, Item item2)
    {
        // Each item gets its partner before SwapCombine and the destroy code run.
        item1.swapItem = item2;
        item2.swapItem = item1;
        // Order matters: a special pair wins over a plain match, and a match wins over a lone
        // breaker.
        if (item1.SwapCombine())
        {
            OnValidSwap(item1, item2);
            return true;
        }
        if (HasMatch(item1.node) || HasMatch(item2.node))
        {
            OnValidSwap(item1, item2);
            FindMatches();
            return true;
        }
        if (item1.IsBreaker() || item2.IsBreaker())
        {
            // Only one item fires here: item1 if it is a breaker, otherwise item2.
            OnValidSwap(item1, item2);
            (item1.IsBreaker() ? item1 : item2).Destroy(false, true);
            FindMatches();
            return true;
        }
        return false;
    }

    // what every valid player move does before its effect starts
    void OnValidSwap(Item item1, Item item2)
    {
        // Time mode doesn't count moves.
        if (!timeMode)
        {
            MoveLeft--;
        }
        canMoveMonster = true;
        canRoadMove = true;
        findMatchesCauseBySwap = true;
        item1.lastDropOverTime = Time.time;
        item2.lastDropOverTime = Time.time;
        UpdateTimebomb();
        // Each move starts the tail guard from zero.
        matchCount = 0;
    }

    void TryBooster(Node node)
    {
        Item item = node.item;
        if (item == null)
        {
            return;
        }
        // The booster tutorial accepts only its own booster, after its button was clicked, on its
        // point. "hammer" and "bomb" map to SingleDestroy and BombDestroy, and any other name maps
        // to SameDestroy.
        if (HelpRestricts())
        {
            // the booster tutorial: its booster picked, then its node
            if (string.IsNullOrEmpty(LevelLoader.helpMagic) || !newbieHelpUI.clickedMagic || !IsNodeAt(node, LevelLoader.helpMagicPoint)
                || boosterUI.boosterType != (LevelLoader.helpMagic == "hammer" ? BoosterType.SingleDestroy : LevelLoader.helpMagic == "bomb" ? BoosterType.BombDestroy : BoosterType.SameDestroy))
            {
                return;
            }
        }
        IEnumerator magic = null;
        switch (boosterUI.boosterType)
        {
            case BoosterType.SingleDestroy:
                magic = OnMagicHammer(item);
                break;
            case BoosterType.BombDestroy:
                magic = OnMagicBomb(item);
                break;
            case BoosterType.SameDestroy:
                // The same-colour booster needs an item with colour 1 or more; any other item just
                // shakes.
                if (item.color < 1)
                {
                    ShakeItemScale(item);
                    return;
                }
                magic = OnMagicSame(item);
                break;
        }
        // With no booster selected, or one outside these three, the tap does nothing.
        if (magic == null)
        {
            return;
        }
        StopHintAnim();
        playingHintAnim = false;
        idleTime = 0;
        // A booster resets the tail guard, just as a swap does.
        matchCount = 0;
        StartCoroutine(RunMagic(magic));
        // Called after the booster coroutine starts; it does nothing when no tutorial is showing.
        CloseHelp();
    }

    /// <summary>
    /// inMagic covers the whole booster animation, holding back input, the timer and the mission
    /// checks.
    /// </summary>
    IEnumerator RunMagic(IEnumerator magic)
    {
        inMagic = true;
        yield return StartCoroutine(magic);
        inMagic = false;
    }
    #endregion
}
