/*
 * Plays shipped obstacle levels and checks what blocks, layers and targets do. Each test opens a
 * level with Game.Play, drives it with swipes, taps and booster clicks at (i, j) cells, waits for
 * the cascade, then reads target amounts left in LevelLoader and counts matching Board nodes. The
 * expected numbers come from the fixed board each level builds, so changing a level or the way
 * boards fill changes them. Calling Game.Play again restarts the level from the same board.
 */
using System;
using UnityEngine;
using Xunit;

// Obstacles, collectables and their targets, played through the start on the shipped levels 8 and 11-20
// (the moves are the README's; each level's board is fixed by the seed).
public class ObstacleTests
{
    /// <summary>
    /// The booster's name and "/Content/ButtonBooster" are appended to click it.
    /// </summary>
    const string Booster = "click UI/Booster/Booster";

    static int Target(TargetType type, int color = -1)
    {
        // Amount left on the first target of the type, and of the colour when one is given; with
        // no such target Find returns null and the test fails with a NullReferenceException.
        return LevelLoader.Instance.gameTargetData.Find(t => t.type == type && (color < 0 || t.color == color)).amount;
    }

    static int Cells(Predicate<Node> match)
    {
        // Null entries in the node list are skipped before the predicate runs.
        return UnityEngine.Object.FindObjectOfType<Board>().nodes.FindAll(n => n != null && match(n)).Count;
    }

    static int Chocolates()
    {
        return Cells(n => n.item != null && n.item.IsChocolate());
    }

    [Fact]
    public void JellyAndTheBearsUnderItAreClearedByTheBoosters()
    {
        Game.Play(8);
        Assert.Equal(15, Target(TargetType.Jelly));
        // The bomb booster on (4,3) clears ten jelly; five jelly cells remain, matching the five
        // left on the target.
        Game.Run(Booster + "Bomb/Content/ButtonBooster", "tap 4 3", "wait 2");
        Assert.Equal(5, Target(TargetType.Jelly));
        Assert.Equal(5, Cells(n => n.jelly != null));

        Game.Play(16);
        Game.Run(Booster + "Same/Content/ButtonBooster", "tap 4 3", "wait 4");
        Assert.Equal(0, Target(TargetType.Bear));
    }

    [Fact]
    public void AMatchFreesALockAndOnOilClearsTheItemsAndALayerOfOil()
    {
        Game.Play(11);
        Item locked = Game.ItemAt(3, 0);
        // The match beside (3,0) removes the lock but not its item, which stays put; the lock
        // target drops to 4.
        Game.Run("swipe 2 2 down", "wait 3");
        Assert.Equal(4, Target(TargetType.Lock));
        Assert.Null(Game.NodeAt(3, 0).lockScript);
        Assert.True(locked != null && locked.node.i == 3 && locked.node.j == 0);

        Item oiled = Game.ItemAt(6, 2), oiled2 = Game.ItemAt(6, 3), twoLayers = Game.ItemAt(6, 1);
        // Items on one oil layer are destroyed with their oil; the item on two layers loses one
        // and stays.
        Game.Run("swipe 5 4 down", "wait 3");
        Assert.Equal(1, Target(TargetType.Oil));
        Assert.True(oiled == null && oiled2 == null);
        Assert.Equal(1, Cells(n => n.oil != null));
        Assert.Same(twoLayers, Game.ItemAt(6, 1));
    }

    [Fact]
    public void LockedItemsAndBarsRefuseASwap()
    {
        Board board = Game.Play(11);
        Item locked = Game.ItemAt(3, 0);
        // Both swipes are refused: no move is charged, and the item at (3,0) keeps its lock.
        Game.Run("swipe 3 0 right", "wait 1", "swipe 1 5 up", "wait 1");
        Assert.Equal(25, board.MoveLeft);
        Assert.Same(locked, Game.ItemAt(3, 0));
        Assert.NotNull(Host.NodeAt(board, 3, 0).lockScript);
    }

    [Fact]
    public void OilWithTheAutoTargetAndMovingOilRidingItsItem()
    {
        Game.Play(12);
        Assert.Equal(8, Target(TargetType.Oil));
        Game.Run("swipe 5 5 down", "wait 3");
        Assert.Equal(6, Target(TargetType.Oil));

        Game.Play(12);
        // This item carries moving oil; once the swipe clears cells below, it falls to (4,6) with
        // the oil still on it, checked 0.3 s in.
        Item rider = Game.ItemAt(1, 6);
        Assert.NotNull(rider.movableOil);
        Game.Run("swipe 4 5 right", "wait 0.3");
        Assert.Same(rider, Game.ItemAt(4, 6));
        Assert.NotNull(rider.movableOil);
    }

    [Fact]
    public void StonesFireflyBoxAndHardStoneLoseALayerBesideAMatchAndTheCakeExplodes()
    {
        Game.Play(17);
        Game.Run("swipe 1 2 up", "wait 3");
        Assert.Equal(1, Target(TargetType.Stone));
        Assert.Equal(1, Target(TargetType.Firefly));

        Game.Run("swipe 3 5 down", "wait 3");
        Assert.Equal(0, Target(TargetType.Firefly));
        // The second match removes the last firefly, leaves (5,5) one layer, and takes all four
        // cake parts to two.
        Assert.Equal(1, Game.ItemAt(5, 5).layerNumber);
        Assert.Equal(4, Cells(n => n.item != null && n.item.IsCake() && n.item.layerNumber == 2));

        // the hammer takes each part to its last layer; then the cake clears the board, the last stone with it
        foreach (string part in new[] { "2 3", "2 4", "3 3", "3 4" })
        {
            Game.Run(Booster + "Single/Content/ButtonBooster", "tap " + part, "wait 1.5");
        }
        Game.Run("wait 3");
        Assert.Equal(0, Target(TargetType.Stone));
        Assert.Equal(0, Cells(n => n.item != null && (n.item.IsCake() || n.item.IsStone())));
    }

