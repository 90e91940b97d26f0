/// <summary>
/// None (0, the default), then Oil1 and Oil2, numbered 1 and 2.
/// </summary>
public enum OilType
{
    None = 0,
    Oil1,
    Oil2,
}
