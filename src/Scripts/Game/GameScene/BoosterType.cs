/// <summary>
/// Booster kinds; None is 0, so an unset field reads as None.
/// </summary>
public enum BoosterType
{
    None = 0,
    SingleDestroy,
    BombDestroy,
    SameDestroy,
}
