/*
 * Two blend modes, Add and Multiply, in the UnityEngine.UI namespace.
 */
namespace UnityEngine.UI
{
    public enum Blend
    {
        Add,
        Multiply,
    }
}
