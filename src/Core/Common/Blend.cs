namespace UnityEngine.UI
{
    public enum Blend
    {
        Override,
        Add,
        Multiply,
    }
}
