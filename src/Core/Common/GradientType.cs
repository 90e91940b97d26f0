/*
 * Two gradient directions, horizontal and vertical, in the UnityEngine.UI namespace.
 */
namespace UnityEngine.UI
{
    public enum GradientType
    {
        Horizontal,
        Vertical,
    }
}
