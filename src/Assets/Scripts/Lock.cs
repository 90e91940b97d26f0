/*
 * Weakens a lock on each hit: a two-layer lock drops to one with a new sprite, and a one-layer
 * lock is unlinked from its node, reported to the board and destroyed.
 */
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 锁（Prefabs/Items/lock1、lock2）：锁住格子上的物体（不能移动），打到时少一层，打开后收集（Board.CollectLock）
/// </summary>
public class Lock : MonoBehaviour
{
    public LockType type;

    /// <summary>
    /// The caller passes the node the lock sits on, since the lock holds no node reference.
    /// </summary>
    public void Hit(Node owner)
    {
        Item.SpawnEffect(Configure.FX_Explosion_LockPrefix, transform.position);
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayDestroyLock();
        }
        if (type == LockType.Lock2)
        {
            type = LockType.Lock1;
            Util.CopySprite(gameObject, Configure.Lock1);
            return;
        }
        owner.lockScript = null;
        owner.board.CollectLock(this);
        Object.Destroy(gameObject);
    }
}
