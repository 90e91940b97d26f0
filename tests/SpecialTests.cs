using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Special items through the start (the README lists the levels): making them, firing them, swapping two together, the booster bar,
// the pre-game items and bonus time; then the rules they rest on.
public class SpecialTests
{
    const string Bar = "UI/Booster/";
    static GameDataManager Data => GameDataManager.Instance;
    static Board board;

    static Board Play(int level)
    {
        return board = Game.Play(level);
    }

    static List<Item> Items(Func<Item, bool> where)
    {
        return board.nodes.Where(n => n != null && n.item != null && where(n.item)).Select(n => n.item).ToList();
    }

    // past a booster's animation, then until the cascade has ended
    static void Settle()
    {
        Game.Run("wait 1.5");
        for (int n = 0; n < 100 && board.swapLock; n++)
        {
            Game.Run("wait 0.1");
        }
    }

    // every one destroyed (Unity's null)
    static void AssertGone(List<Item> items)
    {
        Assert.NotEmpty(items);
        Assert.All(items, it => Assert.True(it == null, it == null ? "" : it.type + " at " + it.node.i + "," + it.node.j));
    }

    // Five in a line makes a rainbow in its middle, an L a bomb at its corner (four: see the direction rule below).
    [Fact]
    public void FiveInALineMakesARainbowAndAnLABomb()
    {
        Play(4);
        Game.Run("swipe 1 2 down", "wait 0.5");
        Assert.True(Game.ItemAt(2, 2).IsCookieRainbow());

        Play(3);
        Game.Run("swipe 5 2 right", "wait 0.3");
        Assert.Equal(ItemType.Cookie5BombBreaker, Game.ItemAt(5, 3).type);
        Assert.Single(Items(it => it.IsBombBreaker()));
    }

    // Level 5: a matched column breaker clears its column, a matched bomb the 3x3 around it.
    [Fact]
    public void MatchedBreakerClearsItsColumnAndABombItsSquare()
    {
        Play(5);
        var column = Items(it => it.node.j == 8 && it.node.i != 5); // (5,8) is swapped out
        Game.Run("swipe 5 7 right", "wait 1");
        AssertGone(column);

        Play(5);
        var square = Items(it => Math.Abs(it.node.i - 7) <= 1 && Math.Abs(it.node.j - 1) <= 1);
        Game.Run("swipe 8 2 up", "wait 1");
        AssertGone(square);

        // level 3: a bomb of the cookie target's colour counts for that target and the bomb target
        Play(3);
        Game.ItemAt(1, 3).ChangeType(ItemType.Cookie3BombBreaker);
        Assert.Contains("level 3 targets: Cookie c3: 7, Bomb c99: 1", Game.Run("swipe 2 5 up", "wait 0.5", "show"));
    }

    // Level 5: a rainbow swapped with a colour clears that colour; one hit by a row breaker picks a colour itself.
    [Fact]
    public void RainbowClearsTheColourItIsSwappedWithOrOneItPicksWhenHit()
    {
        Play(5);
        var ones = Items(it => it.color == 1);
        Game.Run("swipe 4 4 right", "wait 3");
        AssertGone(ones);

        Play(5);
        Item rainbow = Game.ItemAt(1, 6);
        var row = Items(it => it.node.i == 1 && it.node.j != 2); // (1,2) is swapped out
        var byColour = Items(it => it.IsCookie()).GroupBy(it => it.color).ToList();
        Game.Run("swipe 0 2 down");
        bool hit = false;
        for (int n = 0; n < 40 && !hit; n++)
        {
            hit = board.dictEffectItem.Values.Any(effect => effect != null);
            Game.Run("wait 0.05");
        }
        Assert.True(hit); // the hit effects are kept, to be let go before their items are destroyed
        Game.Run("wait 3");
        AssertGone(row);
        Assert.True(rainbow == null);
        Assert.Contains(byColour, g => g.All(it => it == null));
    }

