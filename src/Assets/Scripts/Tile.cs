/*
 * Draws border sprites on each side of a storable tile whose neighbour is missing or cannot hold
 * items. SetBoard relies on neighbour lookups, so the neighbouring nodes must already be in place.
 */
using UnityEngine;

/// <summary>
/// 格子的地板（Prefabs/PlayScene/TileLayer/NoneTile、LightTile、DarkTile），是 Node 的子物体
/// </summary>
public class Tile : MonoBehaviour
{
    public Node node;
    public TileType type;
    // 新物体从这里生成
    public bool IsSpawner;

    /// <summary>
    /// 所有地板生成后调用：在棋盘边缘（旁边是空格或棋盘外）画边框，边框是 Tile 的子物体
    /// </summary>
    public void SetBoard()
    {
        if (node == null || !node.CanStoreItem())
        {
            return;
        }
        // Each border is offset half a node from the centre, which puts it on that edge.
        float half = node.board.NodeSize() / 2f;
        AddBorder(node.TopNeighbor(), Configure.TileBoardTop + "0", Vector3.up * half);
        AddBorder(node.BottomNeighbor(), Configure.TileBoardBottom + "0", Vector3.down * half);
        AddBorder(node.leftNeighbor(), Configure.TileBoardLeft + "0", Vector3.left * half);
        AddBorder(node.RightNeighbor(), Configure.TileBoardRight + "0", Vector3.right * half);
    }

    private void AddBorder(Node neighbor, string path, Vector3 offset)
    {
        if (neighbor != null && neighbor.CanStoreItem())
        {
            return;
        }
        GameObject border = ResourceManager.CreateSprite(path, transform, 1);
        border.transform.localPosition = offset;
    }
}
