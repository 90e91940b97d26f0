/*
 * Small static helpers: list emptiness, an integer test, copying a sprite from a Resources prefab
 * and setting a layer recursively.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Util
{
    public static bool IsNullOrEmpty<T>(List<T> list)
    {
        return list == null || list.Count == 0;
    }

    /// <summary>
    /// 是否为整数
    /// </summary>
    public static bool IsNumeric(string value)
    {
        int result;
        // Leading and trailing spaces are allowed; a number outside the int range fails the parse
        // and gives false.
        return !string.IsNullOrEmpty(value) && int.TryParse(value.Trim(), out result);
    }

    /// <summary>
    /// 换成预制件上的图片（果冻、锁、油少了一层）
    /// </summary>
    public static void CopySprite(GameObject go, string prefabPath)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabPath);
        SpriteRenderer from = prefab != null ? prefab.GetComponent<SpriteRenderer>() : null;
        SpriteRenderer to = go.GetComponent<SpriteRenderer>();
        // Nothing changes when the prefab or either SpriteRenderer is missing.
        if (from != null && to != null)
        {
            to.sprite = from.sprite;
        }
    }

    public static void SetLayerRecursively(GameObject go, int layer)
    {
        if (go == null)
        {
            return;
        }
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            // Depth-first, so every descendant at every depth gets the layer.
            SetLayerRecursively(t.GetChild(i).gameObject, layer);
        }
    }
}
