using System.Collections.Generic;

/// <summary>
/// 一个 2x2 的蛋糕：四块（左上、右上、左下、右下）都只剩一层时爆炸（Board.DestroyCake / CakeExplosion）
/// </summary>
public class Cake
{
    public List<Node> cakeParts;

    public Cake(int index, List<Node> nodes)
    {
        cakeParts = nodes;
    }
}
