/*
 * Builds a GameObject named after the last path segment, with a SpriteRenderer whose sprite is
 * loaded through ResMgr's cache. It then applies the sorting settings and, if given, a parent at
 * local origin and unit scale.
 */
using UnityEngine;

/// <summary>
/// 用 Resources 里的图片创建精灵物体
/// </summary>
public static class ResourceManager
{
    public static GameObject CreateSprite(string spritePath, Transform parent = null, int sortingOrder = 0, string sortingLayerName = default)
    {
        GameObject go = new GameObject(spritePath.Substring(spritePath.LastIndexOf('/') + 1));
        SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer>();
        // A missing or non-sprite asset leaves the sprite null; the object is still created and
        // returned.
        spriteRenderer.sprite = ResMgr.GetInstance().LoadAssetSync(spritePath, typeof(Sprite)) as Sprite;
        spriteRenderer.sortingOrder = sortingOrder;
        if (!string.IsNullOrEmpty(sortingLayerName))
        {
            spriteRenderer.sortingLayerName = sortingLayerName;
        }

        if (parent != null)
        {
            go.transform.SetParent(parent);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
        return go;
    }
}
