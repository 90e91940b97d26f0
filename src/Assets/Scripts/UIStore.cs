/*
 * Store panel that shows the player's coin count, offers a rewarded video button, and passes
 * purchase requests by item name to AndroidSDKManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStore : BaseUIPanel
{
    private Button btnFreeCoin;
    private Text textCoinCount;

    public UIStore()
    {
    }

    public override UIType GetUIType()
    {
        return UIType.Store;
    }

    private void OnFreeCoin()
    {
        if (AndroidSDKManager.Instance.HasVideo())
        {
            AndroidSDKManager.Instance.Use("video_store");
            AndroidSDKManager.Instance.ShowVideo(true, btnFreeCoin);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        btnFreeCoin = transform.Find("Content/NoAds/Button").GetComponent<Button>();
        btnFreeCoin.onClick.AddListener(OnFreeCoin);
        // Video availability is checked once here to disable the button, and checked again on each
        // click in OnFreeCoin.
        if (!AndroidSDKManager.Instance.HasVideo())
        {
            btnFreeCoin.interactable = false;
        }
        textCoinCount = transform.Find("Content/GameObject/Text").GetComponent<Text>();
    }

    protected override void Start()
    {
        base.Start();
        this.RefreshView();
    }

    protected override void RefreshView()
    {
        base.RefreshView();
        // The coin text is reread from GameDataManager on every refresh.
        textCoinCount.text = GameDataManager.Instance.CoinCount.ToString();
    }

    private void Update()
    {
    }

    /// <summary>
    /// Called by UIStoreItem buttons with their item name.
    /// </summary>
    public void BuyItem(string itemName)
    {
        Debug.Log("Buy Item: " + itemName);
        AndroidSDKManager.Instance.Buy(itemName);
    }
}