    // Level 6: rainbow + row breaker turns that colour into row breakers and fires them; rainbow + bomb likewise
    // into bombs; two rainbows clear the board.
    [Fact]
    public void RainbowPairsFireTheirCombinedEffects()
    {
        Play(6);
        var twos = Items(it => it.IsCookie() && it.color == 2);
        Game.Run("swipe 1 1 right");
        for (int n = 0; n < 100 && twos.Any(it => it != null && it.IsCookie()); n++)
        {
            Game.Run("wait 0.05");
        }
        Assert.All(twos, it => Assert.True(it == null || it.type == ItemType.Cookie2RowBreaker));
        Assert.True(twos.Count(it => it != null) > twos.Count / 2);
        Game.Run("wait 4");
        AssertGone(twos);

        Play(6);
        var threes = Items(it => it.IsCookie() && it.color == 3);
        Game.Run("swipe 7 6 right", "wait 0.1");
        Assert.All(threes, it => Assert.Equal(ItemType.Cookie3BombBreaker, it.type));
        Game.Run("wait 3");
        AssertGone(threes);

        Play(6);
        var all = Items(it => true);
        Game.Run("swipe 4 4 right", "wait 2.5");
        Assert.True(all.Count(it => it == null) > all.Count * 9 / 10);
    }

    // Level 9: row + column breaker clear their row and column, bomb + breaker three rows and three columns,
    // two bombs the whole board.
    [Fact]
    public void BreakerAndBombPairsFireTheirCombinedEffects()
    {
        Play(9);
        var cross = Items(it => it.node.i == 1 || it.node.j == 1);
        Game.Run("swipe 1 1 right", "wait 0.5");
        AssertGone(cross);

        Play(9);
        var bigCross = Items(it => Math.Abs(it.node.i - 4) <= 1 || Math.Abs(it.node.j - 5) <= 1);
        Game.Run("swipe 4 4 right", "wait 1.2");
        AssertGone(bigCross);

        Play(9);
        var all = Items(it => true);
        Game.Run("swipe 7 6 right", "wait 3");
        AssertGone(all);
    }

    // Level 17 opens all three boosters: each one picked on the bar and then tapped fires on that item, costs one
    // booster and no move.
    [Fact]
    public void BoostersPickedOnTheBarFireOnTheTappedItem()
    {
        Play(17);
        Item hammered = Game.ItemAt(6, 0);
        Game.Run("click " + Bar + "BoosterSingle/Content/ButtonBooster", "tap 6 0");
        Settle();
        Assert.True(hammered == null);
        Assert.Equal(4, Data.SingleBoosterCount);

        var diamond = Items(it => Math.Abs(it.node.i - 4) + Math.Abs(it.node.j - 3) <= 2 && it.IsCookie());
        Game.Run("click " + Bar + "BoosterBomb/Content/ButtonBooster", "tap 4 3");
        Settle();
        AssertGone(diamond);
        Assert.Equal(4, Data.BombBoosterCount);

        var fives = Items(it => it.color == 5);
        Game.Run("click " + Bar + "BoosterSame/Content/ButtonBooster", "tap " + fives[0].node.i + " " + fives[0].node.j);
        Settle();
        AssertGone(fives);
        Assert.Equal(4, Data.SameBoosterCount);
        Assert.Equal(25, board.MoveLeft);
        Assert.Contains(Bar + "BoosterSame/Content/Button/Text \"4\"", Game.Run("show"));
    }

    // Level 10 lists all three pre-game items: chosen in its info, each is placed on the board and its count drops.
    [Fact]
    public void ChosenPreGameItemsArePlacedOnTheBoardAndTheirCountsDrop()
    {
        Game.LevelInfo(10, data => data.GameBeforeItemColRowBreaker = data.GameBeforeItemBombBreaker = data.GameBeforeItemRainbow = 2);
        const string items = "UIManager/UILevelInfo/Content/SpecialItemContainer/";
        Game.Run("click " + items + "ItemColRow/ImageItem", "click " + items + "ItemBomb/ImageItem", "click " + items + "ItemSame/ImageItem",
            "click UIManager/UILevelInfo/Content/ButtonPlay", "wait 1");
        board = UnityEngine.Object.FindObjectOfType<Board>();
        Assert.Single(Items(it => it.IsColOrRowBreaker()));
        Assert.Single(Items(it => it.IsBombBreaker()));
        Assert.Single(Items(it => it.IsCookieRainbow()));
        Assert.Contains("pre-game col/row 1, bomb 1, rainbow 1", Game.Run("show"));
    }

