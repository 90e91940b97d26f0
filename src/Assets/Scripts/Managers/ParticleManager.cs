/*
 * Spawns effect prefabs by path. SpawnParticle loads, names, activates and places the instance,
 * then uses IsLooping to decide whether to schedule its destruction. The static Instance holds one
 * manager across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 特效管理：生成特效，不循环的特效播完自动回收
/// </summary>
public class ParticleManager : MonoBehaviour
{
    public static ParticleManager Instance;

    /// <summary>
    /// 不循环的特效存在的时间
    /// </summary>
    public float despawnTime = 3f;

    /// <summary>
    /// 循环的特效（如传送门），不自动回收
    /// </summary>
    public List<string> loopingEffects = new List<string>();

    private void Awake()
    {
        // Only the first instance registers and survives scene loads; later ones leave Instance
        // unchanged.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// 生成特效；有父节点时 pos 为本地坐标；z 为深度，不给时保持 pos.z
    /// </summary>
    public GameObject SpawnParticle(string prefabPath, Vector3 pos, Transform parent = null, float z = float.NaN)
    {
        GameObject prefab = ResMgr.GetInstance().LoadAssetSync(prefabPath, typeof(GameObject)) as GameObject;
        GameObject effect = parent == null ? Instantiate(prefab) : Instantiate(prefab, parent);
        // Naming the copy after the prefab drops Unity's "(Clone)" suffix.
        effect.name = prefab.name;
        effect.SetActive(true);

        // NaN marks "no depth given" and has to be tested with IsNaN, because NaN never compares
        // equal to anything.
        if (!float.IsNaN(z))
        {
            pos.z = z;
        }
        if (parent == null)
        {
            effect.transform.position = pos;
        }
        else
        {
            effect.transform.localPosition = pos;
        }

        if (!IsLooping(prefabPath, effect))
        {
            // Looping effects are not destroyed here and stay until something else removes them.
            Destroy(effect, despawnTime);
        }
        return effect;
    }

    private bool IsLooping(string prefabPath, GameObject effect)
    {
        if (loopingEffects.Contains(prefabPath))
        {
            return true;
        }
        // An effect counts as looping if any child particle system loops, even when its path is
        // not listed.
        foreach (ParticleSystem particle in effect.GetComponentsInChildren<ParticleSystem>())
        {
            if (particle.main.loop)
            {
                return true;
            }
        }
        return false;
    }
}
