// Stand-in for the phone's ads/purchase/analytics bridge: off the phone no video is ever available, no ad shows,
// every purchase stays unpaid and analytics are only logged. Each call is logged and its name kept in `calls`
// (e.g. "Buy coin_1000"), so that a test can see what was asked for; nothing here grants a reward or credits a buy.
using System.Collections.Generic;
using UnityEngine;

public class AndroidSDKManager
{
    private static AndroidSDKManager instance;

    public static AndroidSDKManager Instance
    {
        get
        {
            if (instance == null)
                instance = new AndroidSDKManager();
            return instance;
        }
    }

    // The calls made so far, "Name arg" each (emptied by EngineLoop.Reset).
    public readonly List<string> calls = new List<string>();

    private AndroidSDKManager()
    {
        EngineLoop.OnReset += calls.Clear;
    }

    public bool HasVideo()
    {
        return false;
    }

    public void ShowVideo(bool rewarded, UnityEngine.UI.Button button)
    {
        Record("ShowVideo " + rewarded);
    }

    public void ShowInterstitial()
    {
        Record("ShowInterstitial");
    }

    public void ShowNative()
    {
        Record("ShowNative");
    }

    public void HideNative()
    {
        Record("HideNative");
    }

    public void Buy(string productId)
    {
        Record("Buy " + productId);
    }

    public void BuyProp(string propId)
    {
        Record("BuyProp " + propId);
    }

    public void Use(string key)
    {
        Record("Use " + key);
    }

    public void AnalyticsLevelStart(int level)
    {
        Record("AnalyticsLevelStart " + level);
    }

    public void AnalyticsLevelFailed(int level)
    {
        Record("AnalyticsLevelFailed " + level);
    }

    public void Call(string method)
    {
        Record("Call " + method);
    }

    private void Record(string call)
    {
        calls.Add(call);
        Debug.Log("AndroidSDKManager." + call);
    }
}
