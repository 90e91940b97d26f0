/*
 * Strips jelly layers from a board node: a hit turns two layers into one with a new sprite, and
 * the last hit unlinks the jelly, reports it to the board and destroys it.
 */
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 果冻（Prefabs/JellyBear/jelly1、jelly2）：物体下面的一层或两层，上面的物体消掉时少一层
/// </summary>
public class Jelly : MonoBehaviour
{
    public JellyType type;
    public Node node;

    /// <summary>
    /// 少一层；最后一层清掉后收集（Board.CollectJelly）
    /// </summary>
    public void Hit()
    {
        if (node == null)
        {
            return;
        }
        Item.SpawnEffect(Configure.FX_Explosion_JellyPrefix, transform.position);
        if (type == JellyType.Jelly2)
        {
            type = JellyType.Jelly1;
            Util.CopySprite(gameObject, Configure.Jelly1);
            return;
        }
        // The owner is kept in a local because node is nulled before the board is reached.
        Node owner = node;
        owner.jelly = null;
        node = null;
        owner.board.CollectJelly(this);
        Object.Destroy(gameObject);
    }
}
