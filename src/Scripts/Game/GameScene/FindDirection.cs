/// <summary>
/// Holds None, value 0 and the default, and Colum.
/// </summary>
public enum FindDirection
{
    None = 0,
    Colum,
}
