/*
 * Drives the start-up menus through a scripted host and checks both the text dump and the game's
 * singletons. Each test opens a screen with Game.Start, Game.LevelSelect or Game.LevelInfo, then
 * passes commands to Game.Run: click a UI path, tap, key, wait a number of seconds, or show, which
 * returns the screen as text with scene names, UI paths marked [on] or [off] and quoted labels.
 * State carries from one Run call to the next within a test. The path constants must follow the UI
 * hierarchy the dump prints, and coin checks rely on a starting balance of 1000.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The menu screens through the start: splash, level select, level info with its pre-game items, the store, saving.
// Level 10 lists all three pre-game items in magic_select.
public class MenuTests
{
    const string Info = "UIManager/UILevelInfo/Content/";
    /// <summary>
    /// Holds the three pre-game item slots, ItemColRow, ItemBomb and ItemSame, each with an
    /// ImageItem button and an ImageNumber count label.
    /// </summary>
    const string Items = Info + "SpecialItemContainer/";
    /// <summary>
    /// Content of the purchase panel that a pre-game item with a count of zero opens.
    /// </summary>
    const string Buy = "UIManager/UIBuyGameBeforeItem/Content/";
    const string Store = "UIManager/UIStore/Content/";

    static GameDataManager Data => GameDataManager.Instance;

    /// <summary>
    /// The phone-side calls are kept as strings and matched whole, so "BuyProp " plus the prop id
    /// must match exactly.
    /// </summary>
    static bool Called(string call) => AndroidSDKManager.Instance.calls.Contains(call);

    [Fact]
    public void ExampleFileGoesFromTheSplashToTheLevelInfoAndIntoPlay()
    {
        // the game's own exceptions and errors are printed to standard error
        TextWriter stderr = System.Console.Error;
        // Game errors are collected here; the run passes only if nothing was written.
        var errors = new StringWriter();
        System.Console.SetError(errors);
        string output;
        try
        {
            Game.Start();
            output = Game.Run(File.ReadAllLines("host/example.txt"));
        }
        finally
        {
            // Restored in finally so a throw from Start or Run does not leave later tests writing
            // into this buffer.
            System.Console.SetError(stderr);
        }
        Assert.Equal("", errors.ToString());
        Assert.DoesNotContain("error", output);
        // IndexOf gives -1 for a missing line, so the check below rejects a missing screen as well
        // as a wrong order: splash, then the info panel's play button, then the Play scene.
        int splash = output.IndexOf("scene: Splash"), info = output.IndexOf(Info + "ButtonPlay [on]"), play = output.IndexOf("scene: Play");
        Assert.True(splash >= 0 && info > splash && play > info, output);
        Assert.Contains("board 7x7", output);
    }

    [Fact]
    public void SplashPreloadsTheFileListThenItsStartButtonGoesToLevelSelect()
    {
        // Start runs its commands at once: the progress bar is already full and the load bar
        // showing, but the start button is not yet in the dump.
        string atStart = Game.Start("show");
        UISplash splash = Object.FindObjectOfType<UISplash>();
        Assert.Equal(1f, splash.progressBar.fillAmount);
        Assert.True(splash.loadBar.activeSelf);
        Assert.DoesNotContain("ButtonStart", atStart);

        string loaded = Game.Run("wait 1", "show");
        Assert.Contains("UISplash/Panel/ButtonStart [on]", loaded);
        Assert.False(splash.loadBar.activeSelf);
        Assert.Contains("scene: LevelSelect", Game.Run("click UISplash/Panel/ButtonStart", "show"));
    }

    [Fact]
    public void SplashTogglesMusicAndSoundPassesEscapeToThePhoneAndATapStarts()
    {
        // The dump's audio line reads music, track, playing or paused, then the sound state.
        Assert.Contains("music music_menu playing | sound on", Game.Start("wait 1", "show"));
        string off = Game.Run("click UISplash/Panel/TopBar/ButtonMusicOn", "click UISplash/Panel/TopBar/ButtonSoundOn", "show");
        Assert.Contains("music music_menu paused | sound off", off);
        Assert.True(AudioManager.Instance.bgmOff);
        Assert.True(AudioManager.Instance.soundOff);
        // The same two buttons turn both back on, so each one toggles rather than setting a fixed
        // state.
        Game.Run("click UISplash/Panel/TopBar/ButtonMusicOn", "click UISplash/Panel/TopBar/ButtonSoundOn");
        Assert.False(AudioManager.Instance.bgmOff);
        Assert.False(AudioManager.Instance.soundOff);

        // Escape does not leave the splash; it is handed to the phone as an onBackPressed call.
        Assert.Contains("scene: Splash", Game.Run("key escape", "show"));
        Assert.True(Called("Call onBackPressed"));
        Assert.Contains("scene: LevelSelect", Game.Run("tap", "show"));
    }

    [Fact]
    public void LevelSelectListsTheShippedLevelsAndAnOpenOneShowsItsInfo()
    {
        // Progress at level 3: levels up to 3 are on, later ones off.
        Game.LevelSelect(3);
        string select = Game.Run("show");
        Assert.Contains("UISelectLevel/LevelGroup/Level3 [on]", select);
        Assert.Contains("UISelectLevel/LevelGroup/Level4 [off]", select);
        Assert.Contains("UISelectLevel/LevelGroup/Level" + Data.totalLevelNum + " [off]", select);
        // The trailing space keeps a longer number with the same leading digits from matching; if
        // totalLevelNum were 20, this checks that no "Level21 " appears.
        Assert.DoesNotContain("Level" + (Data.totalLevelNum + 1) + " ", select);

        string info = Game.Run("click UISelectLevel/LevelGroup/Level3", "wait 0.5", "show");
        Assert.Equal(3, LevelLoader.Instance.level);
        Assert.Contains(Info + "Text \"3\"", info);
        Assert.Contains(Info + "ButtonPlay [on]", info);
    }

    [Fact]
    public void ALockedLevelDoesNothingWhenClicked()
    {
        // With progress at 1, level 2 is off; the host only notes the click, so no info panel is
        // ever created.
        Game.LevelSelect(1);
        string output = Game.Run("click UISelectLevel/LevelGroup/Level2", "wait 0.5", "show");
        Assert.Contains("note: the button is off", output);
        Assert.DoesNotContain("UILevelInfo", output);
        Assert.Null(Object.FindObjectOfType<UILevelInfo>());
    }

    [Fact]
    public void LevelInfoShowsTargetsAndItemsThenCloseHidesItAndPlayLoadsThePlayScene()
    {
        Game.LevelInfo(10);
        string info = Game.Run("show");
        Assert.Contains(Info + "Text \"10\"", info);
        // Splitting on the label and subtracting one counts its occurrences: level 10 shows two
        // targets at 15 each.
        Assert.Equal(2, info.Split(Info + "TargetContainer/TargetItem(Clone)/Text \"15\"").Length - 1);
        foreach (string item in new[] { "ItemColRow", "ItemBomb", "ItemSame" })
        {
            Assert.Contains(Items + item + "/ImageItem [on]", info);
            Assert.Contains(Items + item + "/ImageNumber/Text \"0\"", info);
        }
        // The wait lets the close finish before the next dump.
        Game.Run("click " + Info + "ButtonClose", "wait 1");
        Assert.DoesNotContain("UILevelInfo", Game.Run("show"));

        // level 1 lists no items: all three stay locked
        string level1 = Game.Run("click UISelectLevel/LevelGroup/Level1", "wait 0.5", "show");
        Assert.Contains(Info + "Text \"1\"", level1);
        Assert.DoesNotContain("ImageItem", level1);
        Assert.Contains("scene: Play", Game.Run("click " + Info + "ButtonPlay", "wait 1", "show"));
    }

    [Fact]
    public void TogglingAPreGameItemTwiceDeselectsIt()
    {
        // The callback edits saved data before the panel is built, so the column/row slot starts
        // at 1.
        Game.LevelInfo(10, data => data.GameBeforeItemColRowBreaker = 1);
        // This reference is checked after each click, so the test relies on the selection list
        // being changed in place; it holds slot indices, column/row being 0.
        var selected = Data.tempData.magicSelectList;

        string once = Game.Run("click " + Items + "ItemColRow/ImageItem", "show");
        Assert.Equal(new[] { 0 }, selected);
        // While selected, the slot's count label is hidden; deselecting shows the unchanged count
        // again.
        Assert.DoesNotContain(Items + "ItemColRow/ImageNumber/Text", once);

        string twice = Game.Run("click " + Items + "ItemColRow/ImageItem", "show");
        Assert.Empty(selected);
        Assert.Contains(Items + "ItemColRow/ImageNumber/Text \"1\"", twice);
    }

    [Fact]
    public void AnItemAtZeroOpensItsPurchaseWhichTakesTheCoins()
    {
        Game.LevelInfo(10);
        string offer = Game.Run("click " + Items + "ItemBomb/ImageItem", "show");
        Assert.Contains(Buy + "ItemBomb/Text", offer);
        Assert.DoesNotContain(Buy + "ItemColRow", offer);
        Assert.Contains(Buy + "Price/Text \"" + Price.GameBeforeItemBomb + "\"", offer);

        // Buying takes the price from the starting 1000 coins, adds one to the count, reports the
        // prop to the phone and closes the panel.
        Game.Run("click " + Buy + "ButtonBuy");
        string bought = Game.Run("show");
        Assert.Equal(1000 - Price.GameBeforeItemBomb, Data.CoinCount);
        Assert.Equal(1, Data.GameBeforeItemBombBreaker);
        Assert.True(Called("BuyProp " + Configure.PROP_PRE_BOMB));
        Assert.DoesNotContain("UIBuyGameBeforeItem", bought);
        Assert.Contains(Items + "ItemBomb/ImageNumber/Text \"1\"", bought);
    }

    [Fact]
    public void APurchaseWithTooFewCoinsOpensTheStoreAndTakesNothing()
    {
        Game.LevelInfo(10, data => data.CoinCount = Price.GameBeforeItemRainbow - 1);
        string output = Game.Run("click " + Items + "ItemSame/ImageItem", "click " + Buy + "ButtonBuy", "show");
        // With one coin too few, Buy opens the store and neither coins nor count change.
        Assert.Contains(Store + "ButtonClose [on]", output);
        Assert.Equal(Price.GameBeforeItemRainbow - 1, Data.CoinCount);
        Assert.Equal(0, Data.GameBeforeItemRainbow);
    }

    [Fact]
    public void StoreShowsTheCoinsSendsAPackToThePhoneAndHasNoFreeCoins()
    {
        // The test relies on 100 coins being below the column/row item's price, so Buy opens the
        // store.
        Game.LevelInfo(10, data => data.CoinCount = 100);
        string store = Game.Run("click " + Items + "ItemColRow/ImageItem", "click " + Buy + "ButtonBuy", "show");
        Assert.Contains(Store + "GameObject/Text \"100\"", store);
        Assert.Contains(Store + "NoAds/Button [off]", store);

        // The off NoAds button does nothing; the second pack goes to the phone as coin_3000, and
        // the balance does not change within the test.
        Game.Run("click " + Store + "NoAds/Button", "click " + Store + "StoreItem2/Button");
        Assert.True(Called("Buy coin_3000"));
        Assert.DoesNotContain("Use video_store", AndroidSDKManager.Instance.calls);
        Assert.Equal(100, Data.CoinCount);
        Game.Run("click " + Store + "ButtonClose");
        Assert.DoesNotContain("UIStore", Game.Run("show"));
    }

    [Fact]
    public void CoinsProgressAndItemCountsSurviveARestart()
    {
        Game.LevelInfo(10);
        Game.Run("click " + Items + "ItemSame/ImageItem", "click " + Buy + "ButtonBuy");
        // Restarting from the save directory reloads coins, counts and progress from what was
        // written.
        Host.Start(Host.SaveDir);
        Assert.Equal(1000 - Price.GameBeforeItemRainbow, Data.CoinCount);
        Assert.Equal(1, Data.GameBeforeItemRainbow);
        // Wait for the splash to load, then start: progress for level 10 still opens level 10 and
        // nothing later.
        string select = Game.Run("wait 1", "click UISplash/Panel/ButtonStart", "show");
        Assert.Contains("UISelectLevel/LevelGroup/Level10 [on]", select);
        Assert.Contains("UISelectLevel/LevelGroup/Level11 [off]", select);
    }
}
