using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs that rest on the engine stand-in alone: saving, sound switches, the gradient effect, the camera.
public class FoundationTests
{
    static void NewSaveDir()
    {
        EngineLoop.Reset();
        Resources.rootPath = Game.ResourcesRoot;
        // A new random folder per call means no earlier test or run left a save there, so the test
        // below can expect 1000 coins from a fresh start.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "match3-tests", Path.GetRandomFileName());
    }

    /// <summary>
    /// The manager is added to an inactive object and useLocalSaveFile is set before activation, so
    /// the flag is in place when activation runs its Awake.
    /// </summary>
    static GameDataManager NewDataManager()
    {
        var go = new GameObject("GameDataManager");
        go.SetActive(false);
        var manager = go.AddComponent<GameDataManager>();
        manager.useLocalSaveFile = true;
        go.SetActive(true);
        return manager;
    }

    [Fact]
    public void GameDataManagerWritesItsCountsAndANewOneReadsThemBack()
    {
        NewSaveDir();
        var first = NewDataManager();
        Assert.Equal(1000, first.CoinCount);
        first.CoinCount = 1234;
        first.LevelProgress = 5;
        first.BombBoosterCount = 2;
        first.GameBeforeItemRainbow = 3;

        // Resetting the loop and clearing Instance without choosing a new folder leaves only the
        // save file on disk to carry the four values over to the second manager.
        EngineLoop.Reset();
        GameDataManager.Instance = null;
        var second = NewDataManager();
        Assert.Equal(1234, second.CoinCount);
        Assert.Equal(5, second.LevelProgress);
        Assert.Equal(2, second.GetBoosterItemAmount(BoosterType.BombDestroy));
        Assert.Equal(3, second.GameBeforeItemRainbow);
    }

    [Fact]
    public void AudioManagerSwitchesMusicAndSoundAndStaysSilentWhileSoundIsOff()
    {
        NewSaveDir();
        AudioManager.Instance = null;
        var go = new GameObject("AudioManager");
        // Both sources are assigned while the object is inactive, so they are set before
        // activation starts the manager.
        go.SetActive(false);
        var audio = go.AddComponent<AudioManager>();
        audio.audioSourceBGM = go.AddComponent<AudioSource>();
        audio.audioSourceEffectSound = go.AddComponent<AudioSource>();
        go.SetActive(true);

        audio.BGMTurnOn();
        Assert.True(audio.audioSourceBGM.isPlaying);
        audio.BGMTurnOff();
        Assert.True(audio.BgmOff);
        Assert.False(audio.audioSourceBGM.isPlaying);

        audio.SoundTurnOff();
        audio.PlaySound("Sound/sound_button_clicked");
        // With sound off, PlaySound must leave the effect source without any one-shot clip.
        Assert.Null(audio.audioSourceEffectSound.lastOneShot);
        audio.SoundTurnOn();
        audio.PlaySound("Sound/sound_button_clicked");
        // Resources names an asset after its last path segment, so 'Sound/sound_button_clicked'
        // gives a clip named 'sound_button_clicked'.
        Assert.Equal("sound_button_clicked", audio.audioSourceEffectSound.lastOneShot.name);
    }

    [Fact]
    public void GradientRecoloursTheVerticesAlongItsDirection()
    {
        EngineLoop.Reset();
        var gradient = new GameObject("Text").AddComponent<UnityEngine.UI.Gradient>();
        gradient.GradientType = GradientType.Vertical;
        var helper = new VertexHelper();
        // Two white vertices at heights 0 and 10; after a vertical gradient the asserts expect red
        // 0 on the lower one and 255 on the upper one.
        foreach (float y in new[] { 0f, 10f })
        {
            helper.AddVert(new UIVertex { position = new Vector3(0, y, 0), color = new Color32(255, 255, 255, 255) });
        }
        gradient.ModifyMesh(helper);

        var vertices = new List<UIVertex>();
        helper.GetUIVertexStream(vertices);
        Assert.Equal(0, vertices[0].color.r);
        Assert.Equal(255, vertices[1].color.r);

        gradient.BlendMode = Blend.Add;
        gradient.GradientType = GradientType.Horizontal;
        helper.AddVert(new UIVertex { position = new Vector3(10, 0, 0), color = new Color32(0, 0, 0, 255) });
        gradient.ModifyMesh(helper);
        helper.GetUIVertexStream(vertices);
        Assert.Equal(255, vertices[2].color.g);
    }

    // A camera of size 5 with the GameCamera, after its first frame on a screen of that size (the next
    // EngineLoop.Reset puts the screen back).
    static Camera GameCameraOn(int width, int height)
    {
        EngineLoop.Reset();
        Screen.SetResolution(width, height, false);
        var go = new GameObject("Main Camera");
        var cam = go.AddComponent<Camera>();
        cam.orthographicSize = 5f;
        go.AddComponent<GameCamera>();
        EngineLoop.Step();
        return cam;
    }

    [Fact]
    public void GameCameraWidensTheViewOnANarrowScreenOnly()
    {
        // Portrait 720x1280 has aspect 0.5625, so the expected size is 12.8 / 1.125 ≈ 11.378,
        // which gives a visible width of 2 × size × aspect = 12.8 units; landscape 1280x720 keeps
        // size 5. The 3 compares to three decimals.
        Assert.Equal(12.8f / (2 * 720f / 1280f), GameCameraOn(720, 1280).orthographicSize, 3);
        Assert.Equal(5f, GameCameraOn(1280, 720).orthographicSize);
    }
}
