/// <summary>
/// None (0, the default), then PassThrough, LightTile and DarkTile as 1 to 3.
/// </summary>
public enum TileType
{
    None = 0,
    PassThrough,
    LightTile,
    DarkTile,
}
