/// <summary>
/// None (0, the default), then Lock1 and Lock2, numbered 1 and 2.
/// </summary>
public enum LockType
{
    None = 0,
    Lock1,
    Lock2,
}
