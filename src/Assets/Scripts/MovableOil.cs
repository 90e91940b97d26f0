/*
 * Counts down the layers of an oil cover on an item. Each hit plays an effect and a sound and
 * shows the sprite for the remaining layers; at zero the cover is cleared from its owner and
 * destroyed.
 */
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 移动油垢：盖在物体上（物体的子物体，跟着物体移动），被打到时少一层；有它的物体不能交换
/// </summary>
public class MovableOil : MonoBehaviour
{
    public int layerNumber;

    public void Hit(Item owner)
    {
        layerNumber--;
        Item.SpawnEffect(Configure.FX_Explosion_MoveOilPrefix, transform.position);
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayDestroyOil();
        }
        if (layerNumber > 0)
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                sr.sprite = Resources.Load<Sprite>(Configure.MovableOil + layerNumber);
            }
            return;
        }
        owner.movableOil = null;
        // Destroy only takes effect at the end of the frame, so detaching first takes the cover
        // out of the item's hierarchy at once.
        transform.SetParent(null);
        Object.Destroy(gameObject);
    }
}
