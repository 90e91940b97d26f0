/*
 * Purchase panel for boosters. Show(BoosterType) slides Content from the StartPos marker to
 * EndPos, fades the backdrop in and shows the chosen booster's sprite and price. Buying spends
 * coins in GameDataManager, adds three boosters of the current type and reports the purchase to
 * AndroidSDKManager. It then plays the buy effect and refreshes both this panel's coin text and
 * the Booster UI. With too few coins the store opens instead. OnClose reverses the slide and fade,
 * then deactivates the panel and moves Content back to StartPos.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIBuyProps : MonoBehaviour
{
    public ParticleSystem fxBuy;
    public Booster boosterUI;
    public Sprite spriteSingleBooster;
    public Sprite spriteBombBooster;
    public Sprite spriteSameBooster;
    public Image imageBooster;
    public Text txtCoinCount;
    public Text textMagicPrice;
    public UIFailed failedUI;
    Button btnClose;
    Button btnQuit;
    Button btnReplay;
    Button btnBuy;
    Button btnFree;
    Button btnBuyCoin;
    GameObject contentGo;
    Transform startPosTrans;
    Transform endPosTrans;
    BoosterType currentBoosterType;
    int currentBoosterPrice;

    private void Awake()
    {
        contentGo = transform.Find("Content").gameObject;
        // Content needs a CanvasGroup because OnClose fades it out as a whole.
        if (contentGo.GetComponent<CanvasGroup>() == null)
        {
            contentGo.AddComponent<CanvasGroup>();
        }
        startPosTrans = transform.Find("StartPos").transform;
        endPosTrans = transform.Find("EndPos").transform;
        btnClose = transform.Find("Content/ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(OnClose);
        btnBuy = transform.Find("Content/ButtonBuy").GetComponent<Button>();
        btnBuy.onClick.AddListener(OnBuy);

        btnFree = transform.Find("Content/ButtonFree").GetComponent<Button>();
        btnFree.onClick.AddListener(OnFree);
        // Stays disabled until Show(BoosterType) finds a video available.
        btnFree.interactable = false;
        btnBuyCoin = transform.Find("Content/ButtonCoin/Button").GetComponent<Button>();
        btnBuyCoin.onClick.AddListener(delegate ()
        {
            UIManager.Instance.ShowPanel(UIType.Store);
        });
        fxBuy.gameObject.SetActive(false);
        RefreshView();
    }

    void OnFree()
    {
        // Does nothing when no video is available. Otherwise it refreshes both views and asks the
        // SDK to show the video, passing the free button.
        if(AndroidSDKManager.Instance.HasVideo())
        {
            boosterUI.RefreshView();
            RefreshView();
            AndroidSDKManager.Instance.Use("video_buy_prop");
            AndroidSDKManager.Instance.ShowVideo(true, btnFree);
        }
    }

    void OnBuy()
    {
        AudioManager.Instance.PlaySoundBuyMagic();
        // Example: with a price of 100 and 80 coins, the store opens and nothing is charged. With
        // 120 coins, 100 is spent and the matching booster count rises by 3.
        if (GameDataManager.Instance.CoinCount < currentBoosterPrice)
        {
            UIManager.Instance.ShowPanel(UIType.Store);
            return;
        }

        switch (currentBoosterType)
        {
            case BoosterType.None: break;
            case BoosterType.SingleDestroy:
                GameDataManager.Instance.CoinCount = GameDataManager.Instance.CoinCount - currentBoosterPrice;
                GameDataManager.Instance.SingleBoosterCount = GameDataManager.Instance.SingleBoosterCount + 3;
                AndroidSDKManager.Instance.BuyProp("prop_hammer");
                break;
            case BoosterType.BombDestroy:
                GameDataManager.Instance.CoinCount = GameDataManager.Instance.CoinCount - currentBoosterPrice;
                GameDataManager.Instance.BombBoosterCount = GameDataManager.Instance.BombBoosterCount + 3;
                AndroidSDKManager.Instance.BuyProp("prop_bomb");
                break;
            case BoosterType.SameDestroy:
                GameDataManager.Instance.CoinCount = GameDataManager.Instance.CoinCount - currentBoosterPrice;
                GameDataManager.Instance.SameBoosterCount = GameDataManager.Instance.SameBoosterCount + 3;
                AndroidSDKManager.Instance.BuyProp("prop_same");
                break;
            default: break;
        }
        fxBuy.gameObject.SetActive(true);
        // Stopping before Play restarts the particle effect from its beginning on repeated
        // purchases.
        fxBuy.Stop();
        fxBuy.Play();
        boosterUI.RefreshView();
        RefreshView();
    }

    public void RefreshView()
    {
        txtCoinCount.text = GameDataManager.Instance.CoinCount.ToString();
    }

    private void Start()
    {
    }

    void OnClose()
    {
        // The backdrop fade lasts 0.6s, the same as the slide, so its completion both hides the
        // panel and puts Content back at StartPos for the next opening.
        GetComponent<Image>().DOFade(0f, 0.6f).OnComplete(delegate ()
        {
            gameObject.SetActive(false);
            contentGo.transform.localPosition = startPosTrans.localPosition;
        });
        contentGo.GetComponent<CanvasGroup>().DOFade(0f, 0.50f);
        contentGo.transform.DOLocalMoveY(startPosTrans.localPosition.y, 0.6f).SetEase(Ease.OutQuint);

        AudioManager.Instance.PlaySoundButtonClick();
        fxBuy.gameObject.SetActive(false);
    }

    private void Update()
    {
    }

    public void Show()
    {
        AudioManager.Instance.PlaySoundDiaglogOut();
        gameObject.SetActive(true);
        contentGo.transform.localPosition = startPosTrans.localPosition;
        GetComponent<Image>().color = new Color(0, 0, 0, 0);
        GetComponent<Image>().DOFade(0.75f, 0.6f);
        contentGo.transform.DOLocalMoveY(endPosTrans.localPosition.y, 0.6f).SetEase(Ease.OutQuint);
    }

    public void Show(BoosterType boosterType)
    {
        gameObject.SetActive(true);

        // Checked on each opening, so the free button reflects video availability at that moment.
        btnFree.interactable = AndroidSDKManager.Instance.HasVideo() ? true : false;
        
        if (contentGo == null)
        {
            contentGo = transform.Find("Content").gameObject;
        }
        if (contentGo.GetComponent<CanvasGroup>() == null)
        {
            contentGo.AddComponent<CanvasGroup>();
        }
        // Set back to 1 because OnClose fades the CanvasGroup to 0 and never restores it.
        contentGo.GetComponent<CanvasGroup>().alpha = 1;


        GetComponent<Image>().color = new Color(0, 0, 0, 0);
        GetComponent<Image>().DOFade(0.75f, 0.6f);
        AudioManager.Instance.PlaySoundDiaglogOut();
        currentBoosterType = boosterType;
        contentGo.transform.localPosition = startPosTrans.localPosition;
        contentGo.transform.DOLocalMoveY(endPosTrans.localPosition.y, 0.6f).SetEase(Ease.OutQuint);

        // Any type other than SingleDestroy or BombDestroy, including None, shows the SameDestroy
        // sprite.
        imageBooster.sprite = boosterType == BoosterType.SingleDestroy ? spriteSingleBooster : boosterType == BoosterType.BombDestroy ? spriteBombBooster : spriteSameBooster;

        // OnBuy later charges this stored price for currentBoosterType. The parameterless Show
        // sets neither of them.
        currentBoosterPrice = Price.GetMagicPrice(boosterType);
        textMagicPrice.text = currentBoosterPrice.ToString();
    }
}
