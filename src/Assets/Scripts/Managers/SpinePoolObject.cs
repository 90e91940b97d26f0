using UnityEngine;

/// <summary>
/// 可回收到 SpineManager 池里的 Spine 对象
/// </summary>
public class SpinePoolObject : MonoBehaviour
{
    public void Recircle()
    {
        SpineManager.Instance.Recircle(gameObject);
    }
}
