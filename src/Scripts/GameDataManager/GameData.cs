/*
 * Serializable save record of counts and the removeAds flag; a new instance has levelProgress 1
 * and every other field 0 or false.
 */
using System;

/// <summary>
/// 存档数据
/// </summary>
[Serializable]
public class GameData
{
    public int coinCount;
    public int levelProgress = 1;
    public int singleBoosterCount;
    public int bombBoosterCount;
    public int sameBoosterCount;
    public int gameBeforeItemColRowBreaker;
    public int gameBeforeItemBombBreaker;
    public int gameBeforeItemRainbow;
    public bool removeAds;
}
