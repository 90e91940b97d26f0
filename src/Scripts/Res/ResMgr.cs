/*
 * Lazily created singleton component on its own GameObject, kept across scene loads, that caches
 * Resources.Load results by path and type. LoadAssetSync returns a cached asset, or loads one and
 * stores any non-null result. LoadAsset starts a coroutine that waits a frame and then loads:
 * through LoadAssetSync when cache is true, otherwise without storing. Afterwards it reports
 * success or failure to the listener, if one is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 资源管理：Resources.Load 加缓存，同步与异步两种加载
/// </summary>
public class ResMgr : MonoBehaviour
{
    public interface ILoadListeners
    {
        void Success(UnityEngine.Object asset);
        void Failure();
    }

    private static ResMgr instance;

    // 缓存：路径 + 类型
    private Dictionary<string, UnityEngine.Object> assetCache = new Dictionary<string, UnityEngine.Object>();

    public static ResMgr GetInstance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("ResMgr");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<ResMgr>();
        }
        return instance;
    }

    private static string CacheKey(string path, Type type)
    {
        // E.g. ("ui/icon", typeof(Sprite)) keys as "ui/icon|UnityEngine.Sprite" and a null type
        // uses the bare path, so typed and untyped loads are cached separately.
        return type == null ? path : path + "|" + type.FullName;
    }

    private UnityEngine.Object Load(string path, Type type)
    {
        return type == null ? Resources.Load(path) : Resources.Load(path, type);
    }

    /// <summary>
    /// 缓存里的资源；不限类型加载（预加载）的资源也能用于指定类型的请求
    /// </summary>
    private bool TryGetCached(string path, Type type, out UnityEngine.Object asset)
    {
        if (assetCache.TryGetValue(CacheKey(path, type), out asset) && asset != null)
        {
            return true;
        }
        // An untyped (preloaded) entry serves a typed request only if the object is of that type.
        // An entry whose Unity object was destroyed fails the != null test and gets reloaded.
        return type != null && assetCache.TryGetValue(path, out asset) && asset != null && type.IsInstanceOfType(asset);
    }

    /// <summary>
    /// 同步加载，type 为空时不限类型
    /// </summary>
    public UnityEngine.Object LoadAssetSync(string path, Type type = null)
    {
        UnityEngine.Object asset;
        if (TryGetCached(path, type, out asset))
        {
            return asset;
        }
        asset = Load(path, type);
        if (asset != null)
        {
            assetCache[CacheKey(path, type)] = asset;
        }
        return asset;
    }

    /// <summary>
    /// 异步加载：下一帧回调 listener；cache 为 true 时留在缓存里（预加载）
    /// </summary>
    public void LoadAsset(string path, ILoadListeners listener, Type type, bool cache = false)
    {
        StartCoroutine(LoadAssetAsync(path, listener, type, cache));
    }

    private IEnumerator LoadAssetAsync(string path, ILoadListeners listener, Type type, bool cache)
    {
        // Even a cache hit is reported one frame later, never inside the LoadAsset call itself.
        yield return null;

        UnityEngine.Object asset;
        if (cache)
        {
            asset = LoadAssetSync(path, type);
        }
        else if (!TryGetCached(path, type, out asset))
        {
            asset = Load(path, type);
        }

        if (listener == null)
        {
            yield break;
        }
        if (asset != null)
        {
            listener.Success(asset);
        }
        else
        {
            listener.Failure();
        }
    }
}
