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
        if (ParticleManager.Instance != null)
        {
            ParticleManager.Instance.SpawnParticle(Configure.FX_Explosion_OilePrefix, transform.position, null, -2f);
        }
        if (type == OilType.Oil2)
        {
            type = OilType.Oil1;
            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.PlayDestroyOil2();
            }
            GameObject prefab = Resources.Load<GameObject>(Configure.Oil1);
            SpriteRenderer from = prefab != null ? prefab.GetComponent<SpriteRenderer>() : null;
            SpriteRenderer to = GetComponent<SpriteRenderer>();
            if (from != null && to != null)
            {
                to.sprite = from.sprite;
            }
            return;
        }
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayDestroyOil();
        }
        if (owner != null)
        {
            owner.oil = null;
            owner.board.CollectOil(this);
        }
        Object.Destroy(gameObject);
    }
}
