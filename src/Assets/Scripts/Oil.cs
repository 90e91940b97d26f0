/*
 * Handles two-stage floor oil. A hit on Oil2 turns it into Oil1 and swaps its sprite. A hit on
 * Oil1 clears the node's reference, passes the oil to the board's CollectOil and destroys it.
 * Every hit spawns the explosion effect.
 */
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 油垢（Prefabs/Items/Oil1、Oil2）：垫在格子上的物体下面（物体不能移动），上面的物体消掉时少一层，清掉后收集（Board.CollectOil）
/// </summary>
public class Oil : MonoBehaviour
{
    public OilType type;

    public void Hit(Node owner)
    {
        Item.SpawnEffect(Configure.FX_Explosion_OilePrefix, transform.position);
        if (type == OilType.Oil2)
        {
            type = OilType.Oil1;
            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.PlayDestroyOil2();
            }
            Util.CopySprite(gameObject, Configure.Oil1);
            return;
        }
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayDestroyOil();
        }
        owner.oil = null;
        owner.board.CollectOil(this);
        Object.Destroy(gameObject);
    }
}
