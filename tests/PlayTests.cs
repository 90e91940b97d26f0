/*
 * Plays level 1, plus levels 10 and 14, to check the board's rules: building without matches,
 * swaps, cascades, targets, win and loss, buying moves and time, hints, shuffling and pause. Tests
 * drive the game with Game.Run and read the Board, LevelLoader's targets, GameDataManager and the
 * show dump. Board.swapLock and board.state show when a cascade or a panel is pending, and the
 * waits are sized to let them finish.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Playing a level through the start: the board, swaps, cascades, win, loss, hints and shuffle, pause.
public class PlayTests
{
    const string Out = "UI/UIOutOfMove/Content/";
    const string Pause = "UI/UIPause/Content/";

    /// <summary>
    /// Amount left on the first target of that colour; level 1's colour 1 target starts at 10.
    /// </summary>
    static int Target(int color) => LevelLoader.Instance.gameTargetData.Find(t => t.color == color).amount;

    /// <summary>
    /// Nodes that can hold an item but have none, or whose item is still dropping; the list is
    /// empty once every refill has landed.
    /// </summary>
    static List<Node> Empty(Board board) => board.nodes.FindAll(n => n != null && n.CanStoreItem() && (n.item == null || n.item.dropping));

    // three of a colour in a row or column
    static bool HasMatch(Board board)
    {
        // Checking only rightward and downward triples from each node covers every line of three;
        // items with colour 0 or below never start one.
        return board.nodes.Exists(n => n.item != null && n.item.color > 0 && (Same(n, n.RightNeighbor(), n.RightNeighbor()?.RightNeighbor())
            || Same(n, n.BottomNeighbor(), n.BottomNeighbor()?.BottomNeighbor())));
    }

    static bool Same(Node a, Node b, Node c) => b?.item != null && c?.item != null && a.item.color == b.item.color && a.item.color == c.item.color;

    // colours along the diagonals: no swap makes a match
    static void NoMoves(Board board)
    {
        // Colour (i + j) % 5 + 1 makes each row and column step through 1 to 5: row 0 reads 1 2 3
        // 4 5 1 2, row 1 2 3 4 5 1 2 3. Every node's item is touched, so this suits only a board
        // with no holes, like level 1's.
        board.nodes.ForEach(n => n.item.ChangeColor((n.i + n.j) % 5 + 1));
    }

    [Fact]
    public void TheBoardIsBuiltFromTheLevelWithoutMatchesAndThePanelsShowItsTargetsAndMoves()
    {
        Board board = Game.Play(1);
        string screen = Game.Run("show");
        Assert.Contains("board 7x7", screen);
        Assert.Contains("UI/UITop/Content/Moves/Text \"20\"", screen);
        Assert.Contains("UI/UITarget/Content/Targets/Target0/Text \"10\"", screen);
        Assert.Equal(49, board.nodes.FindAll(n => n.item != null && n.item.IsCookie()).Count);
        Assert.False(HasMatch(board));
        Assert.Equal(GameState.WaitUserSwap, board.state);
    }

    [Fact]
    public void ASwapThatMatchesCostsAMoveAndLocksTheBoardUntilTheCascadeEnds()
    {
        Board board = Game.Play(1);
        Item moved = Game.ItemAt(4, 5), other = Game.ItemAt(5, 1);
        Game.Run("swipe 4 5 right");
        Assert.Same(moved, Game.ItemAt(4, 6));
        // The swap happens at once and is charged, and swapLock holds while the cascade runs.
        Assert.True(board.swapLock);
        Assert.Equal(19, board.MoveLeft);
        // a second swap while the cascade runs is refused (seed 1: (5,1) down makes three of colour 5, away from the cascade)
        Game.Run("swipe 5 1 down");
        Assert.Same(other, Game.ItemAt(5, 1));
        Game.Run("wait 3");
        Assert.False(board.swapLock);
        Assert.Contains("Moves/Text \"19\"", Game.Run("show"));
    }

    [Fact]
    public void MatchesClearTheItemsFallAndTheSpawnersRefillWithCombos()
    {
        Board board = Game.Play(1);
        Game.Run("swipe 4 5 right", "wait 0.5");
        // Half a second in, cleared nodes are not yet all refilled.
        Assert.NotEmpty(Empty(board));
        string after = Game.Run("wait 3", "show");
        // seed 1: an L of colour 4 makes a bomb breaker, and the cascades clear three of colour 1
        Assert.Contains("c4B", after);
        Assert.Equal(7, Target(1));
        Assert.Contains("Target0/Text \"7\"", after);
        Assert.Empty(Empty(board));
        Assert.False(HasMatch(board));
    }

    [Fact]
    public void FinishingTheTargetsGivesBonusTimeThenTheWinPanelWhichOpensTheNextLevel()
    {
        Board board = Game.Play(1);
        int coins = GameDataManager.Instance.CoinCount;
        // With the target lowered to 3, the single colour 1 match from (0,1) finishes it and
        // starts bonus time.
        LevelLoader.Instance.gameTargetData[0].amount = 3;
        Game.ItemAt(0, 1).ChangeColor(1);
        Game.Run("swipe 0 1 down", "wait 2");
        Assert.Equal(GameState.BonusTime, board.state);
        string won = Game.Run("wait 20", "show");
        Assert.Equal(GameState.GameWin, board.state);
        Assert.Contains("UI/UIWin/Content/ButtonNext [on]", won);
        Assert.Contains("music music_gaming paused, once music_succ | sound on", won);
        Assert.Equal(2, GameDataManager.Instance.LevelProgress);
        // the bonus pays a coin for each special item it fires (the top panel counts them), the win panel CoinAward.LevelFinish
        int bonus = int.Parse(EngineLoop.FindByPath("UI/UITop/Content/Coin/Text").GetComponent<Text>().text) - coins;
        Assert.True(bonus > 0);
        Assert.Equal(coins + bonus + CoinAward.LevelFinish, GameDataManager.Instance.CoinCount);
        string map = Game.Run("click UI/UIWin/Content/ButtonNext", "wait 1", "show");
        Assert.Contains("scene: LevelSelect", map);
        Assert.Contains("UISelectLevel/LevelGroup/Level2 [on]", map);
    }

    [Fact]
    public void OutOfMovesBuysFiveMovesThenOpensTheStoreWhenCoinsFallShortAndClosingShowsFailed()
    {
        Board board = Game.Play(1);
        // The next swap uses the last move, and the level fails once its cascade ends.
        board.MoveLeft = 1;
        string panel = Game.Run("swipe 4 5 right", "wait 6", "show");
        Assert.Equal(GameState.GameFailed, board.state);
        Assert.Contains(Out + "Price/Text \"900\"", panel);

        string bought = Game.Run("click " + Out + "ButtonBuy", "wait 1", "show");
        Assert.Contains("moves left: 5", bought);
        Assert.DoesNotContain(Out + "Price", bought);
        // 1000 starting coins minus the 900 for five moves.
        Assert.Equal(100, GameDataManager.Instance.CoinCount);
        Game.Run("swipe 3 6 left", "wait 3");
        Assert.Equal(4, board.MoveLeft);

        // the last move spent: the check after it fails the level again
        board.MoveLeft = 0;
        string again = Game.Run("wait 4", "show");
        // The second offer costs 1200, which 100 coins cannot pay, so Buy opens the store.
        Assert.Contains(Out + "Price/Text \"1200\"", again);
        Assert.Contains("UIManager/UIStore/Content/ButtonClose", Game.Run("click " + Out + "ButtonBuy", "wait 1", "show"));
        // Closing the store and then the out-of-moves panel shows the failed panel; quitting it
        // returns to level select with coins unchanged.
        Game.Run("click UIManager/UIStore/Content/ButtonClose", "wait 1", "click " + Out + "ButtonClose", "wait 2");
        string map = Game.Run("click UI/UIFailed/Content/ButtonQuit", "wait 1", "show");
        Assert.Contains("scene: LevelSelect", map);
        Assert.Equal(100, GameDataManager.Instance.CoinCount);
    }

    [Fact]
    public void TimeRunsOutInTimeModeAndEachPurchaseOfTwentySecondsCostsMore()
    {
        Board board = Game.Play(10);
        Assert.Contains("UI/UITop/Content/Time/Text \"1:29\"", Game.Run("show"));
        GameDataManager.Instance.CoinCount = 6000;
        // Three seconds run out within the six-second wait. Each purchase adds 20 seconds at a
        // price 300 above the last, so 6000 coins cover all three, and TimeLeft 1 makes the next
        // round run out too.
        board.TimeLeft = 3;
        foreach (int cost in new[] { 900, 1200, 1500 })
        {
            Assert.Contains(Out + "Price/Text \"" + cost + "\"", Game.Run("wait 6", "show"));
            Assert.Equal(GameState.GameFailed, board.state);
            int coins = GameDataManager.Instance.CoinCount;
            Assert.Contains("time left: 20 s", Game.Run("click " + Out + "ButtonBuy", "wait 0.5", "show"));
            Assert.Equal(coins - cost, GameDataManager.Instance.CoinCount);
            board.TimeLeft = 1;
        }
    }

    [Fact]
    public void AnIdleBoardHintsAMoveAndABoardWithoutMovesIsShuffledTheSecondTimeWithABomb()
    {
        Board board = Game.Play(1);
        // Eight idle seconds start the hint, with three items playing HintShake.
        Game.Run("wait 8");
        List<Node> hinted = board.nodes.FindAll(n => n.item.GetComponent<Animator>() is Animator a && a.isPlaying && a.lastState == "HintShake");
        Assert.Equal(3, hinted.Count);

        NoMoves(board);
        // On a board without moves, FindMatches starts the shuffle: the tip shows, and the state
        // stays NoMatchesRegenerate until it ends. The first shuffle adds no special item.
        board.FindMatches();
        Assert.Contains("UI/UITipWord/Content/Text \"shuffing\"", Game.Run("wait 1.5", "show"));
        Assert.Equal(GameState.NoMatchesRegenerate, board.state);
        Game.Run("wait 1.5");
        Assert.Equal(GameState.WaitUserSwap, board.state);
        Assert.DoesNotContain(board.nodes, n => n.item.IsBreaker());

        NoMoves(board);
        // The second shuffle adds one colour 1 bomb.
        board.FindMatches();
        Game.Run("wait 3");
        Assert.Single(board.nodes.FindAll(n => n.item.type == ItemType.Cookie1BombBreaker));
    }

    [Fact]
    public void PauseStopsInputTogglesMusicAndSoundAndLeadsBackToTheLevel()
    {
        Board board = Game.Play(1);
        // While paused, the swipe is ignored and moves stay at 20.
        Game.Run("click UI/UIBottom/Content/ButtonPause", "wait 1", "swipe 4 5 right");
        Assert.Equal(20, board.MoveLeft);

        Game.Run("click " + Pause + "ButtonMusicOn", "click " + Pause + "ButtonSoundOn");
        Assert.True(AudioManager.Instance.bgmOff && AudioManager.Instance.soundOff);
        Assert.EndsWith("music_off", EngineLoop.FindByPath(Pause + "ButtonMusicOn").GetComponent<Image>().sprite.name);
        Assert.EndsWith("sound_off", EngineLoop.FindByPath(Pause + "ButtonSoundOn").GetComponent<Image>().sprite.name);
        Game.Run("click " + Pause + "ButtonMusicOn");
        Assert.False(AudioManager.Instance.bgmOff);
        Assert.EndsWith("music_on", EngineLoop.FindByPath(Pause + "ButtonMusicOn").GetComponent<Image>().sprite.name);

        Game.Run("click " + Pause + "ButtonClose", "wait 1", "swipe 4 5 right");
        Assert.Equal(19, board.MoveLeft);

        // Retry returns to level select with level 1's info open, from which Play starts it again.
        string retry = Game.Run("wait 3", "click UI/UIBottom/Content/ButtonPause", "wait 1", "click " + Pause + "ButtonRetry", "wait 1", "show");
        Assert.Contains("scene: LevelSelect", retry);
        Assert.Contains("UIManager/UILevelInfo/Content/Text \"1\"", retry);
        Game.Run("click UIManager/UILevelInfo/Content/ButtonPlay", "wait 1.5", "click UI/UIBottom/Content/ButtonPause", "wait 1");
        // this pause panel was built with the sound off: its button still answers a press once
        Assert.Single(UUIEventListener.Get(EngineLoop.FindByPath(Pause + "ButtonSoundOn")).OnPointDownEvent.GetInvocationList());
        Game.Run("click " + Pause + "ButtonHome", "wait 1");
        string home = Game.Run("show");
        Assert.Contains("scene: LevelSelect", home);
        Assert.DoesNotContain("UILevelInfo", home);
    }

    [Fact]
    public void ASwapWithoutAMatchGoesBackAndCostsNothing()
    {
        Board board = Game.Play(1);
        Item a = Game.ItemAt(0, 0), b = Game.ItemAt(0, 1);
        // A swap without a match is undone: both items go back, with no move charged and no lock
        // held.
        Game.Run("swipe 0 0 right", "wait 1");
        Assert.Same(a, Game.ItemAt(0, 0));
        Assert.Same(b, Game.ItemAt(0, 1));
        Assert.Equal(20, board.MoveLeft);
        Assert.False(board.swapLock);
    }

    [Fact]
    public void AMatchOfThreeCountsDownThatColoursTarget()
    {
        Board board = Game.Play(1);
        // seed 1: (0,1) made colour 1 and swapped down completes row 1: c1 c1 c1
        Game.ItemAt(0, 1).ChangeColor(1);
        Game.Run("swipe 0 1 down", "wait 0.4");
        Assert.Equal(7, Target(1));
    }

    [Fact]
    public void FallingThroughAGapAndRefillingLeaveNoEmptyNode()
    {
        Board board = Game.Play(14);
        // seed 1: five of colour 5 in row 7 clear cells below the gap, which fill through the portals
        Game.Run("swipe 6 2 down", "wait 0.4");
        // After 0.4 s cells are still empty; by 4 s all are refilled and one move is charged.
        Assert.NotEmpty(Empty(board));
        Game.Run("wait 4");
        Assert.Empty(Empty(board));
        Assert.Equal(24, board.MoveLeft);
    }
}
