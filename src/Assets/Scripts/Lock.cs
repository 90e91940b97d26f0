using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 锁（Prefabs/Items/lock1、lock2）：锁住格子上的物体（不能移动），打到时少一层，打开后收集（Board.CollectLock）
/// </summary>
public class Lock : MonoBehaviour
{
    public LockType type;

    public void Hit(Node owner)
    {
        if (ParticleManager.Instance != null)
        {
            ParticleManager.Instance.SpawnParticle(Configure.FX_Explosion_LockPrefix, transform.position, null, -2f);
        }
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayDestroyLock();
        }
        if (type == LockType.Lock2)
        {
            type = LockType.Lock1;
            GameObject prefab = Resources.Load<GameObject>(Configure.Lock1);
            SpriteRenderer from = prefab != null ? prefab.GetComponent<SpriteRenderer>() : null;
            SpriteRenderer to = GetComponent<SpriteRenderer>();
            if (from != null && to != null)
            {
                to.sprite = from.sprite;
            }
            return;
        }
        if (owner != null)
        {
            owner.lockScript = null;
            owner.board.CollectLock(this);
        }
        Object.Destroy(gameObject);
    }
}
