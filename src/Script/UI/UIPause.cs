/*
 * Runs the in-game pause dialog. Awake wires Home, which reports a failed level and goes to
 * LevelSelect, and Retry, which loads LevelSelect and then reloads the same level with its
 * LevelInfo panel. It also wires the music and sound toggles. Show counts openings to choose
 * between an interstitial and a native ad, and OnClose hides the native ad, sets the time scale
 * back to 1 and slides the content out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIPause : MonoBehaviour
{
    //////////////////////
    /////// MEMBER ///////
    //////////////////////
    private AudioManager AudioManagerInstance
    {
        get
        {
            return AudioManager.Instance;
        }
    }
    private Button btnClose;
    private Button btnQuit;
    private Button btnReplay;

    private Button btnBGMOn;
    private Button btnBGMOff;

    private Button btnSoundOn;
    private Button btnSoundOff;

    private Button btnMusicOn;

    private GameObject contentGo;

    private Transform startPosTrans;
    private Transform endPosTrans;

    /// <summary>
    /// Counts openings and cycles 1, 2, 0, so every third Show plays an interstitial.
    /// </summary>
    private int pauseCount;

    public bool isShow;
    /////////////////////
    //////  METHOD  /////
    /////////////////////
    void Awake()
    {
        contentGo = transform.Find("Content").gameObject;
        startPosTrans = transform.Find("StartPos").transform;
        endPosTrans = transform.Find("EndPos").transform;

        btnClose = transform.Find("Content/ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(OnClose);

        btnQuit = transform.Find("Content/ButtonHome").GetComponent<Button>();
		btnQuit.onClick.AddListener(()=>{
            AndroidSDKManager.Instance.AnalyticsLevelFailed(LevelLoader.Instance.level);
            AndroidSDKManager.Instance.HideNative();
			// Both buttons are disabled before leaving, so a second tap does nothing.
			btnReplay.interactable = false;
			btnQuit.interactable = false;
            AudioManager.Instance.PlaySoundButtonClick();
			// Time scale is set back to 1 before the scene changes.
			Time.timeScale = 1f;
			Transition.LoadLevel("LevelSelect");
		});

        btnReplay = transform.Find("Content/ButtonRetry").GetComponent<Button>();
        btnReplay.onClick.AddListener(() =>
        {
            AndroidSDKManager.Instance.AnalyticsLevelFailed(LevelLoader.Instance.level);
            AndroidSDKManager.Instance.HideNative();
            btnQuit.interactable = false;
            btnReplay.interactable = false;
            AudioManager.Instance.PlaySoundButtonClick();
            Time.timeScale = 1f;
            int level = LevelLoader.Instance.level;
            // Subscribed before loading. OnSceneLoaded unsubscribes itself, so it runs for one
            // load only.
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.LoadScene("LevelSelect");
        });

        btnMusicOn = transform.Find("Content/ButtonMusicOn").GetComponent<Button>();
        // The button shows its off sprite at start if music is already off.
        if (AudioManagerInstance.BgmOff)
        {
            btnMusicOn.GetComponent<EXButton>().SetOffSprite();
        }
        btnMusicOn.onClick.AddListener(() =>
        {
            // Each click flips the current music state.
            if (AudioManagerInstance.bgmOff)
            {
                AudioManagerInstance.BGMTurnOn();
            }
            else
            {
                AudioManagerInstance.BGMTurnOff();
            }
        });

        btnSoundOn = transform.Find("Content/ButtonSoundOn").GetComponent<Button>();
        if (AudioManagerInstance.SoundOff)
        {
            btnSoundOn.GetComponent<EXButton>().SetOffSprite();
        }
        btnSoundOn.onClick.AddListener(() =>
        {
            if (AudioManagerInstance.soundOff)
            {
                AudioManagerInstance.SoundTurnOn();
            }
            else
            {
                AudioManagerInstance.SoundTurnOff();
            }
        });
    }

    void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        // Reloads the level number still held by LevelLoader, which is the one being played, and
        // opens its info panel.
        LevelLoader.Instance.LoadLevel(LevelLoader.Instance.level);
        UIManager.Instance.ShowPanel(UIType.LevelInfo);
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
    // Use this for initialization
    void Start()
    {

    }

    void OnClose()
    {
        AndroidSDKManager.Instance.HideNative();
        AudioManager.Instance.PlaySoundButtonClick();
        Time.timeScale = 1f;
        // After the hide tween, the content is reset to its start point and isShow is cleared.
        GetComponent<ExPanel>().Hide(startPosTrans.localPosition, () =>
        {
            gameObject.SetActive(false);
            contentGo.transform.localPosition = startPosTrans.localPosition;
            isShow = false;
        });
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Hide()
    {
        OnClose();
    }

    public void Show()
    {
        isShow = true;
        pauseCount++;
        // For example, the third opening resets the counter to 0 and plays an interstitial; the
        // first and second show a native ad.
        if (pauseCount == 3)
        {
            pauseCount = 0;
            AndroidSDKManager.Instance.ShowInterstitial();
        }
        else
        {
            AndroidSDKManager.Instance.ShowNative();
        }
        gameObject.SetActive(true);
        // Content starts at the start point, and ExPanel.Show moves it to the end point.
        contentGo.transform.localPosition = startPosTrans.localPosition;
        AudioManager.Instance.PlaySoundDiaglogOut();
        GetComponent<ExPanel>().Show(endPosTrans.localPosition);
    }
}
