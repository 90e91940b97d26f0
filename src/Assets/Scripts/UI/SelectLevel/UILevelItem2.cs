/*
 * Drives one level button on the level-select screen. Set stores the level, writes it into the
 * label and locks the button if the level is past LevelProgress. RefreshView runs on each
 * "UI_Refresh" message and switches between the lock and open images in both directions. The
 * button whose level equals LevelProgress pulses without end. Clicking an unlocked button loads
 * that level, saves the select screen's group indices and scroll positions to GameDataManager, and
 * opens the level info panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UILevelItem2 : MonoBehaviour {
    //关卡已开启
    private Image imageLevelOpen;
    //关卡未开启
    private Image imageLevelLock;
    
    //显示关的文本控件
    private Text txtLevel;

    private int level;

	/// <summary>
	/// Kept by Set and RefreshView; OnClick ignores clicks while it is true.
	/// </summary>
	private bool isLock;

    private void Awake()
    {
        imageLevelOpen = transform.Find("ImageStarNone").GetComponent<Image>();
        imageLevelLock = transform.Find("ImageLock").GetComponent<Image>();
    }

    // Use this for initialization
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
        Messenger.AddListener("UI_Refresh", RefreshView);

        // 如果关卡为当前等级
        if (level == GameDataManager.Instance.LevelProgress) {
			// The check reads level when Start runs, so Set must be called before then. Each loop
			// waits 0.5 s, grows to 1.25× over 0.5 s, holds 0.35 s, shrinks back over 0.5 s and
			// pauses 1 s. A loop count of -1 repeats it without end.
			Sequence sequence = DOTween.Sequence();
			sequence
				.AppendInterval(0.5f)
				.Append(imageLevelOpen.transform.DOScale(1.25f * Vector3.one, 0.5f))
                .AppendInterval(0.35f)
                .Append(imageLevelOpen.transform.DOScale(1f * Vector3.one, 0.5f))
                .AppendInterval(1);
			sequence.SetLoops(-1);
		}
    }

    /// <summary>
    /// Unlike Set, this also unlocks, so a level that reaches LevelProgress becomes clickable on
    /// the next "UI_Refresh".
    /// </summary>
    private void RefreshView()
    {
        // 如果关卡大于当前等级
		if (level > GameDataManager.Instance.LevelProgress) {
			if (imageLevelLock != null) {
				imageLevelLock.gameObject.SetActive (true);
			}
			if (imageLevelOpen != null) {
				imageLevelOpen.gameObject.SetActive (false);
			}

			isLock = true;
		} else {
			if (imageLevelLock != null) {
				imageLevelLock.gameObject.SetActive (false);
			}
			if (imageLevelOpen != null) {
				imageLevelOpen.gameObject.SetActive (true);
			}
			GetComponent<EXButton>().Interactable = true;

			isLock = false;
		}
    }

    /// <summary>
    /// 点击小关卡的时候，显示关卡具体信息
    /// </summary>
    void OnClick()
    {
        if (isLock)
        {
            return;
        }
        // The level comes from the label that Set wrote, so Set must have run before a click.
        int curLevel = int.Parse(txtLevel.text);
        LevelLoader.Instance.LoadLevel(curLevel);

        // This needs a UISelectLevel in the scene; its indices and scroll positions are copied
        // before the info panel opens.
        UISelectLevel selectLevelPanel = FindObjectOfType<UISelectLevel>();

        // 记录当前大组的索引，小组的索引，小组滚动的位置，大组滚动的位置
        GameDataManager.Instance.bigLevelGroupIndex = selectLevelPanel.CurLevelGroupIndex;
        GameDataManager.Instance.smallLevelGroupIndex = selectLevelPanel.CurSmallGroupIndex;
        GameDataManager.Instance.smallLevelGroupContentLocalPosition = selectLevelPanel.SmallLevelGroupContentLocalPosition;
        GameDataManager.Instance.bigLevelGroupContentLocalPosition = selectLevelPanel.levelGroupContent.GetComponent<RectTransform>().localPosition;

        // 显示关卡信息
        UIManager.Instance.ShowPanel(UIType.LevelInfo);
    }

    private void Update()
    {
    }

    /// <summary>
    /// Set uses the images cached in Awake, so it must run after Awake. txtLevel is looked up on
    /// the first call only. Set only locks buttons: a level at or below LevelProgress keeps its
    /// current state until RefreshView runs.
    /// </summary>
    public void Set(int level)
    {
        if (txtLevel == null)
        {
            txtLevel = transform.Find("ImageStarNone/Text").GetComponent<Text>();
        }
        txtLevel.text = level.ToString();
        this.level = level;

        // 如果关卡大于当前等级
        if (level > GameDataManager.Instance.LevelProgress)
        {
            imageLevelLock.gameObject.SetActive(true);
            imageLevelOpen.gameObject.SetActive(false);
            GetComponent<EXButton>().Interactable = false;

            isLock = true;
        }
    }
}
