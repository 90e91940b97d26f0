/// <summary>
/// None (0, the default), then Jelly1 and Jelly2, numbered 1 and 2.
/// </summary>
public enum JellyType
{
    None = 0,
    Jelly1,
    Jelly2,
}
