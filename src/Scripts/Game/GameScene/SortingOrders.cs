/*
 * Shared sorting-order constants for oil, lock, top UI and newbie-help layers.
 */
using UnityEngine;

public class SortingOrders
{
    //油
    public const int S_Oil = 10;
    //锁
    public const int S_Lock = 10;

    public const int UI_Top = 10;

    public const int UI_NewbieHelp = 30;
}
