using UnityEngine;

/// <summary>
/// 脚垫：铺在格子上的标记（代码 AddComponent 到 Prefabs/Items/footcloth 上），Node.footcloth 不为空表示已铺
/// </summary>
public class Footcloth : MonoBehaviour
{
}