    // Level 6: the two rainbows win; each move left turns a cookie into a breaker, then every special fires and
    // coins fly to the top panel.
    [Fact]
    public void BonusTimeTurnsTheMovesLeftIntoBreakersAndFiresThemForCoins()
    {
        Play(6);
        int coins = Data.CoinCount;
        Game.Run("swipe 4 4 right", "wait 6");
        Assert.Equal(GameState.BonusTime, board.state);
        for (int n = 0; n < 100 && board.MoveLeft > 0; n++)
        {
            Game.Run("wait 0.1");
        }
        Assert.Equal(0, board.MoveLeft);
        Assert.True(Items(it => it.IsColOrRowBreaker()).Count > 15);
        Game.Run("wait 4");
        Assert.True(Data.CoinCount > coins);
        Assert.Contains("UI/UITop/Content/Coin/Text \"" + Data.CoinCount + "\"", Game.Run("show"));
    }

    // The rules.

    // A horizontal four (level 2) gives a column breaker, where the moved cookie went; a vertical four (level 4,
    // column 6) a row breaker.
    [Fact]
    public void BreakerDirectionFollowsTheLineItCameFrom()
    {
        Play(2);
        Game.Run("swipe 3 3 down", "wait 0.5");
        Assert.Equal(ItemType.Cookie5ColumnBreaker, Game.ItemAt(4, 3).type);

        Play(4);
        Game.Run("swipe 1 2 down", "wait 7", "swipe 5 5 right", "wait 0.5");
        Assert.Equal(ItemType.Cookie5RowBreaker, Game.ItemAt(5, 6).type);
    }

    // A booster at 0 opens the buy panel instead of being picked, so a tap fires nothing; Buy there takes the price
    // for 3, and with too few coins opens the store instead.
    [Fact]
    public void BoosterAtZeroOpensTheBuyPanelAndDoesNotFire()
    {
        const string buy = "UI/UIBuyProps/Content/";
        Play(9);
        Data.SingleBoosterCount = 0;
        Data.BombBoosterCount = 0;
        Item item = Game.ItemAt(5, 3);
        Assert.Contains(buy + "Price/Text \"400\"", Game.Run("click " + Bar + "BoosterSingle/Content/ButtonBooster", "wait 1", "show"));
        Game.Run("click " + buy + "ButtonClose", "wait 1", "tap 5 3", "wait 1");
        Assert.Equal(BoosterType.None, board.boosterUI.boosterType);
        Assert.Same(item, Game.ItemAt(5, 3));

        Game.Run("click " + Bar + "BoosterSingle/Content/ButtonBooster", "wait 1", "click " + buy + "ButtonBuy");
        Assert.Equal(3, Data.SingleBoosterCount);
        Assert.Equal(600, Data.CoinCount);

        Data.CoinCount = 100;
        Game.Run("click " + buy + "ButtonClose", "wait 1", "click " + Bar + "BoosterBomb/Content/ButtonBooster", "wait 1",
            "click " + buy + "ButtonBuy");
        Assert.Equal(0, Data.BombBoosterCount);
        Assert.NotNull(EngineLoop.FindByPath("UIManager/UIStore"));
    }

    // Level 9 opens the hammer and the bomb only: the same-colour booster shows its lock and does nothing.
    [Fact]
    public void LockedBoosterDoesNothing()
    {
        Play(9);
        Item item = Game.ItemAt(5, 3);
        string screen = Game.Run("click " + Bar + "BoosterSame/Content/ButtonBooster", "tap 5 3", "wait 1", "show");
        Assert.Equal(BoosterType.None, board.boosterUI.boosterType);
        Assert.Same(item, Game.ItemAt(5, 3));
        Assert.Equal(5, Data.SameBoosterCount);
        Assert.DoesNotContain(Bar + "BoosterSame/Content/Button ", screen);
        Assert.DoesNotContain("UIBuyProps", screen);
    }
}
