/// <summary>
/// Kinds of level target; None is zero and the rest follow.
/// </summary>
public enum TargetType
{
    None = 0,
    Cookie,
    Cat,
    Stone,
    Oil,
    Coconut,
    Lock,
    Chocolate,
    Firefly,
    Bomb,
    Bear,
    Jelly,
    Footcloth,
}
