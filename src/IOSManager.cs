/*
 * Singleton that keeps one pending ad callback in adsAction. AdsCallBack turns a result string
 * into a bool for that callback.
 */
using System;
using UnityEngine;

public class IOSManager : MonoSingletonBase<IOSManager>
{

    private Action<bool> adsAction;

    public override void Init()
    {
    }

    //发送事件
    public void SendEvent(string eventName, string eventParam)
    {
    }

    //打开广告
    public void ShowAds(AdType adsType)
    {
        // Clears any earlier callback so AdsCallBack cannot fire a stale one.
        adsAction = null;
        int type = (int)adsType;
        string typestr = type.ToString();
    }

    //打开广告,传入回调
    public void ShowAds(AdType adsType, Action<bool> adsCB)
    {
        
    }

    //广告回调
    public void AdsCallBack(string result)
    {
        if (adsAction == null)
        {
            return;
        }

        // Only the exact string "Success" gives true. Any other text, including different casing,
        // gives false.
        if (result.CompareTo("Success") == 0)
        {
            adsAction(true);
        }
        else
        {
            adsAction(false);
        }
    }
}
