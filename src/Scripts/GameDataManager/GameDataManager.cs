/*
 * Keeps one persistent copy of the player's saved progress, coins, booster counts and ad flag for
 * the whole session, along with scene-to-scene UI scroll positions. Awake makes the first instance
 * the shared Instance and decides where gameData comes from: a save file under the app's
 * persistent data folder, first-run defaults written to that file, or in-memory values that are
 * never saved. Each property setter changes gameData and then calls SaveData. SaveData writes the
 * file only when useLocalSaveFile is set, and always broadcasts UI_Refresh so open screens can
 * redraw.
 */
using UnityEngine;
using System.IO;

public class GameDataManager : MonoBehaviour
{
    public bool useLocalSaveFile;
    public bool startNewGame;

    /// <summary>
    /// Per-play scratch data, created together with the manager and kept as long as it lives, which
    /// is across scene loads.
    /// </summary>
    public GamePlayTempData tempData = new GamePlayTempData();

    public static GameDataManager Instance;

    public GameData gameData;

    public Vector3 scrollViewContentPos;

    public bool useTestScreen;

    public Vector3 bigLevelGroupContentLocalPosition;

    public Vector3 smallLevelGroupContentLocalPosition;

    public int bigLevelGroupIndex = -1;

    public int smallLevelGroupIndex = -1;
         
    public bool loadedResources;

    public bool TestMode = false;

    public int totalLevelNum = 300;

    public int initialLevelProgress = 1;

    string saveFileName = "GameData.sav";
    /// <summary>
    /// A directory, not a file: each use appends "/" and saveFileName, and Awake treats the
    /// directory's existence as "a save exists".
    /// </summary>
    string SaveFilePath
    {
        get
        {
            return Application.persistentDataPath + "/" + "Save";
        }
    }

	/// <summary>
	/// Each write saves at once. This setter broadcasts UI_Refresh itself and again through
	/// SaveData, so listeners get the event twice per change; LevelProgress does the same.
	/// </summary>
	public int CoinCount
	{
        get
        {
            return gameData.coinCount;
        }
        set
        {
            gameData.coinCount = value;
            SaveData();
			Messenger.Broadcast("UI_Refresh");
        }
	}

	public int LevelProgress
	{
        get
        {
            return gameData.levelProgress;
        }
        set
        {
            gameData.levelProgress = value;
			Messenger.Broadcast("UI_Refresh");
			SaveData();
        }
	}

    public int SingleBoosterCount
    {
        get
        {
            return gameData.singleBoosterCount;
        }
        set
        {
            gameData.singleBoosterCount = value;
            SaveData();
        }
    }

    public int BombBoosterCount
    {
        get
        {
            return gameData.bombBoosterCount;
        }
        set
        {
            gameData.bombBoosterCount = value;
            SaveData();
        }
    }

    public int SameBoosterCount
    {
        get
        {
            return gameData.sameBoosterCount;
        }
        set
        {
            gameData.sameBoosterCount = value;
            SaveData();
        }
    }

    public int GameBeforeItemColRowBreaker
    {
        get
        {
            return gameData.gameBeforeItemColRowBreaker;
        }
        set
        {
            gameData.gameBeforeItemColRowBreaker = value;
            SaveData();
        }
    }

    public int GameBeforeItemBombBreaker
    {
        get
        {
            return gameData.gameBeforeItemBombBreaker;
        }
        set
        {
            gameData.gameBeforeItemBombBreaker = value;
            SaveData();
        }
    }

    public int GameBeforeItemRainbow
    {
        get
        {
            return gameData.gameBeforeItemRainbow;
        }
        set
        {
            gameData.gameBeforeItemRainbow = value;
            SaveData();

        }
    }

    public bool RemoveAds
    {
        get
        {
            return gameData.removeAds;
        }
        set
        {
            gameData.removeAds = value;
            SaveData();
        }
    }

