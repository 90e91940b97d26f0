/*
 * Runs the splash screen. On the first visit it queues background loads for each resource listed
 * under the preload folders, fills a progress bar as their callbacks arrive, and then shows a
 * start button. On later visits it shows the button straight away. Awake reads the resource list
 * and wires the music and sound toggles, Start chooses between loading and showing, and Update
 * polls the counters every frame. The shared flag GameDataManager.Instance.loadedResources records
 * across scene loads that loading has finished. Once that flag is set, any click or touch loads
 * the LevelSelect scene.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UISplash : MonoBehaviour
{
    private string preLoadTexturePath = "Textures";
    private string preLoadAudioFilePath = "Sound/";
    private string preLoadParticleFilePath = "FX";
    private string preLaodPrefabFilePath = "Prefabs";

    private List<string> preLoadAudioClipRes = new List<string>() { "Sound/music_menu", "Sound/music_gaming" };
    /// <summary>
    /// Each name is the common base path with a digit from 1 to 5 appended.
    /// </summary>
    private List<string> preLoadParticleRes = new List<string>() { "Effects/Common/effect_xiaochu_stone" + 1, "Effects/Common/effect_xiaochu_stone" + 2, "Effects/Common/effect_xiaochu_stone" + 3, "Effects/Common/effect_xiaochu_stone" + 4, "Effects/Common/effect_xiaochu_stone" + 5 };

    public GameObject loadBar;
    public Image progressBar;
    public Button btnStart;
    private Button btnMusicOn;
    private Button btnMusicOff;
    private Button btnSoundOn;
    private Button btnSoundOff;
    /// <summary>
    /// Set once the loaded count reaches the queued total, so Update stops recomputing progress.
    /// </summary>
    private bool loadComplete = false;
    private bool inited = false;
    /// <summary>
    /// preLoadTotalCount rises as each load is queued and loadedCount rises as each load callback
    /// fires; the progress bar shows their ratio.
    /// </summary>
    private int preLoadTotalCount = 0;
    private int loadedCount = 0;
    /// <summary>
    /// Marker used to cut an absolute disk path down to a path relative to the Resources folder.
    /// </summary>
    private string splitString = "Resources/";
    /// <summary>
    /// Text of the ResFileList asset, with one resource path per line, filtered later by
    /// ReadFileByResFileList.
    /// </summary>
    private string resFileListStr = string.Empty;

    /// <summary>
    /// While true, Escape is not forwarded to the Android back handler.
    /// </summary>
    public bool quitNativeDialogShowing;

    private void Awake()
    {
        // Player builds switch logging off; the editor keeps it.
        if (!Application.isEditor)
        {
            if (Debug.unityLogger.logEnabled)
            {
                Debug.unityLogger.logEnabled = false;
            }
        }

        btnStart.gameObject.SetActive(false);

        TextAsset resFileList = Resources.Load<TextAsset>("ResFileList");
        resFileListStr = resFileList.ToString();

        btnMusicOn = transform.Find("Panel/TopBar/ButtonMusicOn").GetComponent<Button>();
        btnMusicOff = transform.Find("Panel/TopBar/ButtonMusicOff").GetComponent<Button>();

        btnSoundOn = transform.Find("Panel/TopBar/ButtonSoundOn").GetComponent<Button>();
        btnSoundOff = transform.Find("Panel/TopBar/ButtonSoundOff").GetComponent<Button>();
        // Both toggle lambdas capture this cached instance.
        AudioManager AudioManagerInstance = AudioManager.Instance;
        btnStart.gameObject.SetActive(false);
        // A single button handles both states: it turns music on if it is off and off if it is on.
        btnMusicOn.onClick.AddListener(() =>
        {
            if (AudioManagerInstance.bgmOff)
            {
                AudioManagerInstance.BGMTurnOn();
            }
            else
            {
                AudioManagerInstance.BGMTurnOff();
            }
        });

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

    private void ReadFiles()
    {
        ReadFileRecurtion(preLoadParticleFilePath);

        ReadFileRecurtion(preLaodPrefabFilePath);

        ReadFileRecurtion(preLoadAudioFilePath);
    }

    /// <summary>
    /// Walks a folder on disk under Application.dataPath/Resources. An entry with no extension is
    /// treated as a subfolder and walked recursively. Every other entry except .meta files is
    /// queued for loading by its Resources-relative path without the extension.
    /// </summary>
    private void ReadFileRecurtion(string path)
    {
        string nativePath = Application.dataPath + "/Resources/";
        nativePath += path;
        string[] strArr = Directory.GetFileSystemEntries(nativePath);
        for (int i = 0; i < strArr.Length; i++)
        {
            // Backslashes are normalised so the later splits on '/' and the search for
            // "Resources/" also match Windows paths.
            string fileNativePath = strArr[i].Replace("\\", "/");
            string extension = Path.GetExtension(fileNativePath);
            if (extension == string.Empty)
            {
                // The subfolder's last path segment is appended to the relative path, so the
                // recursion keeps building Resources-relative folders.
                ReadFileRecurtion(path + "/" + fileNativePath.Split('/')[fileNativePath.Split('/').Length - 1]);
            }
            else
            {
                if (extension == ".meta")
                    continue;

                System.Type type = GetAssetType(extension);

                int substringIndex = fileNativePath.IndexOf(splitString);
                if (substringIndex == -1)
                    continue;

                // For example, ".../Assets/Resources/FX/a/b.prefab" becomes "FX/a/b.prefab", and
                // the split below turns it into "FX/a/b".
                string assetPath = fileNativePath.Substring(substringIndex + splitString.Length);

                if (Application.platform == RuntimePlatform.Android)
                {
                    // Only the text before the first dot is kept, so a file name containing dots
                    // is cut at its first dot.
                    assetPath = assetPath.Split('.')[0];
                }
                else
                {
                    assetPath = assetPath.Split('.')[0];
                }

                ResMgr.GetInstance().LoadAsset(assetPath, new LoadListener((Object resAsset) =>
                {
                    loadedCount++;
                }, null), type, false);

                // The total is counted when the load is queued, not when it completes, so the bar
                // only fills as the callbacks fire.
                preLoadTotalCount++;
            }
        }
    }


    /// <summary>
    /// Queues loads from the resource list text rather than from disk. Line endings are normalised,
    /// and only lines beginning with one of the given prefixes are kept. For example,
    /// "Sound/music_menu.mp3" matches "Sound/" and is loaded as "Sound/music_menu" with type
    /// AudioClip. Blank lines match no prefix and are skipped.
    /// </summary>
    private void ReadFileByResFileList(List<string> preLoadPathList)
    {
        string[] fileNativePathArr = resFileListStr.Replace("\r\n", "\n").Split('\n');
        foreach (var fileNativePath in fileNativePathArr)
        {
            bool isPreloadPath = false;
            foreach (var item in preLoadPathList)
            {
                // This is a plain text prefix test, so "FX" also matches any path that merely
                // starts with those letters; a line matching several prefixes is still queued
                // once.
                if (fileNativePath.StartsWith(item))
                {
                    isPreloadPath = true;
                }
            }

            if (!isPreloadPath)
                continue;

            string extension = Path.GetExtension(fileNativePath);

            string assetPath = fileNativePath.Split('.')[0];

            System.Type type = GetAssetType(extension);

            ResMgr.GetInstance().LoadAsset(assetPath, new LoadListener((Object resAsset) =>
            {
                loadedCount++;
            }, null), type, true);

            preLoadTotalCount++;
        }
    }

    /// <summary>
    /// Maps a file extension to the Unity asset type to load. Any other extension yields null, and
    /// the comparison is case-sensitive, so ".PNG" also yields null.
    /// </summary>
    private System.Type GetAssetType(string extension)
    {
        switch (extension)
        {
            case ".mp3":
            case ".ogg":
                return typeof(AudioClip);
            case ".controller":
                return typeof(RuntimeAnimatorController);
            case ".png":
                return typeof(Sprite);
            default:
                break;
        }

        return null;
    }

    private void Start()
    {
        // Loads are queued only on the first visit; when the shared flag is already set, the
        // button is shown without loading.
        if (!GameDataManager.Instance.loadedResources)
        {
            Init();
        }
        else
        {
            ShowStartButton();
        }

        AudioManager.Instance.PlayBGMMenu();

        // Fades the start label to transparent and back every 1.5 seconds, repeating without end.
        btnStart.GetComponentInChildren<Text>().DOFade(0, 1.5f).SetEase(Ease.InOutBack).SetLoops(-1, LoopType.Yoyo);

        LoadResources();
    }

    public void StartGame()
    {
        AudioManager.Instance.PlaySoundButtonClick();

        // The handler unsubscribes itself when it runs, so it fires for this scene load only.
        SceneManager.sceneLoaded += OnSceneLoaded;

        SceneManager.LoadScene("LevelSelect");
    }

    private void OnSceneLoaded(UnityEngine.SceneManagement.Scene arg0, UnityEngine.SceneManagement.LoadSceneMode arg1)
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void Init()
    {
        // "Sound/" keeps its trailing slash while the other prefixes do not, so only paths inside
        // a Sound folder match that entry.
        List<string> preloadPath = new List<string>();
        preloadPath.Add(preLoadAudioFilePath);
        preloadPath.Add(preLoadParticleFilePath);
        preloadPath.Add(preLaodPrefabFilePath);
        preloadPath.Add(preLoadTexturePath);
        preloadPath.Add("Effects");
        ReadFileByResFileList(preloadPath);

        inited = true;
    }

    private void LoadResources()
    {
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!quitNativeDialogShowing)
            {
                AndroidSDKManager.Instance.Call("onBackPressed");
            }
        }

        // This check sits before the early returns, so on later visits a click or touch starts the
        // game at once.
        if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
        {
            if (GameDataManager.Instance.loadedResources)
            {
                StartGame();
            }
        }

        if (GameDataManager.Instance.loadedResources)
        {
            return;
        }

        if (loadComplete)
        {
            return;
        }

        // Example: 30 callbacks out of 40 queued loads gives a fill of 0.75.
        progressBar.fillAmount = loadedCount * 1.0f / preLoadTotalCount;

        if (loadedCount >= preLoadTotalCount)
        {
            loadComplete = true;

            // This must run before the flag is set, because InitSpineObjectPool returns
            // immediately once loadedResources is true.
            InitSpineObjectPool();

            GameDataManager.Instance.loadedResources = true;

            // Invoked by name, so renaming ShowStartButton breaks this delay of 0.9 seconds.
            Invoke("ShowStartButton", 0.9f);
        }
    }

    private void InitSpineObjectPool()
    {
        if (GameDataManager.Instance.loadedResources)
        {
            return;
        }

        // Creates seven spine objects, named button_group1 to button_group7, from one prefab. Each
        // is given a SpinePoolObject component if it lacks one, and Recircle is then called on it.
        for (int i = 0; i < 7; i++)
        {
            string animName = "button_group" + (i + 1);
            var spine = SpineManager.Instance.GetSpine("Prefabs/SpineAnim/SpineImageGroup", animName, "animation");

            if (spine.GetComponent<SpinePoolObject>() == null)
            {
                spine.AddComponent<SpinePoolObject>();
            }

            spine.GetComponent<SpinePoolObject>().Recircle();
        }
    }

    /// <summary>
    /// Swaps the loading bar for the start button; reached directly from Start or with a delay from
    /// Update.
    /// </summary>
    private void ShowStartButton()
    {
        btnStart.gameObject.SetActive(true);
        loadBar.gameObject.SetActive(false);
    }
}
