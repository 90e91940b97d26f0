/*
 * Serializable level-target records: GameTarget holds a target's type, color, required amount and
 * sprite path, and TargetBearData pairs a node list with an order and a cleared flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameTarget
{
    public TargetType type;
    public ItemType itemType;
    public int color;
    public int amount;
    public string spritePath;
    /// <summary>
    /// Leaves itemType at its enum default; the overload below sets it.
    /// </summary>
    public GameTarget(TargetType type, int color, int amount, string spritePath)
    {
        this.type = type;
        this.color = color;
        this.amount = amount;
        this.spritePath = spritePath;
    }
    public GameTarget(TargetType type, ItemType itemType, int color, int amount, string spritePath)
    {
        this.type = type;
        this.itemType = itemType;
        this.color = color;
        this.amount = amount;
        this.spritePath = spritePath;
    }
}

[Serializable]
public class TargetBearData
{
    public string type;
    public List<Node> nodes;
    public int order;
    /// <summary>
    /// Not set by the constructor, so it starts false.
    /// </summary>
    public bool cleared;
    public GameObject bearGameObject;
    public TargetBearData(string type, List<Node> nodes, int order)
    {
        this.type = type;
        this.nodes = nodes;
        this.order = order;
    }
}
