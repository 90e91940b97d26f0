/*
 * Plays background music and sound effects through two AudioSources held by a singleton that
 * survives scene loads. Music changes go through CrossFadeBGM: it fades the current track out,
 * loads the new clip through ResMgr, then fades the new clip in. Effects go through PlaySound,
 * which keeps one AudioRuntimeData per clip path. That record holds the last play time, a minimum
 * interval, a volume scale and a list of other paths that silence this one while they are still
 * sounding. Init fills these records with tuned settings when ResMgr is available at Start.
 * Otherwise PlaySound creates records lazily on first use. PlayDestroySound adds a separate
 * half-second per-path guard on top of PlaySound.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class AudioManager : MonoBehaviour
{

    /// <summary>
    ///   单例接口
    /// </summary>
    public static AudioManager Instance;

    /// <summary>
    /// Music source. Awake sets it to loop, and CrossFadeBGM ramps its volume for fades.
    /// </summary>
    public AudioSource audioSourceBGM;

    /// <summary>
    /// Single source shared by every effect. Muting sets its volume to 0 instead of stopping it.
    /// </summary>
    public AudioSource audioSourceEffectSound;

    /// <summary>
    /// Starting states, typically set on the component. Awake applies them by calling the turn-off
    /// methods.
    /// </summary>
    public bool bgmOff = false;

    public bool soundOff = false;

	public bool BgmOff 
	{
		get { 
			return bgmOff;
		}
		set { 
			bgmOff = value;
		}
	}

	public bool SoundOff
	{
		get { 
			return soundOff;
		}
		set { 
			soundOff = value;
		}
	}

    public void BGMTurnOff() {
        bgmOff = true;
        audioSourceBGM.Pause();
    }

    public void BGMTurnOn() {
        bgmOff = false;
        audioSourceBGM.Play();
    }

    /// <summary>
    /// Unlike setting SoundOff alone, this also silences the source, so clips played through
    /// PlayOneShot paths that skip the SoundOff check are inaudible too.
    /// </summary>
    public void SoundTurnOff() {
        SoundOff = true;
        audioSourceEffectSound.volume = 0f;
    }

    public void SoundTurnOn()
    {
        SoundOff = false;
        audioSourceEffectSound.volume = 1f;
    }

	void Awake()
	{
		// The first instance becomes the shared one and applies the starting mute states.
		// Duplicates destroy their own GameObject.
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);

			if (audioSourceBGM != null)
			{
				audioSourceBGM.loop = true;
			}

			if (bgmOff)
			{
                BGMTurnOff();
			}

			if (soundOff)
			{
                SoundTurnOff();
			}
		}
		else
		{
			if (this != Instance)
			{
				DestroyImmediate(gameObject);
			}
		}
	}

    /// <summary>
    /// Init needs ResMgr to load clips. If ResMgr is absent at Start, Init does not run here, and
    /// PlaySound later creates plain records for each path as it is first requested.
    /// </summary>
    void Start()
    {
        if (!inited&&ResMgr.GetInstance()!=null)
        {
            this.Init();
        }
     }

    /// <summary>
    /// Dictionary.Add throws on an existing key, so Init must not run twice; this flag records that
    /// it has run.
    /// </summary>
    private bool inited=false;

    /// <summary>
    /// Preloads clips and registers throttle records. Each lastedPlayTime starts at the current
    /// time, so a preloaded sound can first play only after its interval has passed since Init.
    /// </summary>
    private void Init() {
        dictAudioRuntimeDatas.Add ("Sound/sound_tool_bomb_line",new AudioRuntimeData( ResMgr.GetInstance().LoadAssetSync("Sound/sound_tool_bomb_line", typeof(AudioClip)) as AudioClip,"Sound/sound_tool_bomb_line",Time.realtimeSinceStartup,new List<string>(),0.1f,1.0f,-1.0f));
        dictAudioRuntimeDatas.Add ("Sound/sound_tool_bomb1",new AudioRuntimeData( ResMgr.GetInstance().LoadAssetSync("Sound/sound_tool_bomb1",typeof(AudioClip)) as AudioClip , "Sound/sound_tool_bomb1",Time.realtimeSinceStartup,new List<string>(){"Sound/sound_tool_bomb_line"},0f,1f,0.5f));
        dictAudioRuntimeDatas.Add ("Sound/sound_tool_line",new AudioRuntimeData( ResMgr.GetInstance().LoadAssetSync("Sound/sound_tool_line",typeof(AudioClip)) as AudioClip , "Sound/sound_tool_line",Time.realtimeSinceStartup,new List<string>(){"Sound/sound_tool_bomb_line"},0f,1f,0.5f));
        dictAudioRuntimeDatas.Add ("Sound/sound_clear_stone",new AudioRuntimeData( ResMgr.GetInstance().LoadAssetSync("Sound/sound_clear_stone",typeof(AudioClip)) as AudioClip , "Sound/sound_clear_stone",Time.realtimeSinceStartup,new List<string>(){"Sound/sound_tool_bomb_line"},0f,1f,-1f));


        //combo
        for (int i=0 ; i < 8 ; i ++) {
            // Combo clips 0–7 give way to the bomb and line tool sounds. Combos 0 and 1 also give
            // way to sound_create, which is registered below.
            List<string> listPriority = new List<string>(){ "Sound/sound_tool_bomb1" , "Sound/sound_tool_line" , "Sound/sound_tool_bomb_line" };
            if (i < 2) {
                listPriority.Add ("Sound/sound_create");
            }
            dictAudioRuntimeDatas.Add ("Sound/sound_combo" + i,new AudioRuntimeData( ResMgr.GetInstance().LoadAssetSync("Sound/sound_combo" + i,typeof(AudioClip)) as AudioClip , "Sound/sound_combo" + i,Time.realtimeSinceStartup,listPriority,0f,1f,-1f));
        }
			
        dictAudioRuntimeDatas.Add ("Sound/sound_collect",new AudioRuntimeData( ResMgr.GetInstance().LoadAssetSync("Sound/sound_collect",typeof(AudioClip)) as AudioClip , "Sound/sound_collect",Time.realtimeSinceStartup,new List<string>(),0f,1f,-1f));
        dictAudioRuntimeDatas.Add ("Sound/sound_create",new AudioRuntimeData( 
            ResMgr.GetInstance().LoadAssetSync("Sound/sound_create",typeof(AudioClip)) as AudioClip , 
            "Sound/sound_create" ,
            Time.realtimeSinceStartup ,
            new List<string>(),
            0f,
            1f,
            0.5f
                ));
        dictAudioRuntimeDatas.Add ("Sound/sound_magic_same",new AudioRuntimeData( ResMgr.GetInstance().LoadAssetSync("Sound/sound_magic_same",typeof(AudioClip)) as AudioClip, "Sound/sound_magic_same",Time.realtimeSinceStartup,new List<string>(),1f,1f,-1f));
        dictAudioRuntimeDatas.Add ("Sound/sound_magic_hammer",new AudioRuntimeData( ResMgr.GetInstance().LoadAssetSync("Sound/sound_magic_hammer",typeof(AudioClip)) as AudioClip ,"Sound/sound_magic_hammer", Time.realtimeSinceStartup,new List<string>(),1f,1f,-1f));
        inited = true;
    }



    public void PlayBGMMenu()
    {
        StartCoroutine(CrossFadeBGM("Sound/music_menu"));
    }

    public void PlayBGMGame()
    {
        StartCoroutine(CrossFadeBGM("Sound/music_gaming"));
    }

    /// <summary>
    /// Runs as a coroutine over several frames; callers start it with StartCoroutine.
    /// </summary>
    public IEnumerator CrossFadeBGM(string path)
    {
        // Skips the fade when the requested track is already loaded: "Sound/music_menu" is
        // compared by its file name "music_menu" against the current clip's name.
        if (audioSourceBGM.clip != null && audioSourceBGM.clip.name == System.IO.Path.GetFileNameWithoutExtension(path))
            yield break;
        
            if (bgmOff)
        {
            yield break;
        }
        if (audioSourceBGM.isPlaying)
        {
            // The volume drops by deltaTime about every 0.02 s, so a fade from 1.0 takes roughly
            // one second. A source that is not playing keeps its volume, and the fade-in starts
            // from there.
            while (audioSourceBGM.volume > 0.02f)
            {
                audioSourceBGM.volume -= Time.deltaTime;
                yield return Yielders.GetWaitForSeconds(0.02f);
            }
        }
        AudioClip clip = null;
        // The load is asynchronous: the callback fills clip, and the loop below polls every 0.02 s
        // until it is set.
        ResMgr.GetInstance().LoadAsset(path, new LoadListener(delegate(UnityEngine.Object a)
        {
            clip = a as AudioClip;
        }), typeof(AudioClip));
        while (clip == null)
        {
            yield return Yielders.GetWaitForSeconds(0.02f);
        }
        audioSourceBGM.clip = clip;
        audioSourceBGM.Stop();
        audioSourceBGM.Play();
        // Fades back up at the same rate until the volume reaches at least 0.98.
        while (audioSourceBGM.volume < 0.98f)
        {
            audioSourceBGM.volume += Time.deltaTime;
            yield return Yielders.GetWaitForSeconds(0.02f);
        }
    }

    void PlayBGM(string path)
    {
        audioSourceBGM.clip = ResMgr.GetInstance().LoadAssetSync(path, null) as AudioClip;
        audioSourceBGM.Stop();
        audioSourceBGM.Play();
    }

    /// <summary>
    /// Used for the fail and success jingles. It stops the music and plays the clip once, loaded
    /// with Resources.Load rather than ResMgr.
    /// </summary>
    void PlayBGM(string path, bool loop = true)
    {
        if (bgmOff)
        {
            return;
        }

        if (!loop)
        {
            audioSourceBGM.Stop();
            AudioClip clip = Resources.Load<AudioClip>(path);
            audioSourceBGM.PlayOneShot(clip);
        }
    }

	public void PlaySoundReadyGo()
	{
		PlaySound("Sound/sound_button_clicked");
	}

	public void PlaySoundAmazing()
	{
		PlaySound("Sound/word_amazing");
	}

	public void PlaySoundExcited()
	{
		PlaySound("Sound/word_exciting");
	}

	public void PlaySoundIncredible()
	{
		PlaySound("Sound/word_incredible");
	}

	/// <summary>
	/// Loads the clip synchronously on every call, then decides whether to play it using the path's
	/// AudioRuntimeData.
	/// </summary>
	public void PlaySound(string path)
	{
		if (SoundOff)
		{
			return;
		}
		AudioClip clip = ResMgr.GetInstance().LoadAssetSync(path, typeof(AudioClip)) as AudioClip;

        // The first request for an unregistered path creates a default record and plays at full
        // volume with no interval or priority check.
        if (!dictAudioRuntimeDatas.ContainsKey (path)) {
            dictAudioRuntimeDatas.Add (path, new AudioRuntimeData (clip,path, Time.realtimeSinceStartup));
            audioSourceEffectSound.PlayOneShot (clip);
        } else {
            // Drops requests that arrive within playInterval of this path's last play.
            if (Time.realtimeSinceStartup > dictAudioRuntimeDatas [path].lastedPlayTime + dictAudioRuntimeDatas [path].playInterval) {
                
                if (dictAudioRuntimeDatas [path].listPriorityClip != null) {
                    for (int index = 0; index < dictAudioRuntimeDatas [path].listPriorityClip.Count; index++) {

                        if (dictAudioRuntimeDatas.ContainsKey (dictAudioRuntimeDatas [path].listPriorityClip [index])) {
                            if (dictAudioRuntimeDatas [dictAudioRuntimeDatas [path].listPriorityClip [index]] == null) {
                                continue;
                            }

                            // A higher-priority clip that is still sounding blocks this one. For
                            // example, if sound_tool_bomb1 played at t=10.0 with clipLength 1.2, a
                            // combo request at t=10.5 returns here and is not played.
                            if (Time.realtimeSinceStartup < dictAudioRuntimeDatas [dictAudioRuntimeDatas [path].listPriorityClip [index]].lastedPlayTime + dictAudioRuntimeDatas [dictAudioRuntimeDatas [path].listPriorityClip [index]].clipLength) {
                                return;
                            }
                        }
                    }
                }
				audioSourceEffectSound.PlayOneShot (clip , dictAudioRuntimeDatas [path].volumeScale);
                // The timestamp changes only when the clip really plays, so blocked or throttled
                // requests do not push the window forward.
                dictAudioRuntimeDatas [path].lastedPlayTime = Time.realtimeSinceStartup;
            }
        }
	}

    public void PlaySoundButtonClick()
    {
        PlaySound("Sound/sound_button_clicked");
    }

    public void PlaySoundCreate()
    {
        PlaySound("Sound/sound_create");
    }

    public void PlaySoundRoad()
    {
        PlaySound("Sound/sound_road");
    }

    public void PlayBGMFail()
    {
        PlayBGM("Sound/music_fail", false);
    }

    public void PlayBGMSuccess()
    {
        PlayBGM("Sound/music_succ", false);
    }

    public void PlaySoundToolBomb()
    {
        PlaySound("Sound/sound_tool_bomb1");
    }

    public void PlayDestroyBomb()
    {
        StartCoroutine(PlayDestroySound("Sound/sound_tool_bomb1"));
    }

    public void PlaySoundDelay(string path, float delay)
    {
        StartCoroutine(PlaySoundAfterTime(path, delay));
    }

    /// <summary>
    /// The clip loads before the wait starts. Elapsed time accumulates once per frame end until it
    /// reaches delay. The clip then plays directly on the effects source, outside PlaySound's
    /// throttling and SoundOff check.
    /// </summary>
    IEnumerator PlaySoundAfterTime(string path, float delay)
    {
        float timer = 0;
        AudioClip clip = Resources.Load<AudioClip>(path);
        while (timer < delay)
        {
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        audioSourceEffectSound.PlayOneShot(clip);
    }


    public void PlaySoundDiaglogOut()
    {
        PlaySound("Sound/sound_dialog_out");
    }

    public void PlaySoundSwitch()
    {
        PlaySound("Sound/sound_switch");
    }

    public void PlaySoundNoSwap()
    {
        PlaySound("Sound/sound_no_swap");
    }

    public void PlaySoundCollect()
    {
        PlaySound("Sound/sound_collect");
    }

    public void PlaySoundBuyMagic()
    {
        PlaySound("Sound/sound_buy_magic");
    }

    public void PlaySoundToolSameSame()
    {
        PlaySound("Sound/sound_tool_samesame");
    }

    public void PlayDestroyChocolate()
    {
        StartCoroutine(PlayDestroySound("Sound/sound_clear_chocolate"));
    }

    public void PlayDestroyChocolate2()
    {
        StartCoroutine(PlayDestroySound("Sound/sound_clear_chocolate2"));
    }

    public void PlayDestroyCoconut()
    {
        StartCoroutine(PlayDestroySound("Sound/sound_clear_move_stone"));
    }

    public void PlayDestroyStone()
    {
        StartCoroutine(PlayDestroySound("Sound/sound_clear_stone"));
    }

    public void PlayDestroyEgg()
    {
        StartCoroutine(PlayDestroySound("Sound/sound_clear_egg"));
    }

    public void PlayDestroyOil()
    {
        StartCoroutine(PlayDestroySound("Sound/sound_clear_oil"));
    }

    public void PlayDestroyOil2()
    {
        StartCoroutine(PlayDestroySound("Sound/sound_clear_oil2"));
    }

    public void PlayDestroyLock()
    {
        StartCoroutine(PlayDestroySound("Sound/sound_clear_lock"));
    }

    public void PlayDestroy(string soundPath)
    {
        StartCoroutine(PlayDestroySound(soundPath));
    }

    /// <summary>
    /// Keeps the same destroy sound from stacking when many objects break at once. For example,
    /// three stones cleared in one frame produce one sound, and the next can play only after the
    /// 0.5 s flag resets.
    /// </summary>
    IEnumerator PlayDestroySound(string soundPath)
    {
        if (soundOff)
        {
            yield break;
        }

        if (!soundPlayedList.ContainsKey(soundPath))
        {
            soundPlayedList.Add(soundPath, false);
        }
        // A path still inside its 0.5 s window is ignored. The flag is reset only by the coroutine
        // that set it.
        if (soundPlayedList[soundPath])
        {
            yield break;
        }

        PlaySound(soundPath);
        soundPlayedList[soundPath] = true;
        float timer = 0;
        while (timer < 0.5f)
        {
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        soundPlayedList[soundPath] = false;
    }

    Dictionary<string, bool> soundPlayedList = new Dictionary<string, bool>();

    /// <summary>
    /// Only combos 1–6 make a sound. 0, negative values and anything above 6 return silently, even
    /// though clips 0 and 7 are registered in Init.
    /// </summary>
    public void PlaySoundCombo(int combo)
    {
        if (combo < 1 || combo > 6)
        {
            return;
        }
        PlaySound("Sound/sound_combo" + combo);
    }

    /// <summary>
    /// Throttle and priority records keyed by the full resource path. They are filled by Init and
    /// lazily by PlaySound.
    /// </summary>
    Dictionary<string,AudioRuntimeData> dictAudioRuntimeDatas = new Dictionary<string, AudioRuntimeData>();
}
