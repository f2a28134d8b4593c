using System;
using UnityEngine;

/// <summary>
/// Routes ad requests to the SDK by placement (the ADSpot name) and reports each one to analytics
/// under its ADType.
/// </summary>
public class ADInterface : MonoSingletonBase<ADInterface>
{
    public override void Init()
    {
        DontDestroyOnLoad(gameObject);
        gameObject.name = "ADInterface";
    }

    /// <summary>
    /// Reward video: callback gets true when the video was watched, false when it was skipped.
    /// </summary>
    public void SendADVideoEvent(ADType adType, ADSpot adSpot, Action<bool> callback)
    {
        CollectInfoEvent.SendEvent(ToEventType(adType), adSpot.ToString(), "request");
        LorbetraSdkUtil.GetInstance().CreateAd(adSpot.ToString(), callback);
    }

    /// <summary>
    /// Non-reward ad (interstitial, scene video, native), shown with chance percent, only while
    /// BuildSetting.IsShowAds is on.
    /// </summary>
    public void SendADEvent(ADType adType, ADSpot adSpot, int chance = 100)
    {
        if (!BuildSetting.Instance.IsShowAds || UnityEngine.Random.Range(0, 100) >= chance)
        {
            return;
        }
        CollectInfoEvent.SendEvent(ToEventType(adType), adSpot.ToString(), "show");
        LorbetraSdkUtil.GetInstance().CreateAd(adSpot.ToString());
    }

    /// <summary>
    /// ADType mirrors the first six CollectEventType members, so the same ordinal names the event.
    /// </summary>
    private static CollectEventType ToEventType(ADType adType)
    {
        return (CollectEventType)adType;
    }
}
