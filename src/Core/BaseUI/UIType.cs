/// <summary>
/// Panel kinds; UIManager loads each by its enum name.
/// </summary>
public enum UIType
{
    LevelInfo,
    Store,
    RaycastMask,
}
