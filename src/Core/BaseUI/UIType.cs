public enum UIType
{
    None = 0,
    LevelInfo,
    Store,
    RaycastMask,
}