	/// <summary>
	/// With useLocalSaveFile off, nothing reaches disk and only the refresh event is sent, so every
	/// change lasts only until the app closes.
	/// </summary>
	public void SaveData()
	{
        if (useLocalSaveFile)
        {
            IOHelper.SetData(SaveFilePath + "/" + saveFileName, gameData);
        }
		Messenger.Broadcast("UI_Refresh");
	}

    /// <summary>
    /// Singleton setup: the first instance survives scene changes and loads the data; any later
    /// copy destroys its own GameObject at once.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            // Every branch below ends with vSync off and a 60 fps target, so the
            // editor/Android/other split does not change the outcome.
            QualitySettings.vSyncCount = 0;
            if (Application.isEditor)
            {
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = 60;
            }
            else
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    QualitySettings.vSyncCount = 0;
                    Application.targetFrameRate = 60;
                } else
                {
                    QualitySettings.vSyncCount = 0;
                    Application.targetFrameRate = 60;
                }
            }

            // This must run before loading so that a new game falls through to the defaults. For
            // example, with startNewGame and useLocalSaveFile both on, the folder is deleted,
            // Directory.Exists then returns false, and fresh defaults are created and written.
            if (Directory.Exists(SaveFilePath) && startNewGame)
            {
                Directory.Delete(SaveFilePath, true);
            }

            if (useLocalSaveFile)
            {
                // Only the folder's presence chooses loading here; whether the file inside exists
                // is not checked at this point.
                if (Directory.Exists(SaveFilePath))
                {
                    gameData = IOHelper.GetData(SaveFilePath + "/" + saveFileName, typeof(GameData)) as GameData;
                }
                else
                {
                    // First run with local saving: pick a start state, then create the folder and
                    // write it, so the next launch takes the load branch above.
                    if (useTestScreen)
                    {
                        gameData = new GameData
                        {
                            coinCount = 9,
                            levelProgress = 16,
                            sameBoosterCount = 1,
                            singleBoosterCount = 1,
                            bombBoosterCount = 1
                        };
                    }
                    else
                    {
                        gameData = new GameData
                        {
                            coinCount = 1000,
                            levelProgress = initialLevelProgress,
                            sameBoosterCount = 5,
                            singleBoosterCount = 5,
                            bombBoosterCount = 5
                        };
                    }

                    IOHelper.CreateDirectory(SaveFilePath);
                    IOHelper.SetData(SaveFilePath + "/" + saveFileName, gameData);
                }
            }
            else
            {
                // Without local saving, values are rebuilt in memory on every launch and never
                // persisted, because SaveData skips the write in this mode.
                if (useTestScreen)
                {
                    gameData = new GameData
                    {
                        coinCount = 99999,
                        levelProgress = 300,
                        sameBoosterCount = 999,
                        singleBoosterCount = 999,
                        bombBoosterCount = 999
                    };
                }
                else
                {
                    gameData = new GameData
                    {
                        coinCount = 99999,
                        levelProgress = 300,
                        sameBoosterCount = 0,
                        singleBoosterCount = 999,
                        bombBoosterCount = 99
                    };
                }
            }

        }
        else
        {
            // A second manager, for example from reloading the scene that holds one, removes
            // itself so Instance and gameData stay unique.
            DestroyImmediate(gameObject);
        }
    }
	
	void Update()
	{
	}

    /// <summary>
    /// Maps the three usable booster types to their stored counts. None, and any value not listed,
    /// returns 0.
    /// </summary>
    public int GetBoosterItemAmount(BoosterType type)
    {
        int ret = 0;
        switch (type)
        {
            case BoosterType.None:
                break;
            case BoosterType.SingleDestroy:
                ret = SingleBoosterCount;
                break;
            case BoosterType.BombDestroy:
                ret = BombBoosterCount;
                break;
            case BoosterType.SameDestroy:
                ret = SameBoosterCount;
                break;
            default:
                break;
        }
        return ret;
    }
}
