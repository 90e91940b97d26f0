/*
 * Runs the panel shown before a level starts. Awake caches child widgets by path, wires the play
 * button and fills in the three item counts. Show writes the level number, clones one target entry
 * per goal of the loaded level and unlocks item slots. OnItemClick toggles item indices 0, 1 and 2
 * in the shared tempData.magicSelectList, or opens the buy panel when a count is zero or less.
 * Closing hides the panel through ExPanel, and 0.5 s later DeactiveSelf resets the slots, clears
 * the selection and destroys the panel. The play button parses the level number that Show wrote.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System;

public class UILevelInfo : BaseUIPanel
{
    /// <summary>
    /// 目标预制件
    /// </summary>
    public GameObject targetItemTemplate;

    /// <summary>
    /// 左侧目标容器
    /// </summary>
    private Transform targetItemContainer;

    /// <summary>
    /// 右侧道具容器
    /// </summary>
    private Transform magicSelectContainer;

    /// <summary>
    /// 内容显示
    /// </summary>
    private RectTransform content;

    /// <summary>
    /// 游戏开始按钮
    /// </summary>
    private Button btnPlay;

    /// <summary>
    /// 等级
    /// </summary>
    private Text textLevelNum;
    /// <summary>
    /// 道具1（行列消）的个数显示
    /// </summary>
    private Text textColRowBreakerCount;

    /// <summary>
    /// 道具2（爆炸消）的个数显示
    /// </summary>
    private Text textBombBreakerCount;

    /// <summary>
    /// 道具3（同类消）的个数显示
    /// </summary>
    private Text textRainbowCount;

    /// <summary>
    /// Plus icons, one per item. RefreshView shows each one only while that item's count is zero or
    /// less.
    /// </summary>
    private Image imagePlusColRow;
    private Image imagePlusBomb;
    private Image imagePlusRainbow;
    public UIBuyGameBeforeItem uIBuyGameBeforeItem;

    /// <summary>
    /// 道具列表游戏物体
    /// </summary>
    private List<GameObject> targetItemGOList = new List<GameObject>();
    protected override void Awake()
    {
        base.Awake();
        content = transform.Find("Content").GetComponent<RectTransform>();

        // 初始化等级编号
        textLevelNum = content.transform.Find("Text").GetComponent<Text>();

        // 左侧的目标容器
        targetItemContainer = content.Find("TargetContainer");
        
        // 右侧的道具
        magicSelectContainer = content.Find("SpecialItemContainer");

        // 开始按钮
        btnPlay = content.transform.Find("ButtonPlay").GetComponent<Button>();
        // The button is disabled at once, so further taps while the scene loads don't send
        // analytics or load the scene again. The level number is parsed back from the text written
        // in Show, so Show must run before Play is pressed.
        btnPlay.onClick.AddListener(() =>
        {
            btnPlay.interactable = false;
            AndroidSDKManager.Instance.AnalyticsLevelStart(Int32.Parse(textLevelNum.text));
            SpineManager.Instance.RecircleAllUsingSpineObject();
            SceneManager.LoadScene("Play");
            // The handler is added right after the load is requested and removes itself on the
            // next scene load, so it runs once per click.
            SceneManager.sceneLoaded += OnSceneLoaded;
        });

        textColRowBreakerCount = content.transform.Find("SpecialItemContainer/ItemColRow/ImageNumber/Text").GetComponent<Text>();
        textColRowBreakerCount.text = GameDataManager.Instance.GameBeforeItemColRowBreaker.ToString();

        textBombBreakerCount = content.transform.Find("SpecialItemContainer/ItemBomb/ImageNumber/Text").GetComponent<Text>();
        textBombBreakerCount.text = GameDataManager.Instance.GameBeforeItemBombBreaker.ToString();

        textRainbowCount = content.transform.Find("SpecialItemContainer/ItemSame/ImageNumber/Text").GetComponent<Text>();
        textRainbowCount.text = GameDataManager.Instance.GameBeforeItemRainbow.ToString();


        imagePlusColRow = content.transform.Find("SpecialItemContainer/ItemColRow/ImageNumber/Image_Plus").GetComponent<Image>();
        imagePlusBomb = content.transform.Find("SpecialItemContainer/ItemBomb/ImageNumber/Image_Plus").GetComponent<Image>();
        imagePlusRainbow = content.transform.Find("SpecialItemContainer/ItemSame/ImageNumber/Image_Plus").GetComponent<Image>();
        // RefreshView writes the same three counts again and also sets the plus icons.
        RefreshView();
    }

    private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    protected override void Start()
    {
        base.Start();
        // The buy panel is taken from UIManager here, replacing any inspector value; OnItemClick
        // calls Show on it when a count runs out.
        uIBuyGameBeforeItem = UIManager.Instance.buyGameBeforeItemUI;
        // Clears any selection left in the shared temp data, so a new panel starts with nothing
        // picked.
        GameDataManager.Instance.tempData.magicSelectList.Clear();

        // 最开始隐藏
        content.localScale = Vector3.zero;
    }

    /// <summary>
    /// Re-reads the three counts from GameDataManager. For example, a bomb count of 0 shows the
    /// bomb plus icon, and a count of 3 hides it.
    /// </summary>
    protected override void RefreshView()
    {
        base.RefreshView();

        int colRow = GameDataManager.Instance.GameBeforeItemColRowBreaker;
        textColRowBreakerCount.text = GameDataManager.Instance.GameBeforeItemColRowBreaker.ToString();
        imagePlusColRow.gameObject.SetActive(colRow <= 0 ? true : false);

        int bomb = GameDataManager.Instance.GameBeforeItemBombBreaker;
        textBombBreakerCount.text = GameDataManager.Instance.GameBeforeItemBombBreaker.ToString();
        imagePlusBomb.gameObject.SetActive(bomb <= 0 ? true : false);

        int rainbow = GameDataManager.Instance.GameBeforeItemRainbow;
        textRainbowCount.text = GameDataManager.Instance.GameBeforeItemRainbow.ToString();
        imagePlusRainbow.gameObject.SetActive(rainbow <= 0 ? true : false);
    }

    private void Update()
    {

    }

    /// <summary>
    /// 显示关卡信息
    /// 描述：完成本关需要满足的消除项
    /// </summary>
    public override void Show()
    {
        // Fills the panel for LevelLoader's current level, then lets ExPanel show it.
        gameObject.SetActive(true);
        LevelLoader loader = LevelLoader.Instance;
        textLevelNum.text = loader.level.ToString();
        
        // The template is switched on only while cloning so that every clone starts active, and it
        // is hidden again after the loop.
        targetItemTemplate.gameObject.SetActive(true);
        if (loader.gameTargetData != null && loader.gameTargetData.Count > 0)
        {
            int length = loader.gameTargetData.Count;
            for (int i = 0; i < length; i++)
            {
                GameTarget targetData = loader.gameTargetData[i];  // 目标数据：目标类型，目标个数

                GameObject item = Instantiate(targetItemTemplate, targetItemContainer);
                // The target icon comes from the SpriteRenderer on a prefab loaded from Resources
                // by spritePath.
                GameObject spriteGameObject = Resources.Load(targetData.spritePath) as GameObject;
                // Bear targets get a fixed 45×72 image size; every other type keeps the template's
                // size.
                if (targetData.type == TargetType.Bear)
                {
                    item.transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(45, 72);
                }
                item.transform.Find("Image").GetComponent<Image>().sprite = spriteGameObject.GetComponent<SpriteRenderer>().sprite;
                item.transform.Find("Text").GetComponent<Text>().text = targetData.amount.ToString();
                targetItemGOList.Add(item);
            }
        }
        targetItemTemplate.gameObject.SetActive(false);

        // Below level 35, only the slots listed in loader.magicSelectList are unlocked, and each
        // entry is used as a child index of the container. For example, [0, 2] unlocks the first
        // and third slots. From level 35 on, every slot is unlocked.
        if (loader.level < 35)
        {
            if (loader.magicSelectList.Count > 0)
            {
                for (int i = 0; i < loader.magicSelectList.Count; i++)
                {
                    int index = loader.magicSelectList[i];
                    // Each index must be less than the container's child count, or GetChild
                    // throws.
                    magicSelectContainer.GetChild(index).Find("ImageItem").gameObject.SetActive(true);
                    magicSelectContainer.GetChild(index).Find("ImageLock").gameObject.SetActive(false);
                    magicSelectContainer.GetChild(index).Find("ImageNumber").gameObject.SetActive(true);
                }
            }
        }
        else
        {
            for (int i = 0; i < magicSelectContainer.transform.childCount; i++)
            {
                magicSelectContainer.GetChild(i).Find("ImageLock").gameObject.SetActive(false);
                magicSelectContainer.GetChild(i).Find("ImageItem").gameObject.SetActive(true);
                magicSelectContainer.GetChild(i).Find("ImageNumber").gameObject.SetActive(true);
            }
        }
        
        GetComponent<ExPanel>().Show();
    }
    /// <summary>
    /// Public entry for closing, which runs the same path as OnClose.
    /// </summary>
    public void ClosePanel()
    {
        OnClose();

    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    protected override void OnClose()
    {
        // The panel is hidden in UIManager first; the object itself stays active until
        // DeactiveSelf.
        UIManager.Instance.HidePanel(UIType.LevelInfo, false);

        // Invoke looks the method up by name. DeactiveSelf runs 0.5 s after the ExPanel hide
        // starts, so the object stays active for that interval.
        Invoke("DeactiveSelf", 0.5f);
        GetComponent<ExPanel>().Hide();
    }

    /// <summary>
    /// Undoes what Show and OnItemClick changed, then destroys the whole panel object.
    /// </summary>
    private void DeactiveSelf()
    {
        gameObject.SetActive(false);
        foreach (var item in targetItemGOList)
        {
            Destroy(item);
        }

        //将道具的选择默认状态重置为未开启状态
        for (int i = 0; i < magicSelectContainer.transform.childCount; i++)
        {
            // Puts every slot back to locked, with the count text showing and the check image
            // hidden, matching the state before Show.
            magicSelectContainer.GetChild(i).Find("ImageLock").gameObject.SetActive(true);
            magicSelectContainer.GetChild(i).Find("ImageItem").gameObject.SetActive(false);
            magicSelectContainer.GetChild(i).Find("ImageNumber").gameObject.SetActive(false);
            magicSelectContainer.GetChild(i).Find("ImageNumber/Text").gameObject.SetActive(true);
            magicSelectContainer.GetChild(i).Find("ImageNumber/ImageGou").gameObject.SetActive(false);
        }
        // The shared selection is cleared so nothing picked here carries over after the panel is
        // gone.
        GameDataManager.Instance.tempData.magicSelectList.Clear();
        targetItemGOList.Clear();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// The clicked object's name picks the item: ItemColRow is 0, ItemBomb is 1 and ItemSame is 2.
    /// When that item's count is zero or less, the buy panel opens for that index and the selection
    /// stays as it was. Otherwise the index is toggled in magicSelectList, and while selected the
    /// check image replaces the count text. Null objects and other names do nothing.
    /// </summary>
    public void OnItemClick(GameObject go)
    {
        if (go != null)
        {
            if (go.name == "ItemColRow")
            {
                if (GameDataManager.Instance.GameBeforeItemColRowBreaker <= 0)
                {
                    //显示购买页面
                    uIBuyGameBeforeItem.Show(0);
                    return;
                }
                // The Contains check keeps each index in the list at most once, so repeated taps
                // switch between selected and unselected.
                if (GameDataManager.Instance.tempData.magicSelectList.Contains(0))
                {
                    GameDataManager.Instance.tempData.magicSelectList.Remove(0);
                    go.transform.Find("ImageNumber/Text").gameObject.SetActive(true);
                    go.transform.Find("ImageNumber/ImageGou").gameObject.SetActive(false);

                }
                else
                {
                    GameDataManager.Instance.tempData.magicSelectList.Add(0);
                    go.transform.Find("ImageNumber/Text").gameObject.SetActive(false);
                    go.transform.Find("ImageNumber/ImageGou").gameObject.SetActive(true);
                }
            }
            else if (go.name == "ItemBomb")
            {
                if (GameDataManager.Instance.GameBeforeItemBombBreaker <= 0)
                {
                    //显示购买页面
                    uIBuyGameBeforeItem.Show(1);
                    return;
                }
                if (GameDataManager.Instance.tempData.magicSelectList.Contains(1))
                {
                    GameDataManager.Instance.tempData.magicSelectList.Remove(1);
                    go.transform.Find("ImageNumber/Text").gameObject.SetActive(true);
                    go.transform.Find("ImageNumber/ImageGou").gameObject.SetActive(false);
                }
                else
                {
                    GameDataManager.Instance.tempData.magicSelectList.Add(1);
                    go.transform.Find("ImageNumber/Text").gameObject.SetActive(false);
                    go.transform.Find("ImageNumber/ImageGou").gameObject.SetActive(true);
                }
            }
            else if (go.name == "ItemSame")
            {
                if (GameDataManager.Instance.GameBeforeItemRainbow <= 0)
                {
                    //显示购买页面
                    uIBuyGameBeforeItem.Show(2);
                    return;
                }
                if (GameDataManager.Instance.tempData.magicSelectList.Contains(2))
                {
                    GameDataManager.Instance.tempData.magicSelectList.Remove(2);
                    go.transform.Find("ImageNumber/Text").gameObject.SetActive(true);
                    go.transform.Find("ImageNumber/ImageGou").gameObject.SetActive(false);
                }
                else
                {
                    GameDataManager.Instance.tempData.magicSelectList.Add(2);
                    go.transform.Find("ImageNumber/Text").gameObject.SetActive(false);
                    go.transform.Find("ImageNumber/ImageGou").gameObject.SetActive(true);
                }
            }
        }
    }

    public override UIType GetUIType()
    {
        return UIType.LevelInfo;
    }
}
