/*
 * Creates one WaitForSeconds per distinct duration and reuses it; keys are exact floats, so 0.3
 * and 0.30001 get separate entries.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 缓存 WaitForSeconds，避免协程里反复 new
/// </summary>
public static class Yielders
{
    private static Dictionary<float, WaitForSeconds> waitForSecondsDict = new Dictionary<float, WaitForSeconds>();

    public static WaitForSeconds GetWaitForSeconds(float seconds)
    {
        WaitForSeconds wait;
        if (!waitForSecondsDict.TryGetValue(seconds, out wait))
        {
            wait = new WaitForSeconds(seconds);
            waitForSecondsDict.Add(seconds, wait);
        }
        return wait;
    }
}
