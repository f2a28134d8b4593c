/*
 * Gates ad display behind build settings and a readiness flag, then passes requests to
 * LorbetraSdkUtil using the AdType value's string form as the placement name. ShowAD fails at once
 * until SetReady has been called. After that, the caller's callback goes straight to
 * LorbetraSdkUtil.CreateAd.
 */
using UnityEngine;
public class AdManager : MonoSingletonBase<AdManager>
{
    private bool isReady = false;
    public override void Init()
    {
        // Kept alive across scene loads so the isReady flag set once is not lost.
        DontDestroyOnLoad(this.gameObject);
        this.gameObject.name = "AdvertisementControl";
    }



    public bool IsShowAdIcon => BuildSetting.Instance.IsShowAdIcon;

    public void SetReady()
    {
        isReady = true;
    }


    /// <summary>
    /// 检测广告是否可用
    /// </summary>
    /// <param name="adType"></param>
    /// <returns></returns>
    public bool IsEanble(AdType adType)
    {
        // The build-wide switch wins over the per-placement answer from the SDK.
        if (!BuildSetting.Instance.IsShowAds)
        {
            return false;
        }

        return LorbetraSdkUtil.GetInstance().IsEnabledAd(adType.ToString());
    }

    public void ShowAD(AdType adType, System.Action<bool> callback = null)
    {
        // Before readiness the request is answered with false right away rather than queued.
        if (!isReady)
        {
            callback?.Invoke(false);
            return;
        }

        AdShowStatistics(adType);

        LorbetraSdkUtil.GetInstance().CreateAd(adType.ToString(), callback);
    }

    void AdShowStatistics(AdType adType)
    {
    }

    public void AdSuccessStatistics(string adTypeStr)
    {
    }
}
