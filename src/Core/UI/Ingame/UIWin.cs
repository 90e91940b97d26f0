/*
 * Shows the win panel once. Show raises the saved level progress, adds the level-finish coins,
 * plays the success music and animates the backdrop and content in; the Next button loads the
 * LevelSelect scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// The win panel: opens the next level, pays the level's coins and leads back to the level map.
public class UIWin : MonoBehaviour
{
    private GameObject contentGo;
    private Text textLevel;
    private Text textCoin;
    private Button btnNext;
    private bool shown;

    void Awake()
    {
        contentGo = transform.Find("Content").gameObject;
        textLevel = transform.Find("Content/TextLevel").GetComponent<Text>();
        textCoin = transform.Find("Content/Coin/Text").GetComponent<Text>();
        btnNext = transform.Find("Content/ButtonNext").GetComponent<Button>();
        btnNext.onClick.AddListener(OnNext);
    }

    public void Show()
    {
        // Later calls do nothing, so coins and progress are given only once.
        if (shown)
        {
            return;
        }
        shown = true;

        int level = LevelLoader.Instance.level;
        // Progress only moves forward: finishing level 3 with progress 10 leaves it at 10, and
        // with progress 3 sets it to 4.
        if (GameDataManager.Instance.LevelProgress <= level)
        {
            GameDataManager.Instance.LevelProgress = level + 1;
        }
        GameDataManager.Instance.CoinCount += CoinAward.LevelFinish;
        AudioManager.Instance.PlayBGMSuccess();

        gameObject.SetActive(true);
        textLevel.text = "Level " + level;
        textCoin.text = "+" + CoinAward.LevelFinish;
        // The backdrop starts fully transparent and fades to 75% opacity.
        GetComponent<Image>().color = new Color(0, 0, 0, 0);
        GetComponent<Image>().DOFade(0.75f, 0.6f);
        contentGo.transform.localScale = Vector3.zero;
        contentGo.transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack);
    }

    void OnNext()
    {
        AudioManager.Instance.PlaySoundButtonClick();
        // Disabled so that a second click can't start another scene load.
        btnNext.interactable = false;
        Transition.LoadLevel("LevelSelect");
    }
}
