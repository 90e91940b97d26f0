/*
 * Purchase dialog for three pre-game boosters, chosen by index. Show activates the matching child
 * and price. OnBuy spends coins, adds one booster to the stored count, reports the purchase and
 * closes the panel. Index 0 is row/column and 1 is bomb; any other value falls to the same-colour
 * booster for both price and reward.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 购买开局道具：0 行列消，1 爆炸消，2 同类消
/// </summary>
public class UIBuyGameBeforeItem : MonoBehaviour
{
    private static readonly string[] itemNames = { "ItemColRow", "ItemBomb", "ItemSame" };

    private Transform content;
    private Text textPrice;
    private Button btnBuy;
    private Button btnClose;

    private int itemIndex;

    private void Awake()
    {
        // Awake requires children named Content, Price/Text, ButtonBuy and ButtonClose under this
        // panel.
        content = transform.Find("Content");
        textPrice = content.Find("Price/Text").GetComponent<Text>();

        btnBuy = content.Find("ButtonBuy").GetComponent<Button>();
        btnBuy.onClick.AddListener(OnBuy);

        btnClose = content.Find("ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(OnClose);
    }

    /// <summary>
    /// 显示购买界面
    /// </summary>
    public void Show(int index)
    {
        itemIndex = index;
        gameObject.SetActive(true);

        for (int i = 0; i < itemNames.Length; i++)
        {
            // Only the chosen booster's child stays active. An index outside 0–2 hides all three
            // while still showing the rainbow price.
            content.Find(itemNames[i]).gameObject.SetActive(i == index);
        }
        textPrice.text = GetPrice(index).ToString();
    }

    private int GetPrice(int index)
    {
        switch (index)
        {
            case 0:
                return Price.GameBeforeItemColRow;
            case 1:
                return Price.GameBeforeItemBomb;
            default:
                return Price.GameBeforeItemRainbow;
        }
    }

    private void OnBuy()
    {
        // The sound plays even when there are too few coins.
        AudioManager.Instance.PlaySoundBuyMagic();

        int price = GetPrice(itemIndex);
        // With too few coins the store opens, nothing is spent, and this panel stays open.
        if (GameDataManager.Instance.CoinCount < price)
        {
            UIManager.Instance.ShowPanel(UIType.Store);
            return;
        }

        GameDataManager.Instance.CoinCount = GameDataManager.Instance.CoinCount - price;
        switch (itemIndex)
        {
            case 0:
                GameDataManager.Instance.GameBeforeItemColRowBreaker = GameDataManager.Instance.GameBeforeItemColRowBreaker + 1;
                AndroidSDKManager.Instance.BuyProp(Configure.PROP_PRE_COLROW);
                break;
            case 1:
                GameDataManager.Instance.GameBeforeItemBombBreaker = GameDataManager.Instance.GameBeforeItemBombBreaker + 1;
                AndroidSDKManager.Instance.BuyProp(Configure.PROP_PRE_BOMB);
                break;
            default:
                GameDataManager.Instance.GameBeforeItemRainbow = GameDataManager.Instance.GameBeforeItemRainbow + 1;
                AndroidSDKManager.Instance.BuyProp(Configure.PROP_PRE_SAME);
                break;
        }

        OnClose();
    }

    private void OnClose()
    {
        gameObject.SetActive(false);
    }
}
