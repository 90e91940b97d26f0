/*
 * Runs the offer shown when the player runs out of moves or time. Show or ShowNoMoreTime first
 * flashes a word tip, then Show2 slides the panel in 2.5 s later and raises the price on later
 * showings. The buy button spends coins, adds time or moves, puts the board back into its
 * waiting-for-swap state and closes after 0.1 s. OnClose slides the panel out and then either
 * opens the failure panel or lets the board continue matching.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIOutOfMove : MonoBehaviour
{
    //////////////////////
    /////// MEMBER ///////
    //////////////////////
    public UIFailed failedUI;

    private Button btnClose;
    private Button btnQuit;
    private Button btnReplay;
    private Button btnBuy;
    private Button btnWatchVideo;

    private GameObject contentGo;

    private Transform startPosTrans;
    private Transform endPosTrans;

    private Image imageOutOfTime;
    private Image imageOutOfMove;
    private Image imageContentOutOfTime;
    private Image imageContentOutOfMove;

    private GameObject panelRaycastMask;

    private Text textCoinCount;
    private Text textPirce;

    private Board board;
    /// <summary>
    /// Number of times Show2 has run. It sets the price: 900 the first time, 1200 the second and
    /// 1500 from the third on.
    /// </summary>
    private int outOfMoveTime;
    /////////////////////
    //////  METHOD  /////
    /////////////////////
    void Awake()
    {
        board = FindObjectOfType<Board>();
        panelRaycastMask = transform.Find("PanelRaycastMask").gameObject;
        // Shown from a purchase until the close callback finishes.
        panelRaycastMask.gameObject.SetActive(false);
        contentGo = transform.Find("Content").gameObject;
        startPosTrans = transform.Find("StartPos").transform;
        endPosTrans = transform.Find("EndPos").transform;

        btnClose = transform.Find("Content/ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(OnClose);

        imageOutOfMove = transform.Find("Content/ImageTitleOutOfMove").GetComponent<Image>();
        imageOutOfTime = transform.Find("Content/ImageTitleOutOfTime").GetComponent<Image>();

        imageContentOutOfMove = transform.Find("Content/ImageContentOutOfMove").GetComponent<Image>();
        imageContentOutOfTime = transform.Find("Content/ImageContentOutOfTime").GetComponent<Image>();
        imageContentOutOfMove.gameObject.SetActive(false);


        textCoinCount = transform.Find("Content/ButtonCoin/Text").GetComponent<Text>();
        textPirce = transform.Find("Content/Price/Text").GetComponent<Text>();
        // The price text is the only record of the price, and the buy handler parses it back from
        // here.
        textPirce.text = 900.ToString();
        btnBuy = transform.Find("Content/ButtonBuy").GetComponent<Button>();
        btnBuy.onClick.AddListener(() =>
        {
            // Without enough coins the store opens and nothing else changes.
            if (GameDataManager.Instance.CoinCount < int.Parse(textPirce.text))
            {
                UIManager.Instance.ShowPanel(UIType.Store);
                return;
            }
            GameDataManager.Instance.CoinCount -= int.Parse(textPirce.text);
            var board = FindObjectOfType<Board>();
            // Each branch returns the board to WaitUserSwap with the swap lock off. Time mode
            // gains 20 s. An expired time bomb is cleared, and 5 moves are added only if none are
            // left. Otherwise 5 moves are added.
            if (board.timeMode)
            {
                board.TimeLeft += 20;
                board.state = GameState.WaitUserSwap;
                board.swapLock = false;
                board.findMatchesCauseBySwap = false;
            }
            else if (board.TimeBombTimeOver && board.MoveLeft > 0)
            {
                board.TimeBombTimeOver = false;
                board.state = GameState.WaitUserSwap;
                board.swapLock = false;
                board.findMatchesCauseBySwap = false;
            }
            else if (board.TimeBombTimeOver && board.MoveLeft <= 0)
            {
                board.TimeBombTimeOver = false;
                board.MoveLeft += 5;
                board.state = GameState.WaitUserSwap;
                board.swapLock = false;
                board.findMatchesCauseBySwap = false;
            }
            else
            {
                board.MoveLeft += 5;
                board.state = GameState.WaitUserSwap;
                board.swapLock = false;
                board.findMatchesCauseBySwap = false;
            }
            // The same purchase id is reported whichever branch ran.
            AndroidSDKManager.Instance.BuyProp("prop_five_move");
            panelRaycastMask.gameObject.SetActive(true);
            // OnClose is invoked by name, so renaming it breaks this delayed call.
            Invoke("OnClose", .1f);
        });

        btnWatchVideo = transform.Find("Content/ButtonWatchVideo").GetComponent<Button>();
        // Availability is checked once here, and again when the button is clicked.
        btnWatchVideo.interactable = false;
        if (AndroidSDKManager.Instance.HasVideo())
        {
            btnWatchVideo.interactable = true;
        }
        btnWatchVideo.onClick.AddListener(() =>
        {
            if (AndroidSDKManager.Instance.HasVideo())
            {
                AndroidSDKManager.Instance.Use("video_outmove");
                AndroidSDKManager.Instance.ShowVideo(true, btnWatchVideo);
            }
        });
    }

    // Use this for initialization
    void Start()
    {
        // Picks the title and body images for time mode or move mode. Only the move body image is
        // hidden in Awake.
        if (LevelLoader.Instance.timeMode) {
            imageOutOfTime.gameObject.SetActive(true);
            imageContentOutOfTime.gameObject.SetActive(true);
        } else {
            imageOutOfMove.gameObject.SetActive(true);
            imageContentOutOfMove.gameObject.SetActive(true);
        }
        textCoinCount.text = GameDataManager.Instance.CoinCount.ToString();
        // Matched by RemoveListener in OnDestroy.
        Messenger.AddListener("UI_Refresh",RefreshView);
    }

    void RefreshView()
    {
        textCoinCount.text = GameDataManager.Instance.CoinCount.ToString();
    }

    void OnClose()
    {
        GetComponent<ExPanel>().Hide(startPosTrans.localPosition, () =>
        {
            gameObject.SetActive(false);
            contentGo.transform.localPosition = startPosTrans.localPosition;
            // The level fails if no moves are left, a time bomb has expired, or time mode has run
            // out of time. Otherwise the board continues with FindMatches.
            if (board.moveLeft <= 0 || board.TimeBombTimeOver || (board.timeMode && board.TimeLeft <= 0))
            {
                failedUI.Show();
            }
            else
            {
                board.FindMatches();
            }
            if (board.timeMode)
            {
                // In time mode the timer restarts whichever way the panel closed.
                board.stopTimer = false;
            }
            panelRaycastMask.gameObject.SetActive(false);
        });
    }

    // Update is called once per frame
    void Update()
    {
    }


    public void Show()
    {
        var ui = FindObjectOfType<UITipWord>();
        ui.Show("Textures/word/word_no_more_move", 0f);
        Invoke("Show2", 2.5f);
    }

    public void ShowNoMoreTime()
    {
        var ui = FindObjectOfType<UITipWord>();
        ui.Show("Textures/word/word_no_more_time", 0f);
        Invoke("Show2", 2.5f);
    }

    public void Show2()
    {
        gameObject.SetActive(true);
         // For example, the third call sets the counter to 3 and the price to 1500.
         outOfMoveTime++;
        if (outOfMoveTime == 2)
        {
            textPirce.text = 1200.ToString();
        }
        else if (outOfMoveTime == 3)
        {
            textPirce.text = 1500.ToString();
        }
        else if (outOfMoveTime > 3)
        {
            textPirce.text = 1500.ToString();
        }
        // Content resets to the start point, then slides to the end height over 0.6 s while the
        // backdrop fades to 0.75.
        contentGo.transform.localPosition = startPosTrans.localPosition;
        GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        GetComponent<Image>().DOFade(0.75f, 0.6f);
        contentGo.transform.DOLocalMoveY(endPosTrans.localPosition.y, 0.6f).SetEase(Ease.OutQuint);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("UI_Refresh",RefreshView);
    }
}
