// Normal and Ready name the same state as WaitUserSwap: the board waits for the player's move.
public enum GameState
{
    wait = 0,
    WaitUserSwap,
    Normal = WaitUserSwap,
    Ready = WaitUserSwap,
    NoMatchesRegenerate,
    BonusTime,
    GameWin,
    GameFailed,
}
