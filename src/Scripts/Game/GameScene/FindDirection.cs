public enum FindDirection
{
    None = 0,
    Row,
    Colum,
}
