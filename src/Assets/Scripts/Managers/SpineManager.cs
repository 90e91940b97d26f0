/*
 * Pools Spine objects under a key built from the prefab path and the name. GetSpine takes a live
 * object from the free list or instantiates one, records it in usingSpineDict, activates it and
 * starts the animation. Recircle removes the object from usingSpineDict and puts it back on its
 * free list. Pooled objects are kept under this manager, which survives scene loads.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Spine 动画对象池：对象放在本物体下，切场景不销毁
/// </summary>
public class SpineManager : MonoBehaviour
{
    public static SpineManager Instance;

    // 空闲的对象：key = 预制件路径/名字
    private Dictionary<string, List<GameObject>> freeSpineDict = new Dictionary<string, List<GameObject>>();

    // 使用中的对象及其 key
    private Dictionary<GameObject, string> usingSpineDict = new Dictionary<GameObject, string>();

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// 取一个 Spine 对象，命名为 name 并播放 animation
    /// </summary>
    public GameObject GetSpine(string prefabPath, string name, string animation)
    {
        // Because path and name form the key together, the same prefab pooled under different
        // names is kept in separate lists.
        string key = prefabPath + "/" + name;
        GameObject spine = null;

        List<GameObject> freeList;
        if (freeSpineDict.TryGetValue(key, out freeList))
        {
            // Entries destroyed elsewhere compare equal to null in Unity, so they are dropped
            // until a live one turns up.
            while (spine == null && freeList.Count > 0)
            {
                spine = freeList[freeList.Count - 1];
                freeList.RemoveAt(freeList.Count - 1);
            }
        }

        if (spine == null)
        {
            GameObject prefab = ResMgr.GetInstance().LoadAssetSync(prefabPath, typeof(GameObject)) as GameObject;
            spine = Instantiate(prefab, transform);
            spine.name = name;
        }

        usingSpineDict[spine] = key;
        spine.SetActive(true);

        SkeletonAnimation skeletonAnimation = spine.GetComponent<SkeletonAnimation>();
        if (skeletonAnimation != null && skeletonAnimation.AnimationState != null)
        {
            // The animation plays on track 0 and loops, so a reused object restarts on the
            // requested animation.
            skeletonAnimation.AnimationState.SetAnimation(0, animation, true);
        }
        return spine;
    }

    /// <summary>
    /// 回收一个对象到池里
    /// </summary>
    public void Recircle(GameObject spine)
    {
        string key;
        // An object that GetSpine did not hand out, or that was already returned, is ignored, so
        // one object cannot be added to a free list twice.
        if (spine == null || !usingSpineDict.TryGetValue(spine, out key))
        {
            return;
        }
        usingSpineDict.Remove(spine);

        spine.SetActive(false);
        // Reparenting under the manager keeps the object alive when the scene that held it
        // unloads.
        spine.transform.SetParent(transform);

        List<GameObject> freeList;
        if (!freeSpineDict.TryGetValue(key, out freeList))
        {
            freeList = new List<GameObject>();
            freeSpineDict.Add(key, freeList);
        }
        freeList.Add(spine);
    }

    /// <summary>
    /// 回收所有使用中的对象
    /// </summary>
    public void RecircleAllUsingSpineObject()
    {
        // The keys are copied first because Recircle removes entries from usingSpineDict during
        // the loop.
        foreach (GameObject spine in new List<GameObject>(usingSpineDict.Keys))
        {
            if (spine == null)
            {
                usingSpineDict.Remove(spine);
                continue;
            }
            Recircle(spine);
        }
    }
}
