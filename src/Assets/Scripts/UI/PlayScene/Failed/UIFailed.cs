/*
 * Shows the level-failed overlay. Awake shrinks the content to zero scale and hides the quit
 * button, which sends the player to the LevelSelect level through Transition. Show reports the
 * failure for the current level, plays the fail music, fades the backdrop in and grows the
 * content. The buttons appear only after that scale-up finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIFailed : MonoBehaviour
{
    /// <summary>
    /// 退出按钮
    /// </summary>
    private Button btnQuit;
    /// <summary>
    /// 接着玩按钮
    /// </summary>
    private Button btnReplay;
    /// <summary>
    /// 整体
    /// </summary>
    private GameObject contentGo;

    void Awake()
    {
        // 初始化对象
        contentGo = this.transform.Find("Content").gameObject;
        // Starting at zero scale lets the DOScale in Show grow the content from nothing to full
        // size.
        contentGo.transform.localScale = Vector3.zero;

        // 退出按钮
        btnQuit = this.transform.Find("Content/ButtonQuit").GetComponent<Button>();
        btnQuit.onClick.AddListener(() => Transition.LoadLevel("LevelSelect"));
        btnQuit.gameObject.SetActive(false);
    }

    private Text textContent
    {
        get
        {
            return GetComponentInChildren<Text>();
        }
    }

    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
        AndroidSDKManager.Instance.AnalyticsLevelFailed(LevelLoader.Instance.level);
        AudioManager.Instance.PlayBGMFail();

        this.gameObject.SetActive(true);

        // Alpha is reset to 0 first, so the fade to 0.75 over 0.6 seconds always starts from
        // transparent.
        GetComponent<Image>().color = new Color(0, 0, 0, 0);
        GetComponent<Image>().DOFade(0.75f, 0.6f);
        contentGo.transform.DOScale(1 * Vector3.one, 1).SetEase(Ease.OutQuint).onComplete +=
            () =>
            {
                btnQuit.gameObject.SetActive(true);
                if (btnReplay != null) btnReplay.gameObject.SetActive(true);
            };
    }
}
