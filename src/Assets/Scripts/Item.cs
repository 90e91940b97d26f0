/*
 * A single board piece. Init or ChangeType resolve its type, colour and layer count, and
 * RefreshSprite rebuilds the child sprite from them, adding a timer number for time bombs and an
 * animator for monsters. SwapItem, AttachTo and FillDown relink node and parent at once; Drop and
 * UpdateDrop then animate the move along dropPath, while CountDrop keeps Board.droppingItem and
 * DroppingItemList in step with the dropping flag. Destroy is the central hit path. An unforced
 * hit can be absorbed by a lock, moving oil or a lost layer; otherwise the item is collected,
 * damages its neighbours, fires its breaker effect, and then either turns into next or shrinks and
 * removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// 棋子：节点上的一个物体（饼干、特效、障碍、收集物）。
/// 层级：根物体（Item + SpriteRenderer）/ Sprite（图片，GetChild(0)）/ Timer / Number（定时炸弹数字）
/// </summary>
public class Item : MonoBehaviour
{
    public const string PrefabPath = "Prefabs/PlayScene/Item";

    // 消除动画时长
    private const float DestroyTime = 0.2f;
    // 掉落：初速度、加速度、最大速度（世界单位/秒）
    private const float DropStartSpeed = 4f;
    /// <summary>
    /// Speed grows by 40 units per second each second, starting at 4, and reaches the cap of 16
    /// after 0.3 s.
    /// </summary>
    private const float DropAcceleration = 40f;
    private const float DropMaxSpeed = 16f;

    public Node node;
    public ItemType type;
    public int color;
    // 消除时要变成的特效
    public ItemType next = ItemType.None;
    /// <summary>
    /// Write-only alias of next.
    /// </summary>
    public ItemType Next
    {
        set { next = value; }
    }

    public MovableOil movableOil;
    public GameObject goSprite;
    public Animator m_Animator;

    public bool swapping;
    public bool destroying;
    public bool dropping;
    public bool rainbowDestroying;
    public bool destroyingRainbow;
    /// <summary>
    /// toBeDestroy and toBeCombine are cleared whenever ChangeType runs or a coat absorbs a hit.
    /// </summary>
    public bool toBeDestroy;
    public bool toBeCombine;
    /// <summary>
    /// Time.time when the item last finished a drop or took part in a swap.
    /// </summary>
    public float lastDropOverTime;
    public bool prepareToMove;
    public Item swapItem;
    public Node neighborNode;
    public List<Vector3> dropPath;
    public bool inShakeScale;
    /// <summary>
    /// Set while a factory's production is pending; OnHit ignores further hits on a factory while
    /// it is set.
    /// </summary>
    public bool inProducing;
    /// <summary>
    /// When set, Destroy neither gives a rainbow its special handling nor damages neighbours;
    /// BecomeNext clears it.
    /// </summary>
    public bool dontDestroyNeighbor;

    private Board board;
    /// <summary>
    /// The type the level asked for. Init reduces it to a cookie type for time bombs, and
    /// OriginCookieType returns it.
    /// </summary>
    private ItemType originType = ItemType.None;
    private int layer;
    private int timebomb;
    private int cakePart;
    private SpriteRenderer timerRenderer;

    /// <summary>
    /// Current fall speed. It is reset to the start speed only when a new drop begins.
    /// </summary>
    private float dropSpeed;
    private bool countedDrop;
    /// <summary>
    /// Parallel to dropPath: a true entry is reached instantly instead of travelled. The entries
    /// are used only while both lists have the same length.
    /// </summary>
    private List<bool> dropJumps = new List<bool>();
    private Vector3 spawnPosition;
    private bool hiddenUntilSpawnPoint;

    /// <summary>
    /// Target for the shrink animation in RemoveCoroutine; only DestroyByCombine sets it, and only
    /// for an item with no next.
    /// </summary>
    private bool hasFlyTo;
    private Vector3 flyTo;
    // 被横竖特效/炸弹打到：只挨这一下，不再波及邻居
    private bool hitByEffect;

    #region properties

    /// <summary>
    /// 层数（巧克力、蛋糕、萤火虫箱、硬石头）
    /// </summary>
    public int layerNumber
    {
        // Only chocolate and cake sprites depend on the layer, so only they refresh. Init writes
        // the field directly, before the sprite exists.
        get { return layer; }
        set
        {
            layer = value;
            if (goSprite != null && (IsChocolate() || IsCake()))
            {
                RefreshSprite();
            }
        }
    }

    public int timebombNumber
    {
        get { return timebomb; }
        // Setting the count creates the timer child on first use; a negative count shows the
        // number-0 sprite.
        set
        {
            timebomb = value;
            if (type == ItemType.Timebomb)
            {
                EnsureTimer();
                timerRenderer.sprite = Resources.Load<Sprite>(Configure.timebombNumberPrefix + Mathf.Max(0, timebomb));
            }
        }
    }

    /// <summary>
    /// 新生成的物体从生成点上方落下，经过生成点时才显示
    /// </summary>
    public Vector3 spawnPoint
    {
        // Hides the item at once. UpdateDrop or FinishDrop shows it again once it reaches the
        // spawn height or lands.
        set
        {
            spawnPosition = value;
            hiddenUntilSpawnPoint = true;
            SetVisible(false);
        }
    }

    /// <summary>
    /// 重新洗牌生成时播放出现动画
    /// </summary>
    public bool showSpawnAnim
    {
        set
        {
            if (value)
            {
                StartCoroutine(SpawnAnimCoroutine());
            }
        }
    }

    private Board Board
    {
        // The board is cached on first use, taken from the node, or from a scene search when the
        // item has no node.
        get
        {
            if (board == null)
            {
                board = node != null ? node.board : FindObjectOfType<Board>();
            }
            return board;
        }
    }

    #endregion

    #region creation

    /// <summary>
    /// 由 Node.GenerateItem 调用：设置类型、颜色、层数（关卡数据里有这个节点的数据时用它）
    /// </summary>
    public void Init(Node owner, ItemType requested, ItemData data)
    {
        node = owner;
        board = owner.board;
        // The requested type is kept as originType, while CookieRandom and EggRandom become a
        // randomly coloured type in t.
        originType = requested;

        ItemType t = RandomizedType(requested);
        // Level data counts only when its type equals the requested one; otherwise -1 marks "no
        // data".
        int dataColor = data != null && data.type == requested ? data.color : -1;
        int dataLayer = data != null && data.type == requested ? data.layerNumber : -1;
        int c = 0;
        int layers = 1;

        switch (requested)
        {
            // A time bomb takes its colour from data colour 1–6 and records the matching cookie as
            // origin; data colour 4 gives colour 4 and Cookie4. Otherwise it takes a random
            // colour, with CookieRandom as origin.
            case ItemType.Timebomb:
                if (dataColor >= 1 && dataColor <= 6)
                {
                    c = dataColor;
                    originType = ItemType.Cookie1 + (dataColor - 1);
                }
                else
                {
                    c = RandomColor();
                    originType = ItemType.CookieRandom;
                }
                break;
            case ItemType.Factory:
                // A factory uses data colour 1–6, else a random one.
                c = dataColor >= 1 && dataColor <= 6 ? dataColor : RandomColor();
                break;
            case ItemType.Chocolate:
            case ItemType.Cake:
            case ItemType.FireflyBox:
            case ItemType.HardStone:
                // Layered obstacles use the data layer count when it is positive, else 3 for cakes
                // and 1 for the others.
                layers = dataLayer > 0 ? dataLayer : (requested == ItemType.Cake ? 3 : 1);
                break;
        }
        // Chocolate1Layer through Chocolate6Layer collapse to Chocolate, with the layer count from
        // the enum offset: Chocolate3Layer gives Chocolate with 3 layers, overriding the data.
        if (t >= ItemType.Chocolate1Layer && t <= ItemType.Chocolate6Layer)
        {
            layers = t - ItemType.Chocolate1Layer + 1;
            t = ItemType.Chocolate;
        }
        if (requested == ItemType.Cake && data != null && data.type == ItemType.Cake)
        {
            cakePart = data.cakePart;
        }

        type = t;
        int typeColor = ColorOfType(t);
        // Colour-family types use their own colour; others keep c, which is 0 unless set above for
        // time bombs and factories.
        color = typeColor > 0 ? typeColor : c;
        layer = layers;
        gameObject.name = type.ToString();

        BuildSprite();

        // The count is set after BuildSprite, because the timer number hangs under the sprite
        // child.
        if (type == ItemType.Timebomb)
        {
            timebombNumber = TimebombValue(owner);
        }
    }

    /// <summary>
    /// Reads the level matrix at the node's row and column. A missing, unparsable or non-positive
    /// entry gives 10.
    /// </summary>
    private int TimebombValue(Node owner)
    {
        int value = 0;
        var loader = LevelLoader.Instance;
        if (loader != null && owner.i < loader.timebommValueMatrix.Count && owner.j < loader.timebommValueMatrix[owner.i].Count)
        {
            int.TryParse(loader.timebommValueMatrix[owner.i][owner.j], out value);
        }
        return value > 0 ? value : 10;
    }

    private void BuildSprite()
    {
        // The Sprite child is created only once; later calls just refresh it.
        if (goSprite == null)
        {
            goSprite = new GameObject("Sprite");
            goSprite.transform.SetParent(transform);
            goSprite.transform.localPosition = Vector3.zero;
            goSprite.transform.localScale = Vector3.one;
            goSprite.AddComponent<SpriteRenderer>();
        }
        RefreshSprite();
    }

    private void RefreshSprite()
    {
        if (goSprite == null)
        {
            return;
        }
        SpriteRenderer sr = goSprite.GetComponent<SpriteRenderer>();
        sr.sprite = Resources.Load<Sprite>(SpritePath());
        sr.sortingOrder = Configure.orderItem;

        // A time bomb gets its timer child. Any other type drops an existing timer, unparented
        // first so it leaves the hierarchy at once, because Object.Destroy takes effect only at
        // the end of the frame.
        if (type == ItemType.Timebomb)
        {
            EnsureTimer();
        }
        else if (timerRenderer != null)
        {
            GameObject timer = timerRenderer.transform.parent.gameObject;
            timer.transform.SetParent(null);
            Object.Destroy(timer);
            timerRenderer = null;
        }

        // The monster animator is added only when the sprite has none yet.
        if (type == ItemType.Monster && goSprite.GetComponent<Animator>() == null)
        {
            Animator animator = goSprite.AddComponent<Animator>();
            animator.runtimeAnimatorController = Resources.Load("Animator/Monster", typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
        }
    }

    // 定时炸弹数字：Sprite/Timer/Number（UpdateTimebomb 用 GetChild(0).GetChild(0).GetChild(0)）
    private void EnsureTimer()
    {
        if (timerRenderer != null)
        {
            return;
        }
        GameObject timer = new GameObject("Timer");
        timer.transform.SetParent(goSprite.transform);
        timer.transform.localPosition = Vector3.zero;
        timer.transform.localScale = Vector3.one;
        GameObject number = new GameObject("Number");
        number.transform.SetParent(timer.transform);
        number.transform.localPosition = new Vector3(0.25f, -0.25f, 0f);
        number.transform.localScale = Vector3.one;
        timerRenderer = number.AddComponent<SpriteRenderer>();
        timerRenderer.sortingOrder = Configure.orderItem + 1;
    }

    private string SpritePath()
    {
        string path;
        if (IsCookie())
        {
            // Cookies pick their sprite by colour index color-1, so colour 3 loads the prefix plus
            // 2.
            return Configure.CookieSpritePrefix + (color - 1);
        }
        // The type table is consulted before the switch, but chocolate is kept out of it so its
        // sprite follows the layer count.
        if (type != ItemType.Chocolate && Configure.TypeResourcePathDict.TryGetValue(type, out path))
        {
            return path;
        }
        switch (type)
        {
            case ItemType.CookieRainbow:
                return Configure.SpriteSame;
            case ItemType.Egg1:
            case ItemType.Egg2:
            case ItemType.Egg3:
            case ItemType.Egg4:
            case ItemType.Egg5:
            case ItemType.Egg6:
                return Configure.SpritePath + "egg" + (color - 1);
            case ItemType.Stone1Layer:
            case ItemType.Stone2Layer:
            case ItemType.Stone3Layer:
            case ItemType.Stone4Layer:
            case ItemType.Stone5Layer:
                return Configure.StoneSpritePrefix + (type - ItemType.Stone1Layer + 1);
            case ItemType.StoneOil:
                return Configure.SpritePath + "stone_oil";
            case ItemType.HardStone:
                return Configure.HardStone;
            case ItemType.Chocolate:
                // The layer is clamped to 1–6 for the sprite name, so 0 layers still loads the
                // 1-layer sprite.
                return Configure.chocolatePrefix + Mathf.Clamp(layer, 1, 6);
            case ItemType.Coconut1Layer:
            case ItemType.Coconut2Layer:
            case ItemType.Coconut3Layer:
                return Configure.SpritePath + "move_stone" + (type - ItemType.Coconut1Layer + 1);
            case ItemType.Cat1:
            case ItemType.Cat2:
                return Configure.CatSpritePrefix + (color + 1);
            case ItemType.Monster:
                return Configure.monster;
            case ItemType.Cake:
                // Cake parts 0–2 map to three fixed corners; any other part number uses the
                // bottom-right sprite.
                switch (cakePart)
                {
                    case 0: return Configure.CakeLeftTop;
                    case 1: return Configure.CakeRightTop;
                    case 2: return Configure.CakeLeftBottom;
                    default: return Configure.CakeRightBottom;
                }
            case ItemType.Factory:
                return Configure.factoryPrefix + color;
            case ItemType.FireflyBox:
                return Configure.FireflyBoxPrefab;
            case ItemType.Timebomb:
                return Configure.timebombPrefix + (color - 1);
            default:
                return Configure.SpritePath + type;
        }
    }

    private void SetVisible(bool visible)
    {
        // Only alpha changes, on both the root renderer and the sprite child; the other colour
        // channels are kept.
        float alpha = visible ? 1f : 0f;
        SpriteRenderer root = GetComponent<SpriteRenderer>();
        if (root != null)
        {
            Color c = root.color;
            c.a = alpha;
            root.color = c;
        }
        if (goSprite != null)
        {
            SpriteRenderer sr = goSprite.GetComponent<SpriteRenderer>();
            Color c = sr.color;
            c.a = alpha;
            sr.color = c;
        }
    }

    private IEnumerator SpawnAnimCoroutine()
    {
        // Grows from scale 0 to 1 over 0.3 s and ends exactly at scale one.
        float time = 0.3f;
        float t = 0f;
        transform.localScale = Vector3.zero;
        while (t < time)
        {
            t += Time.deltaTime;
            transform.localScale = Vector3.one * Mathf.Min(1f, t / time);
            yield return null;
        }
        transform.localScale = Vector3.one;
    }

    #endregion

    #region type and colour

    public void ChangeType(ItemType t)
    {
        // Resolves the type as Init does, but keeps the current layer count unless a layered
        // chocolate type sets it, or a non-chocolate becomes plain Chocolate with 1 layer.
        t = RandomizedType(t);
        if (t >= ItemType.Chocolate1Layer && t <= ItemType.Chocolate6Layer)
        {
            layer = t - ItemType.Chocolate1Layer + 1;
            t = ItemType.Chocolate;
        }
        else if (t == ItemType.Chocolate && type != ItemType.Chocolate)
        {
            layer = 1;
        }

        type = t;
        int c = ColorOfType(t);
        // Colour comes from the type when it has one. Time bombs and factories keep their current
        // colour, and every other uncoloured type resets to 0.
        if (c > 0)
        {
            color = c;
        }
        else if (t != ItemType.Timebomb && t != ItemType.Factory)
        {
            color = 0;
        }
        toBeCombine = false;
        toBeDestroy = false;
        gameObject.name = type.ToString();
        RefreshSprite();
        if (type == ItemType.Timebomb)
        {
            // A time bomb keeps its count if positive, else restarts at 10.
            timebombNumber = timebomb > 0 ? timebomb : 10;
        }
    }

    public void ChangeColor(int newColor)
    {
        // The colour is clamped to 1–6 and the kind is kept: a Cookie2RowBreaker given colour 5
        // becomes Cookie5RowBreaker. Types without a colour family only store the number and
        // refresh the sprite.
        int c = Mathf.Clamp(newColor, 1, 6);
        if (IsCookie())
        {
            ChangeType(ItemType.Cookie1 + (c - 1));
        }
        else if (IsRomBreaker(type))
        {
            ChangeType(ItemType.Cookie1RowBreaker + (c - 1));
        }
        else if (IsColumnBreaker(type))
        {
            ChangeType(ItemType.Cookie1ColumnBreaker + (c - 1));
        }
        else if (IsBombBreaker())
        {
            ChangeType(ItemType.Cookie1BombBreaker + (c - 1));
        }
        else if (IsButterfly())
        {
            ChangeType(ItemType.Butterfly1 + (c - 1));
        }
        else if (IsEgg())
        {
            ChangeType(ItemType.Egg1 + (c - 1));
        }
        else
        {
            color = c;
            RefreshSprite();
        }
    }

    /// <summary>
    /// 开局消除现成的三连：随机换一个别的颜色
    /// </summary>
    public void GenerateColor()
    {
        // Draws from the level's colour count, with up to 20 redraws to avoid the current colour.
        // With one colour the result equals the current one.
        int count = ColorCount();
        int c = Random.Range(1, count + 1);
        for (int tries = 0; count > 1 && c == color && tries < 20; tries++)
        {
            c = Random.Range(1, count + 1);
        }
        // A time bomb only recolours; any other item becomes a plain cookie of the new colour.
        if (IsTimebomb())
        {
            color = c;
            RefreshSprite();
        }
        else
        {
            ChangeType(ItemType.Cookie1 + (c - 1));
        }
    }

    /// <summary>
    /// 关卡为这个物体配置的类型（CookieRandom 表示颜色可以随机改）
    /// </summary>
    public ItemType OriginCookieType()
    {
        return originType;
    }

    public ItemType GetBombBreaker(ItemType t)
    {
        return ItemType.Cookie1BombBreaker + (ColorFor(t) - 1);
    }

    public ItemType GetColRowBreaker(ItemType t, Vector3 dir)
    {
        // A mostly vertical direction gives a column breaker; a tie or a mostly horizontal one
        // gives a row breaker.
        if (Mathf.Abs(dir.y) > Mathf.Abs(dir.x))
        {
            return GetColumnBreaker(t);
        }
        return GetRowBreaker(t);
    }

    public ItemType GetColumnBreaker(ItemType t)
    {
        return ItemType.Cookie1ColumnBreaker + (ColorFor(t) - 1);
    }

    public ItemType GetRowBreaker(ItemType t)
    {
        return ItemType.Cookie1RowBreaker + (ColorFor(t) - 1);
    }

    /// <summary>
    /// 奖励时间：消除时变成同色的横/竖特效
    /// </summary>
    public void SetRandomCookieBreakerNextType()
    {
        // Picks row or column with equal chance, in this item's colour.
        next = Random.Range(0, 2) == 0 ? GetRowBreaker(type) : GetColumnBreaker(type);
    }

    private int ColorFor(ItemType t)
    {
        // Uses the type's own colour, else the item's, clamped to 1–6, so an item of colour 0
        // yields colour 1.
        int c = ColorOfType(t);
        if (c <= 0)
        {
            c = color;
        }
        return Mathf.Clamp(c, 1, 6);
    }

    private static int ColorOfType(ItemType t)
    {
        // Each family is six consecutive enum values, so the colour is the 1-based offset;
        // Cookie4ColumnBreaker gives 4. Cats map to 1 and 2, and everything else to 0.
        if (t >= ItemType.Cookie1 && t <= ItemType.Cookie6) return t - ItemType.Cookie1 + 1;
        if (t >= ItemType.Cookie1RowBreaker && t <= ItemType.Cookie6RowBreaker) return t - ItemType.Cookie1RowBreaker + 1;
        if (t >= ItemType.Cookie1ColumnBreaker && t <= ItemType.Cookie6ColumnBreaker) return t - ItemType.Cookie1ColumnBreaker + 1;
        if (t >= ItemType.Cookie1BombBreaker && t <= ItemType.Cookie6BombBreaker) return t - ItemType.Cookie1BombBreaker + 1;
        if (t >= ItemType.Butterfly1 && t <= ItemType.Butterfly6) return t - ItemType.Butterfly1 + 1;
        if (t >= ItemType.Egg1 && t <= ItemType.Egg6) return t - ItemType.Egg1 + 1;
        if (t == ItemType.Cat1) return 1;
        if (t == ItemType.Cat2) return 2;
        return 0;
    }

    private static int ColorCount()
    {
        // Falls back to 5 colours without a LevelLoader; the result is clamped to 1–6 either way.
        int count = LevelLoader.Instance != null ? LevelLoader.Instance.ColorCount : 5;
        return Mathf.Clamp(count, 1, 6);
    }

    internal static int RandomColor()
    {
        return Random.Range(1, ColorCount() + 1);
    }

    // CookieRandom、EggRandom 换成随机颜色的饼干、蛋
    private static ItemType RandomizedType(ItemType t)
    {
        if (t == ItemType.CookieRandom)
        {
            return ItemType.Cookie1 + (RandomColor() - 1);
        }
        if (t == ItemType.EggRandom)
        {
            return ItemType.Egg1 + (RandomColor() - 1);
        }
        return t;
    }

    #endregion

    #region predicates

    public bool IsCookie()
    {
        return type >= ItemType.Cookie1 && type <= ItemType.Cookie6;
    }

    public bool IsBreaker()
    {
        return IsColOrRowBreaker() || IsBombBreaker();
    }

    public bool IsColOrRowBreaker()
    {
        return IsRomBreaker(type) || IsColumnBreaker(type);
    }

    public bool IsRomBreaker(ItemType t)
    {
        return t >= ItemType.Cookie1RowBreaker && t <= ItemType.Cookie6RowBreaker;
    }

    public bool IsColumnBreaker(ItemType t)
    {
        return t >= ItemType.Cookie1ColumnBreaker && t <= ItemType.Cookie6ColumnBreaker;
    }

    public bool IsBombBreaker()
    {
        return type >= ItemType.Cookie1BombBreaker && type <= ItemType.Cookie6BombBreaker;
    }

    public bool IsRainbowBreaker()
    {
        return type == ItemType.CookieRainbow;
    }

    public bool IsCookieRainbow()
    {
        return type == ItemType.CookieRainbow;
    }

    public bool IsButterfly()
    {
        return type >= ItemType.Butterfly1 && type <= ItemType.Butterfly6;
    }

    public bool IsTimebomb()
    {
        return type == ItemType.Timebomb;
    }

    public bool IsCoconut()
    {
        return type >= ItemType.Coconut1Layer && type <= ItemType.Coconut3Layer;
    }

    public bool IsStone()
    {
        return (type >= ItemType.Stone1Layer && type <= ItemType.Stone5Layer) || type == ItemType.StoneOil || type == ItemType.HardStone;
    }

    public bool IsChocolate()
    {
        return type == ItemType.Chocolate;
    }

    public bool IsCake()
    {
        return type == ItemType.Cake;
    }

    public bool IsMonster()
    {
        return type == ItemType.Monster;
    }

    public bool IsFactory()
    {
        return type == ItemType.Factory;
    }

    public bool IsFireflyBox()
    {
        return type == ItemType.FireflyBox;
    }

    public bool IsCollectable()
    {
        return type == ItemType.Cat1 || type == ItemType.Cat2;
    }

    public bool IsEgg()
    {
        return type >= ItemType.Egg1 && type <= ItemType.Egg6;
    }

    // 彩色的水果（饼干和它的特效），洗牌时播放 effect_xiaochu_f
    public bool IsFruit()
    {
        return IsCookie() || IsBreaker();
    }

    /// <summary>
    /// 能交换、下落、走轨道：被锁、被油覆盖的节点上的物体不能动
    /// </summary>
    public bool Movable()
    {
        if (destroying)
        {
            return false;
        }
        // Any lock or oil object on the node pins the item, whatever its type.
        if (node != null && (node.lockScript != null || node.oil != null))
        {
            return false;
        }
        if (IsStone() || IsChocolate() || IsCake() || IsFactory() || IsFireflyBox() || IsMonster())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 能按颜色组成三连
    /// </summary>
    public bool Matchable()
    {
        return IsCookie() || IsBreaker() || IsButterfly() || IsEgg() || IsTimebomb();
    }

    /// <summary>
    /// 普通的消除和特效能消掉它（怪物、工厂、萤火虫箱、收集物不行）
    /// </summary>
    public bool Destroyable()
    {
        return !(IsMonster() || IsFactory() || IsFireflyBox() || IsCollectable());
    }

    #endregion

    #region swap, road, monster

    /// <summary>
    /// 只交换数据（节点和父物体），移动动画由调用者负责
    /// </summary>
    public void SwapItem()
    {
        if (swapItem == null || neighborNode == null || node == null)
        {
            return;
        }
        // Both links are swapped: each node points to the other item and each item is reparented
        // under its new node. World positions are left as they were for the caller to animate.
        Node myNode = node;
        Node otherNode = neighborNode;
        Item other = swapItem;

        myNode.item = other;
        other.node = myNode;
        other.transform.SetParent(myNode.transform);

        otherNode.item = this;
        node = otherNode;
        transform.SetParent(otherNode.transform);

        lastDropOverTime = Time.time;
        other.lastDropOverTime = Time.time;
    }

    /// <summary>
    /// 轨道移动一步：直接挂到新节点上，不做动画
    /// </summary>
    public void AttachTo(Node n)
    {
        // The old node is cleared only if it still points here, so a node already taken by another
        // item isn't emptied.
        if (node != null && node.item == this)
        {
            node.item = null;
        }
        node = n;
        if (n != null)
        {
            n.item = this;
            transform.SetParent(n.transform);
        }
    }

    /// <summary>
    /// 玩家交换两个物体后的组合效果，另一方是 swapItem：
    /// 彩虹+彩虹、彩虹+横竖特效、彩虹+炸弹、彩虹+普通、炸弹+炸弹、炸弹+横竖、横竖+横竖。触发了返回 true
    /// </summary>
    public bool SwapCombine()
    {
        Item other = swapItem;
        Board b = Board;
        // Nothing happens without a partner or board, or while either side is being destroyed.
        if (other == null || b == null || destroying || other.destroying)
        {
            return false;
        }
        if (IsCookieRainbow() && other.IsCookieRainbow())
        {
            b.TwoRainbowDestroy(this, other);
            return true;
        }
        // With one rainbow, the partner decides the combo in this order: line breaker, bomb, then
        // any matchable item or coconut. Any other partner, such as a stone, returns false.
        if (IsCookieRainbow() || other.IsCookieRainbow())
        {
            Item rainbow = IsCookieRainbow() ? this : other;
            Item partner = rainbow == this ? other : this;
            if (partner.IsColOrRowBreaker())
            {
                b.RainbowWithBreaker(rainbow, partner.type, partner.color, partner);
                return true;
            }
            if (partner.IsBombBreaker())
            {
                // 同色饼干都变成炸弹，再逐个引爆
                b.ChangeBoardCookiesType(partner.type, partner.color);
                rainbow.Destroy(true, true);
                partner.Destroy(false, true);
                b.DestroyChangeItemList();
                return true;
            }
            if (partner.Matchable() || partner.IsCoconut())
            {
                b.RainbowDestroy(rainbow, partner.color, partner);
                return true;
            }
            return false;
        }
        // Two bombs hand the whole board to DestroyAllItems, with this item as the source.
        if (IsBombBreaker() && other.IsBombBreaker())
        {
            b.DestroyAllItems(this);
            return true;
        }
        if ((IsBombBreaker() && other.IsColOrRowBreaker()) || (IsColOrRowBreaker() && other.IsBombBreaker()))
        {
            // inBigCross is set before BigCrossDestroy, which always receives the bomb side.
            b.inBigCross = true;
            b.BigCrossDestroy(IsBombBreaker() ? this : other);
            return true;
        }
        if (IsColOrRowBreaker() && other.IsColOrRowBreaker())
        {
            // 十字：一个横消，一个竖消
            ChangeType(GetRowBreaker(type));
            // Both become line breakers of their own colour before being destroyed, so Fire sweeps
            // this item's row and the other's column; FindMatches then runs.
            other.ChangeType(GetColumnBreaker(other.type));
            Destroy(false, true);
            other.Destroy(false, true);
            b.FindMatches();
            return true;
        }
        return false;
    }

    #endregion

    #region falling

    /// <summary>
    /// 往下面的空节点掉（竖直，穿过可穿越的格子和传送门；竖直没有来源的空格从斜上方补）
    /// </summary>
    public void FillDown()
    {
        // Items that are being destroyed or cannot move stay where they are.
        if (node == null || destroying || !Movable())
        {
            return;
        }
        List<Vector3> path = new List<Vector3>();
        List<bool> jumps = new List<bool>();
        // FallTarget fills path and jumps with the waypoints. No target, or the current node,
        // means nothing to do.
        Node target = node.FallTarget(path, jumps);
        if (target == null || target == node)
        {
            return;
        }

        // Node links move at once; only the visual position lags behind, through UpdateDrop.
        if (node.item == this)
        {
            node.item = null;
        }
        node = target;
        target.item = this;
        transform.SetParent(target.transform);

        // A new drop starts a fresh path. An item still dropping appends to its remaining path,
        // after padding dropJumps with false so both lists line up.
        if (dropPath == null || !dropping)
        {
            dropPath = new List<Vector3>();
            dropJumps.Clear();
        }
        if (dropJumps.Count != dropPath.Count)
        {
            dropJumps.Clear();
            for (int k = 0; k < dropPath.Count; k++)
            {
                dropJumps.Add(false);
            }
        }
        dropPath.AddRange(path);
        dropJumps.AddRange(jumps);
        Drop();
    }

    /// <summary>
    /// 沿 dropPath 开始掉落（终点是当前节点），计入 Board 的掉落计数
    /// </summary>
    public void Drop()
    {
        if (node == null)
        {
            return;
        }
        if (dropPath == null)
        {
            dropPath = new List<Vector3>();
        }
        Vector3 end = node.transform.position;
        // The current node's position is appended as the final waypoint unless it is already last,
        // with a false jump entry when the lists are aligned.
        if (dropPath.Count == 0 || dropPath[dropPath.Count - 1] != end)
        {
            if (dropJumps.Count == dropPath.Count)
            {
                dropJumps.Add(false);
            }
            dropPath.Add(end);
        }
        // Speed resets only when a drop starts, so extending a running drop keeps its speed.
        if (!dropping)
        {
            dropping = true;
            dropSpeed = DropStartSpeed;
        }
        CountDrop(true);
    }

    /// <summary>
    /// 每帧由 Board.UpdateItemsPosition 驱动
    /// </summary>
    public void UpdateDrop(float delta)
    {
        if (!dropping)
        {
            return;
        }
        if (dropPath == null || dropPath.Count == 0)
        {
            FinishDrop();
            return;
        }

        // At speed 4 and a delta of 0.1, speed becomes min(4 + 4, 16) = 8 and this frame's step is
        // 0.8 units.
        dropSpeed = Mathf.Min(dropSpeed + DropAcceleration * delta, DropMaxSpeed);
        float step = dropSpeed * delta;
        Vector3 pos = transform.position;
        // One step can pass several waypoints in a frame; the distance left over carries on toward
        // the next one.
        while (dropPath.Count > 0)
        {
            Vector3 target = dropPath[0];
            // z is kept so the item only moves in x and y.
            target.z = pos.z;
            bool jump = dropJumps.Count == dropPath.Count && dropJumps[0];
            float distance = Vector3.Distance(pos, target);
            // A jump waypoint is reached instantly and uses none of the step. The loop stops once
            // the step is used up, leaving the next waypoint for the following frame.
            if (jump || distance <= step)
            {
                if (!jump)
                {
                    step -= distance;
                }
                pos = target;
                dropPath.RemoveAt(0);
                if (dropJumps.Count > dropPath.Count)
                {
                    dropJumps.RemoveAt(0);
                }
                if (step <= 0f)
                {
                    break;
                }
            }
            else
            {
                pos = Vector3.MoveTowards(pos, target, step);
                break;
            }
        }
        transform.position = pos;

        // The item reappears once it is at or below the spawn height, with a 0.01 tolerance.
        if (hiddenUntilSpawnPoint && pos.y <= spawnPosition.y + 0.01f)
        {
            hiddenUntilSpawnPoint = false;
            SetVisible(true);
        }

        if (dropPath.Count == 0)
        {
            FinishDrop();
        }
    }

    private void FinishDrop()
    {
        dropping = false;
        dropSpeed = 0f;
        dropJumps.Clear();
        if (dropPath != null)
        {
            dropPath.Clear();
        }
        lastDropOverTime = Time.time;
        // The item snaps exactly onto its node only while still parented there, removing any float
        // drift from the path.
        if (node != null && transform.parent == node.transform)
        {
            transform.localPosition = Vector3.zero;
        }
        if (hiddenUntilSpawnPoint)
        {
            hiddenUntilSpawnPoint = false;
            SetVisible(true);
        }
        CountDrop(false);
    }

    private void CountDrop(bool on)
    {
        Board b = Board;
        // countedDrop makes this idempotent: repeated on or off calls change the board counters
        // only once.
        if (b == null || on == countedDrop)
        {
            return;
        }
        countedDrop = on;
        if (on)
        {
            b.droppingItem++;
            b.DroppingItemList.Add(this);
        }
        else
        {
            b.droppingItem--;
            b.DroppingItemList.Remove(this);
        }
    }

    #endregion

    #region hits and destruction

    /// <summary>
    /// 消除（或打掉一层）。forced：怪物、收集物、蛋糕块、彩虹自身等平时消不掉的也消；
    /// next 不为 None 时变成 next 而不是消失
    /// </summary>
    public void Destroy(bool forced = false, bool ignoreLastHit = false)
    {
        Board b = Board;
        if (destroying || b == null)
        {
            return;
        }
        // Unforced hits pass a chain of checks. Monsters and collectables ignore them, factories
        // and firefly boxes react through OnHit, and a rainbow with cookies still on the board
        // triggers RainbowWithNothing. A coat or a spare layer can also absorb the hit.
        if (!forced)
        {
            if (IsMonster() || IsCollectable())
            {
                return;
            }
            if (IsFactory() || IsFireflyBox())
            {
                OnHit();
                return;
            }
            if (IsCookieRainbow() && !dontDestroyNeighbor)
            {
                if (rainbowDestroying)
                {
                    return;
                }
                if (BoardHasCookie())
                {
                    b.RainbowWithNothing(this);
                    return;
                }
            }
            if (HitCoat() || LoseLayer())
            {
                return;
            }
        }

        // From here the item is committed: destroying makes re-entrant Destroy calls, made during
        // the neighbour and effect steps below, return at once.
        destroying = true;
        b.listDestroyingItem.Add(this);
        Node myNode = node;
        Vector3 position = transform.position;

        // Firefly boxes are collected once per layer in OnHit, not here.
        if (!IsFireflyBox())
        {
            b.CollectItem(this);
        }
        if (myNode != null && !IsCake())
        {
            myNode.JellyExplode();
        }
        // Only matchable items and rainbows damage neighbours, and not when hit by a line or bomb
        // effect or flagged dontDestroyNeighbor.
        if (myNode != null && !dontDestroyNeighbor && !hitByEffect && (Matchable() || IsCookieRainbow()))
        {
            b.DestoryNeighborItems(this);
            b.DestroyNeighborOilChocolate(this);
            b.HitNeighborItems(this);
        }
        if (myNode != null && myNode.oil != null)
        {
            // 油垢在物体下面：上面的物体消掉时少一层（在 DestroyOil 之后，油上的物体不再波及别的油）
            myNode.oil.Hit(myNode);
        }
        PlayDestroyEffect(position);
        Fire(myNode);
        if (IsChocolate() && myNode != null)
        {
            // 巧克力下面藏着的物体（关卡的隐藏层，或巧克力蔓延时盖住的物体）露出来
            ItemType hidden = TakeHiddenType(myNode);
            if (hidden != ItemType.None)
            {
                next = hidden;
            }
        }

        // With a next type the item stays on the board as that type instead of disappearing.
        if (next != ItemType.None)
        {
            BecomeNext();
            return;
        }
        StartCoroutine(RemoveCoroutine());
    }

    /// <summary>
    /// Destroy(item, true) 的写法：item 存在时等于 Destroy(true, ignoreLastHit)
    /// </summary>
    public void Destroy(Item item, bool ignoreLastHit)
    {
        Destroy(item != null, ignoreLastHit);
    }

    /// <summary>
    /// 组合消除：飞向 endPosition 消失；next 不为 None 的那个变成特效
    /// </summary>
    public void DestroyByCombine(Vector3 endPosition)
    {
        if (destroying)
        {
            return;
        }
        // Only an item that isn't turning into a special flies to endPosition; the flag is cleared
        // again if Destroy was absorbed.
        if (next == ItemType.None)
        {
            hasFlyTo = true;
            flyTo = endPosition;
        }
        Destroy(false, true);
        if (!destroying)
        {
            hasFlyTo = false;
        }
    }

    /// <summary>
    /// 同色道具：消掉所有同色的物体
    /// </summary>
    public void DestroyItemSameColor(int sameColor, Item source)
    {
        Board b = Board;
        // Gathers every matchable item of that colour that isn't already being destroyed. The
        // source is put first even if it doesn't match.
        b.sameColorList.Clear();
        foreach (Node n in b.nodes)
        {
            if (n == null || n.item == null)
            {
                continue;
            }
            Item it = n.item;
            if (!it.destroying && it.color == sameColor && it.Matchable())
            {
                b.sameColorList.Add(it);
            }
        }
        if (source != null && !b.sameColorList.Contains(source))
        {
            b.sameColorList.Insert(0, source);
        }
        // A footcloth under the source makes the same-colour clear spread it.
        bool footclothSpread = source != null && source.node != null && source.node.footcloth != null;
        b.DestroySameColorList(footclothSpread);
    }

    /// <summary>
    /// 炸弹道具：炸掉菱形范围（半径 2），然后找三连
    /// </summary>
    public void BombDestory()
    {
        Board b = Board;
        Node center = node;
        if (center != null)
        {
            foreach (Node n in b.GetDiamondNodes(center, 2))
            {
                if (n == null)
                {
                    continue;
                }
                // Empty cells in the diamond still get their jelly hit.
                if (n.item != null)
                {
                    n.item.Destroy(false, true);
                }
                else
                {
                    n.JellyExplode();
                }
            }
        }
        b.FindMatches();
    }

    /// <summary>
    /// 工厂被打：生产；萤火虫箱被打：放出一只萤火虫（少一层）
    /// </summary>
    public void OnHit()
    {
        Board b = Board;
        if (destroying || b == null)
        {
            return;
        }
        if (IsFactory())
        {
            if (inProducing)
            {
                return;
            }
            inProducing = true;
            // FactoryProduce is judged by the flying counter. If the counter isn't above its
            // earlier value when it returns, nothing was produced and the factory may produce on
            // the next hit.
            int flyingBefore = b.flyingItem;
            b.flyingItem++;
            b.FactoryProduce(this);
            if (b.flyingItem <= flyingBefore)
            {
                // 没有可生产的位置
                inProducing = false;
            }
        }
        else if (IsFireflyBox())
        {
            // Each hit costs one layer and is collected, so a 3-layer box releases three times;
            // the last layer forces the box's destruction.
            layer--;
            PlaySound(Configure.SoundItemFirefly);
            b.CollectItem(this);
            if (layer <= 0)
            {
                Destroy(true, true);
            }
        }
    }

    /// <summary>
    /// 定时炸弹到 0：爆炸并移走（买了步数后不再算超时）
    /// </summary>
    public void TimebombBomb()
    {
        SpawnEffect(Configure.effect_shijianboom, transform.position);
        PlaySound(Configure.SoundToolBomb);
        Board b = Board;
        // The effect and sound play before the guard. Removal skips Destroy's collecting,
        // neighbour and Fire steps.
        if (destroying || b == null)
        {
            return;
        }
        destroying = true;
        b.listDestroyingItem.Add(this);
        StartCoroutine(RemoveCoroutine());
    }

    // 锁、移动油垢先挡住一次攻击
    private bool HitCoat()
    {
        // A lock on the node takes priority over moving oil; only one coat is hit per call.
        if (node != null && node.lockScript != null)
        {
            node.lockScript.Hit(node);
        }
        else if (movableOil != null)
        {
            movableOil.Hit(this);
        }
        else
        {
            return false;
        }
        toBeCombine = false;
        toBeDestroy = false;
        hasFlyTo = false;
        // A pending special still appears even though the item survives the hit.
        if (next != ItemType.None)
        {
            ItemType n = next;
            next = ItemType.None;
            ChangeType(n);
        }
        return true;
    }

    // 多层的障碍少一层；最后一层返回 false（真正消掉）
    private bool LoseLayer()
    {
        // Stone3Layer becomes Stone2Layer; Stone1Layer falls through to real destruction.
        if (type >= ItemType.Stone2Layer && type <= ItemType.Stone5Layer)
        {
            ChangeType(type - 1);
            PlayDestroySound(Configure.SoundClearStone);
            SpawnEffect(Configure.FX_Explosion_StonePrefix, transform.position);
            return true;
        }
        // Hard stone and oil stone keep their type and only lose the layer count, until one layer
        // is left.
        if ((type == ItemType.HardStone || type == ItemType.StoneOil) && layer > 1)
        {
            layer--;
            PlayDestroySound(Configure.SoundClearStone);
            return true;
        }
        // Coconut3Layer becomes Coconut2Layer, then Coconut1Layer, which is really destroyed.
        if (type == ItemType.Coconut2Layer || type == ItemType.Coconut3Layer)
        {
            ChangeType(type - 1);
            PlayDestroySound(Configure.SoundClearCoconut);
            return true;
        }
        if (IsChocolate() && layer > 1)
        {
            layerNumber = layer - 1;
            PlayDestroySound(Configure.SoundClearChocolate2);
            return true;
        }
        if (IsCake())
        {
            // 蛋糕块只在四块都剩一层时一起爆炸（Board.DestroyCake 数四块 / CakeExplosion）
            if (layer > 1)
            {
                layerNumber = layer - 1;
                // DestroyCake is called when a part drops from 2 layers to 1; a part already at
                // one layer absorbs further unforced hits.
                if (layer == 1)
                {
                    Board.DestroyCake(this);
                }
            }
            return true;
        }
        return false;
    }

    private static ItemType TakeHiddenType(Node n)
    {
        var loader = LevelLoader.Instance;
        // Hidden data is indexed by the node's board order and consumed (set to None) on first
        // read. Hidden chocolate is discarded rather than revealed.
        int order = n.OrderOnBoard();
        if (loader == null || order < 0 || order >= loader.hideConfigItemLayerData.Count)
        {
            return ItemType.None;
        }
        ItemType hidden = loader.hideConfigItemLayerData[order];
        loader.hideConfigItemLayerData[order] = ItemType.None;
        if (hidden == ItemType.Chocolate || (hidden >= ItemType.Chocolate1Layer && hidden <= ItemType.Chocolate6Layer))
        {
            return ItemType.None;
        }
        return hidden;
    }

    private bool BoardHasCookie()
    {
        // Counts only plain cookies on cells that can hold items; breakers don't count.
        foreach (Node n in Board.nodes)
        {
            if (n != null && n.CanStoreItem() && n.item != null && n.item.IsCookie())
            {
                return true;
            }
        }
        return false;
    }

    // 特效物体被消掉时发动
    private void Fire(Node myNode)
    {
        Board b = Board;
        // A butterfly is handed to the board with flyingItem raised first; this happens even
        // without a node.
        if (IsButterfly())
        {
            b.flyingItem++;
            b.DestroyButterfly(this);
            return;
        }
        if (myNode == null)
        {
            return;
        }
        if (IsRomBreaker(type))
        {
            SpawnEffect(Configure.effect_hengxiao1, myNode.WorldPosition());
            PlaySound(Configure.SoundToolLine);
            FireNodes(myNode, b.GetRowNodes(myNode.i));
        }
        else if (IsColumnBreaker(type))
        {
            SpawnEffect(Configure.effect_shuxiao1, myNode.WorldPosition());
            PlaySound(Configure.SoundToolLine);
            FireNodes(myNode, b.GetColumnNodes(myNode.j));
        }
        else if (IsBombBreaker())
        {
            SpawnEffect(Configure.effect_bomb_explode9, myNode.WorldPosition());
            PlaySound(Configure.SoundToolBomb);
            FireNodes(myNode, b.GetAroundNodes(myNode));
        }
    }

    private void FireNodes(Node myNode, List<Node> targets)
    {
        // A footcloth under the source spreads to each target cell.
        bool footclothSpread = myNode.footcloth != null;
        foreach (Node n in targets)
        {
            if (n == null || n == myNode)
            {
                continue;
            }
            if (footclothSpread)
            {
                n.FootclothSpread();
            }
            Item it = n.item;
            if (it != null)
            {
                if (!it.destroying)
                {
                    // hitByEffect is set around the nested Destroy and cleared right after, so the
                    // flag lasts only for this one hit.
                    it.hitByEffect = true;
                    it.Destroy(false, true);
                    it.hitByEffect = false;
                }
            }
            else
            {
                n.JellyExplode();
            }
        }
    }

    private void BecomeNext()
    {
        // Undoes the committed state set in Destroy (flag, list entry, fly target, neighbour flag,
        // scale) and then changes type.
        ItemType n = next;
        next = ItemType.None;
        destroying = false;
        hasFlyTo = false;
        dontDestroyNeighbor = false;
        Board.listDestroyingItem.Remove(this);
        transform.localScale = Vector3.one;
        ChangeType(n);
        PlaySound(Configure.SoundCreate);
    }

    private IEnumerator RemoveCoroutine()
    {
        float t = 0f;
        Vector3 startScale = transform.localScale;
        Vector3 startPosition = transform.position;
        // Shrinks linearly to zero over 0.2 s, moving toward flyTo on the same z when a target is
        // set, then removes the object.
        while (t < DestroyTime)
        {
            t += Time.deltaTime;
            float k = Mathf.Min(1f, t / DestroyTime);
            transform.localScale = Vector3.Lerp(startScale, Vector3.zero, k);
            if (hasFlyTo)
            {
                Vector3 p = Vector3.Lerp(startPosition, flyTo, k);
                p.z = startPosition.z;
                transform.position = p;
            }
            yield return null;
        }
        Remove();
    }

    private void Remove()
    {
        Detach();
        Object.Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // Detach can run again here after Remove, without double counting: the node check, the
        // list removal and CountDrop each do nothing the second time.
        if (board != null)
        {
            Detach();
        }
    }

    // 从格子、Board 的消除列表和掉落计数里拿掉
    private void Detach()
    {
        if (node != null && node.item == this)
        {
            node.item = null;
        }
        Board b = Board;
        if (b != null)
        {
            b.listDestroyingItem.Remove(this);
        }
        CountDrop(false);
    }

    private void PlayDestroyEffect(Vector3 position)
    {
        if (IsCookie() || IsBreaker())
        {
            // The effect is picked by colour index: colour 2 uses suffix 1.
            SpawnEffect(Configure.effect_xiaochu_f + (color - 1), position);
        }
        else if (IsEgg())
        {
            SpawnEffect(Configure.effect_egg_f + (color - 1), position);
            PlayDestroySound(Configure.SoundClearEgg);
        }
        else if (IsStone())
        {
            SpawnEffect(type == ItemType.StoneOil ? Configure.FX_Explosion_StoneOil : Configure.FX_Explosion_Stone1, position);
            PlayDestroySound(Configure.SoundClearStone);
        }
        else if (IsChocolate())
        {
            SpawnEffect(Configure.FX_Explosion_ChocolatePrefix, position);
            PlayDestroySound(Configure.SoundClearChocolate);
        }
        else if (IsCoconut())
        {
            SpawnEffect(Configure.FX_Explosion_MoveStonePrefix, position);
            PlayDestroySound(Configure.SoundClearCoconut);
        }
    }

    internal static void SpawnEffect(string path, Vector3 position)
    {
        if (ParticleManager.Instance != null)
        {
            ParticleManager.Instance.SpawnParticle(path, position, null, -2f);
        }
    }

    private static void PlaySound(string path)
    {
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlaySound(path);
        }
    }

    private static void PlayDestroySound(string path)
    {
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayDestroy(path);
        }
    }

    #endregion
}
