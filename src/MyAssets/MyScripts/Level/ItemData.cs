/*
 * Serializable per-item level data, with an optional nested MovableOilData record that carries its
 * own layer number.
 */
using System;

[Serializable]
public class ItemData
{
    public ItemType type;
    public int color;
    public int layerNumber;
    public int cakePart;
    public int cakeIndex;
    public MovableOilData movableOil;
    /// <summary>
    /// Sets only type, color and layerNumber; the cake fields and movableOil keep their defaults.
    /// </summary>
    public ItemData(ItemType type, int color, int layerNumber)
    {
        this.type = type;
        this.color = color;
        this.layerNumber = layerNumber;
    }
}

[Serializable]
public class MovableOilData
{
    public int layerNumber;

    public MovableOilData(int layerNum)
    {
        layerNumber = layerNum;
    }
}