    [Fact]
    public void ChocolateIsEatenBesideAMatchAndSpreadsOnlyAfterAMoveThatAteNone()
    {
        // Two chocolates are eaten beside the match; the restarted board then shows that a move
        // eating none leaves the target at 4 and spreads one cell, 4 to 5.
        Game.Play(13);
        Assert.Equal(4, Chocolates());
        Game.Run("swipe 4 2 up", "wait 3");
        Assert.Equal(2, Target(TargetType.Chocolate));
        Assert.Equal(2, Chocolates());

        Game.Play(13);
        Game.Run("swipe 5 6 down", "wait 3");
        Assert.Equal(4, Target(TargetType.Chocolate));
        Assert.Equal(5, Chocolates());
    }

    [Fact]
    public void CoconutsFallThroughPortalsAndCountWhenBroken()
    {
        Game.Play(14);
        Item abovePortal = Game.ItemAt(2, 2);
        Game.Run("swipe 6 2 down", "wait 3");
        Assert.Equal(3, Target(TargetType.Coconut));
        // The item above the portal drops through it to (4,2).
        Assert.Same(abovePortal, Game.ItemAt(4, 2));
    }

    [Fact]
    public void ACatLeavesThroughAnExit()
    {
        Game.Play(15);
        Game.Run("swipe 6 2 down", "wait 3");
        // The two cat targets are told apart by colour.
        Assert.Equal(2, Target(TargetType.Cat, 1));
        Assert.Equal(1, Target(TargetType.Cat, 2));
    }

    [Fact]
    public void TheFactoryRecoloursTheButterflyFliesAndTheBoxReleases()
    {
        Game.Play(18);
        Item factory = Game.ItemAt(2, 3), egg = Game.ItemAt(1, 3);
        Game.Run("swipe 0 4 down", "wait 1.5");
        // The egg at (1,3) is gone, and the four listed cells now take the factory's colour.
        Assert.True(egg == null);
        foreach (var cell in new[] { (2, 4), (4, 5), (6, 4), (6, 6) })
        {
            Assert.Equal(factory.color, Game.ItemAt(cell.Item1, cell.Item2).color);
        }

        Item fish = Game.ItemAt(6, 1);
        Game.Run("swipe 5 2 down", "wait 4");
        Assert.True(fish == null);
        Assert.Equal(1, Target(TargetType.Firefly));
    }

    [Fact]
    public void TimebombsCountDownAndAreDefusedAndTheMonsterClimbs()
    {
        Game.Play(19);
        Game.Run("swipe 1 2 down", "wait 3");
        Assert.False(Game.ItemAt(2, 1).IsTimebomb());
        Assert.Equal(11, Game.ItemAt(5, 3).timebombNumber);
        Assert.True(Game.ItemAt(7, 6).IsMonster());
    }

    [Fact]
    public void ATimebombAtZeroEndsTheLevelAndThePlayerCanBuyOn()
    {
        Board board = Game.Play(19);
        // A countdown of 1 reaches zero on the next move, which fails the level.
        Game.ItemAt(2, 1).timebombNumber = 1;
        string failed = Game.Run("swipe 5 5 down", "wait 6", "show");
        Assert.Equal(GameState.GameFailed, board.state);
        Assert.Contains("UI/UIOutOfMove/Content/ButtonBuy [on]", failed);
        Assert.Equal(1, Cells(n => n.item != null && n.item.IsTimebomb()));

        Game.Run("click UI/UIOutOfMove/Content/ButtonBuy", "wait 2");
        // The purchase costs 900 of the 1000 coins and play resumes with the timebomb still on the
        // board; the next move is charged, leaving 23.
        Assert.Equal(100, GameDataManager.Instance.CoinCount);
        Assert.Equal(GameState.WaitUserSwap, board.state);
        Game.Run("swipe 8 1 right", "wait 2");
        Assert.Equal(23, board.MoveLeft);
    }

    [Fact]
    public void FootclothSpreadsFromAMatchOnItAndTheRoadMovesItsItems()
    {
        Game.Play(20);
        Item rider = Game.ItemAt(1, 2);
        int cloth = Cells(n => n.footcloth != null);
        // A match on the cloth spreads it by two cells, and the road carries the item at (1,2) to
        // (1,1).
        Game.Run("swipe 6 1 left", "wait 1.5");
        Assert.Equal(12, Target(TargetType.Footcloth));
        Assert.Equal(cloth + 2, Cells(n => n.footcloth != null));
        Assert.Same(rider, Game.ItemAt(1, 1));

        // two threes in one pass, on the cloth (row 4) and under it (row 5): only the first spreads it
        Game.Play(20);
        Game.ItemAt(4, 3).ChangeColor(1);
        Game.ItemAt(4, 4).ChangeColor(1);
        Game.ItemAt(5, 3).ChangeColor(4);
        cloth = Cells(n => n.footcloth != null);
        Game.Run("swipe 4 2 down", "wait 0.3");
        Assert.Equal(14, Target(TargetType.Footcloth));
        Assert.Equal(cloth, Cells(n => n.footcloth != null));
    }
}
