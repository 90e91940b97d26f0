/*
 * Drives one booster slot in the in-game bar. It shows the count of its booster type from
 * GameDataManager and passes taps to the scene's Booster component. Outside the test screen each
 * type has an unlock level: SingleDestroy 7, BombDestroy 8, SameDestroy 16. Below that level Start
 * hides the item behind a lock, and OnBoost ignores taps. Select and Deselect toggle the highlight
 * effect, and the buy button, shown when the count is zero or less, opens the Booster's purchase
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBoosterItem : MonoBehaviour
{
    public BoosterType boosterType;
    public GameObject effect;
    Booster boosterScript;
    Button btnBoost;
    Button btnBuy;
    Button btn;
    Text textAmount;
    Image imageItem;
    Image imageLock;
    bool boosterOpened = false;
    [HideInInspector]
    public int amount;

    private void Awake()
    {
        // Cached Booster that receives OnBoosterClick with this item as its argument.
        boosterScript = FindObjectOfType<Booster>();
        effect.gameObject.SetActive(false);
        textAmount = transform.Find("Content/Button/Text").GetComponent<Text>();
        btnBoost = transform.Find("Content/ButtonBooster").GetComponent<Button>();
        btnBoost.onClick.AddListener(OnBoost);
        btnBuy = transform.Find("Content/ButtonBuy").GetComponent<Button>();
        btnBuy.onClick.AddListener(OnBuy);
        btnBuy.gameObject.SetActive(false);
        btn = transform.Find("Content/Button").GetComponent<Button>();
        imageItem = transform.Find("Content/Image").GetComponent<Image>();
        imageLock = transform.Find("Content/ImageLock").GetComponent<Image>();
    }
    void OnBuy()
    {
        Booster booster = FindObjectOfType<Booster>();
        // Opens the purchase panel preset for this slot's booster type.
        booster.buyPropsUI.Show(boosterType);
    }
    void OnBoost()
    {
        AudioManager.Instance.PlaySoundButtonClick();
        if (GameDataManager.Instance.useTestScreen)
        {
            boosterScript.OnBoosterClick(this);
        }
        else
        {
            // Types other than the three listed keep -1 and are never blocked. Example: a
            // BombDestroy tap at level 7 returns because 8 > 7, while at level 8 it goes through.
            int unLockLevel = -1;

            if (boosterType == BoosterType.SingleDestroy)
            {
                unLockLevel = 7;
            }
            else if (boosterType == BoosterType.BombDestroy)
            {
                unLockLevel = 8;
            }
            else if (boosterType == BoosterType.SameDestroy)
            {
                unLockLevel = 16;
            }

            if(unLockLevel > LevelLoader.Instance.level)
            {
                return;
            }

            boosterScript.OnBoosterClick(this);
        }
    }
    void Start()
    {
        if (GameDataManager.Instance.useTestScreen) { }
        else
        {
            // The default here is 1, so any other type locks only while the level is below 1.
            int unLockLevel = 1;
            if (boosterType == BoosterType.SingleDestroy)
            {
                unLockLevel = 7;
            }
            else if (boosterType == BoosterType.BombDestroy)
            {
                unLockLevel = 8;
            }
            else if (boosterType == BoosterType.SameDestroy)
            {
                unLockLevel = 16;
            }
            if (unLockLevel > LevelLoader.Instance.level)
            {
                imageItem.gameObject.SetActive(false);
                btn.gameObject.SetActive(false);
                btnBuy.gameObject.SetActive(false);
                imageLock.gameObject.SetActive(true);
            }
        }
    }
    void Update()
    {
    }
    public void Deselect()
    {
        boosterOpened = false;
        effect.gameObject.SetActive(false);
    }

    public void Select()
    {
        boosterOpened = true;
        effect.gameObject.SetActive(true);
    }

    public void RefreshView()
    {
        if(boosterType == BoosterType.SingleDestroy)
        {
            // A type outside these three leaves amount at its previous value.
            amount = GameDataManager.Instance.SingleBoosterCount;
        }
        else if(boosterType == BoosterType.BombDestroy)
        {
            amount = GameDataManager.Instance.BombBoosterCount;
        }
        else if(boosterType == BoosterType.SameDestroy)
        {
            amount = GameDataManager.Instance.SameBoosterCount;
        }
        textAmount.text = amount.ToString();
        // The count text updates even on a locked slot, but the buy button stays hidden there. On
        // an unlocked slot it appears only when no boosters remain.
        if (imageLock.IsActive())
        {
            return;
        }
        if (amount <= 0)
        {
            btnBuy.gameObject.SetActive(true);
        }
        else
        {
            btnBuy.gameObject.SetActive(false);
        }
    }
}
