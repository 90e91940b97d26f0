/*
 * Keeps the top bar in sync. Awake finds its texts and hides the coin group, and Start shows the
 * level number plus either the moves or the time group, chosen by LevelLoader's time mode. The
 * Board calls the update methods as values change. ShowCoin reveals the coin count, and
 * CollectCoin adds one coin to GameDataManager and punches the icon.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// The top panel: the level, the moves or the time left, and (from the bonus time on) the coins.
public class UITop : MonoBehaviour
{
    private GameObject movesGo;
    private GameObject timeGo;
    private GameObject coinGo;
    private Text textLevel;
    private Text textMoves;
    private Text textTime;
    private Text textCoin;

    void Awake()
    {
        textLevel = transform.Find("Content/Level/Text").GetComponent<Text>();
        movesGo = transform.Find("Content/Moves").gameObject;
        textMoves = transform.Find("Content/Moves/Text").GetComponent<Text>();
        timeGo = transform.Find("Content/Time").gameObject;
        textTime = transform.Find("Content/Time/Text").GetComponent<Text>();
        coinGo = transform.Find("Content/Coin").gameObject;
        textCoin = transform.Find("Content/Coin/Text").GetComponent<Text>();
        coinGo.SetActive(false);
    }

    void Start()
    {
        textLevel.text = "Level " + LevelLoader.Instance.level;
        // Exactly one of the moves and time groups is visible.
        movesGo.SetActive(!LevelLoader.Instance.timeMode);
        timeGo.SetActive(LevelLoader.Instance.timeMode);
    }

    public void UpdateMove(int moveLeft)
    {
        textMoves.text = Mathf.Max(0, moveLeft).ToString();
    }

    // seconds left, shown as m:ss
    public void UpdateTime(int timeLeft)
    {
        timeLeft = Mathf.Max(0, timeLeft);
        // Example: 125 seconds shows "2:05", and a negative value shows "0:00".
        textTime.text = (timeLeft / 60) + ":" + (timeLeft % 60).ToString("00");
    }

    public void ShowCoin()
    {
        coinGo.SetActive(true);
        textCoin.text = GameDataManager.Instance.CoinCount.ToString();
    }

    public Vector3 GetCoinUIPosition()
    {
        return coinGo.transform.position;
    }

    // a bonus coin has landed
    public void CollectCoin()
    {
        GameDataManager.Instance.CoinCount++;
        textCoin.text = GameDataManager.Instance.CoinCount.ToString();
        // The running punch is killed and the scale reset, so rapid coins don't stack the effect.
        DOTween.Kill(coinGo.transform, false);
        coinGo.transform.localScale = Vector3.one;
        coinGo.transform.DOPunchScale(0.2f * Vector3.one, 0.25f, 6);
    }
}
