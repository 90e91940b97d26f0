using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tutorial overlay (UINewbieHelp) that levels with `help` start with, played through the start.
public class TutorialTests
{
    static Vector3 Hand(Board board)
    {
        return board.newbieHelpUI.transform.Find("help_hand").position;
    }

    static string Layer(int row, int col)
    {
        return LayerMask.LayerToName(Game.NodeAt(row, col).gameObject.layer);
    }

    // Level 2: dims the screen, raises the help_screen nodes, shows help_line, moves the hand from (3,3) to (4,3);
    // only that swap is taken, and it closes the overlay and puts the board back.
    [Fact]
    public void SwapHelpAllowsOnlyTheHelpedSwapWhichClosesTheOverlay()
    {
        Board board = Game.Play(2);
        UINewbieHelp help = board.newbieHelpUI;
        Assert.True(help.gameObject.activeSelf);
        Assert.Equal(0.8f, help.GetComponent<Image>().color.a, 2);
        Assert.NotNull(EngineLoop.FindByPath("help_line(Clone)"));
        Assert.Contains("UI/UINewbieHelp [on]", Game.Run("show"));
        Assert.Equal("UI", Layer(3, 3));
        Assert.Equal("UI", Layer(4, 1));
        Assert.Equal("Default", Layer(5, 3));
        SpriteRenderer tile = Host.NodeAt(board, 4, 3).GetComponentInChildren<Tile>().GetComponent<SpriteRenderer>();
        Assert.Equal("UI", tile.sortingLayerName);
        Assert.Equal(30, tile.sortingOrder);

        Vector3 up = Host.NodeAt(board, 3, 3).transform.position;
        Vector3 down = Host.NodeAt(board, 4, 3).transform.position;
        Vector3 hand = Hand(board);
        Assert.Equal(up.x, hand.x, 3);
        Assert.InRange(hand.y, down.y, up.y);
        Game.Run("wait 0.25");
        Assert.NotEqual(hand.y, Hand(board).y, 3);

        // another swap that makes a three (row 1) is refused while the overlay is up
        Game.Run("swipe 2 4 up", "wait 0.5");
        Assert.Equal(20, board.MoveLeft);
        Assert.True(help.gameObject.activeSelf);

        Game.Run("swipe 3 3 down");
        Assert.Equal(19, board.MoveLeft);
        Game.Run("wait 1");
        Assert.False(help.gameObject.activeSelf);
        Assert.Null(EngineLoop.FindByPath("help_line(Clone)"));
        Assert.DoesNotContain("UINewbieHelp", Game.Run("show"));
        Assert.Equal("Default", Layer(3, 3));
        Assert.Equal(0, tile.sortingOrder);

        // the board takes any swap again
        Game.Run("wait 2", "swipe 3 0 up");
        Assert.Equal(18, board.MoveLeft);
    }

    // Level 7: the hammer is raised above the overlay and given free; the overlay waits for it (a tap on the
    // overlay or on the board does nothing), then the hand points at (5,3), whose tap fires the hammer and closes it.
    [Fact]
    public void BoosterHelpGivesTheBoosterAndClosesAfterItsTapOnTheTarget()
    {
        Board board = Game.Play(7, data => data.SingleBoosterCount = 0);
        UINewbieHelp help = board.newbieHelpUI;
        Transform hammer = board.boosterUI.transform.Find("BoosterSingle");

        Assert.True(help.gameObject.activeSelf);
        Assert.Equal(1, GameDataManager.Instance.SingleBoosterCount);
        Assert.Equal(31, hammer.GetComponent<Canvas>().sortingOrder);
        Assert.Equal(hammer.position.x, Hand(board).x, 3);
        Assert.NotNull(EngineLoop.FindByPath("help_hammer(Clone)"));

        Game.Run("click UI/UINewbieHelp", "tap 5 3", "swipe 3 3 down", "wait 1");
        Assert.True(help.gameObject.activeSelf);
        Assert.False(help.clickedMagic);
        Assert.Equal(30, board.MoveLeft);
        Assert.Contains("level 7 targets: Stone: 5", Game.Run("show"));

        Game.Run("click UI/Booster/BoosterSingle/Content/ButtonBooster");
        Assert.True(help.clickedMagic);
        Assert.False(board.boosterUI.inHelp);
        Assert.Equal(BoosterType.SingleDestroy, board.boosterUI.boosterType);
        Assert.Equal(5, hammer.GetComponent<Canvas>().sortingOrder);
        Vector3 target = Host.NodeAt(board, 5, 3).transform.position;
        Assert.Equal(target.x, Hand(board).x, 3);
        Assert.Equal(target.y, Hand(board).y, 3);
        Assert.Equal("UI", Layer(5, 3));
        Game.Run("wait 0.5");
        Assert.Null(EngineLoop.FindByPath("help_hammer(Clone)"));

        // only the target node takes the booster
        Game.Run("tap 2 1");
        Assert.Equal(1, GameDataManager.Instance.SingleBoosterCount);
        Game.Run("tap 5 3", "wait 2");
        string screen = Game.Run("show");
        Assert.Contains("level 7 targets: Stone: 4", screen);
        Assert.Equal(0, GameDataManager.Instance.SingleBoosterCount);
        Assert.False(help.gameObject.activeSelf);
        Assert.DoesNotContain("UINewbieHelp", screen);
        Assert.Equal("Default", Layer(5, 3));
        Assert.Equal(BoosterType.None, board.boosterUI.boosterType);

        // the same help on a level without a help image
        Game.LevelInfo(7);
        LevelLoader.Instance.helpImage = "";
        Game.Run("click UIManager/UILevelInfo/Content/ButtonPlay", "wait 1.5", "click UI/Booster/BoosterSingle/Content/ButtonBooster", "tap 5 3", "wait 2");
        Assert.Contains("level 7 targets: Stone: 4", Game.Run("show"));
        Assert.False(UnityEngine.Object.FindObjectOfType<Board>().newbieHelpUI.gameObject.activeSelf);
    }

    // Level 16 (same help at (4,3)): another booster picked (the hammer) takes no tap and leaves the overlay up;
    // the helped one then fires there.
    [Fact]
    public void BoosterHelpRefusesAnotherBooster()
    {
        Board board = Game.Play(16);
        Game.Run("click UI/Booster/BoosterSingle/Content/ButtonBooster", "tap 4 3", "wait 2");
        Assert.Equal(5, GameDataManager.Instance.SingleBoosterCount);
        Assert.True(board.newbieHelpUI.gameObject.activeSelf);
        Assert.Contains("Bear c99: 2", Game.Run("show"));

        Game.Run("click UI/Booster/BoosterSame/Content/ButtonBooster", "tap 4 3", "wait 3");
        Assert.Equal(4, GameDataManager.Instance.SameBoosterCount);
        Assert.False(board.newbieHelpUI.gameObject.activeSelf);
        Assert.Contains("Bear c99: 0", Game.Run("show"));
    }
}
