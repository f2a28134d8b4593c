/*
 * Bridges Unity and the Android activity. Outgoing calls reach UnityPlayer.currentActivity by Java
 * method name, and replies come back as string messages to methods on this component. Each ad
 * request stores its callback under its placement name in callbackMap. OnAdCallback later looks
 * the callback up by the placement name the message carries and clears it after use. Other
 * incoming messages replace the daily limits in BuildSetting or grant starting coins. GetInstance
 * creates the object on demand, and Awake registers it and keeps it across scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LorbetraSdkUtil : MonoBehaviour
{
    /// <summary>
    /// Used both as the GameObject name in GetInstance and as the reply target passed to Java, so
    /// the two always agree.
    /// </summary>
    public const string CALLBACK_OBJ = "LorbetraSdkUtil";

    /// <summary>
    /// 广告回调字典
    /// </summary>
    private Dictionary<string, Action<bool>> callbackMap = new Dictionary<string, Action<bool>>();

    /// <summary>
    /// Holds the last value parsed by OnAddInitCoint. TryParse sets it to 0 when the text is not an
    /// integer.
    /// </summary>
    public int addInitCoinCount = 0;  

    #region Android code


    static LorbetraSdkUtil instance;
    public static LorbetraSdkUtil GetInstance()
    {
        if (instance == null)
        {
            // AddComponent runs Awake immediately, and Awake assigns instance, so the return below
            // sees the new component.
            new GameObject(CALLBACK_OBJ).AddComponent<LorbetraSdkUtil>();
        }
        return instance;
    }


    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        instance = this;
    }

    void OnDestroy()
    {
        // Clearing the field lets the next GetInstance build a new object instead of returning a
        // destroyed one.
        instance = null;
    }

    public void OnAdCallback(string positionAdResult)
    {
        // The message format is placement|result, where result "0" means success. A message
        // without '|' counts as success, and "reward|1" calls the reward callback with false.
        string[] strArr = positionAdResult.Split('|');
        string adPostionName = strArr[0];
        string result = strArr.Length > 1 ? strArr[1] : "0";

        // Placements never requested, or whose callback was already used and set to null, are
        // ignored.
        if (callbackMap.ContainsKey(adPostionName))
        {
            Action<bool> callback = callbackMap[adPostionName];
            if (callback != null)
            {
                callback(result == "0");
                // Cleared after one use so a repeated message for the same placement does not fire
                // again. Success statistics are reported only when a callback ran with success.
                callbackMap[adPostionName] = null;

                //广告成功
                if (result == "0")
                    AdManager.Instance.AdSuccessStatistics(adPostionName);
            }
        }
    }

    public void CreateAd(string adPostionName, Action<bool> callback = null)
    {		
		UnityEngine.Debug.Log("CreateAd:" + adPostionName);
        // Free-ad builds succeed at once, and neither callbackMap nor Java is touched.
        if (BuildSetting.Instance.IsFreeAd)
        {
            callback?.Invoke(true);
            return;
        }

        try
        {
            // Stored before the Java call. A second request for the same placement replaces the
            // earlier callback, which then never fires.
            callbackMap[adPostionName] = callback;

            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject curActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                // Passes the object and method names the reply must use to reach OnAdCallback. If
                // this call throws, the exception is only logged and the stored callback is not
                // invoked here.
                curActivity.Call("unityShowAd", adPostionName, CALLBACK_OBJ, "OnAdCallback");
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Unity-ShowAD:" + e);
        }
		
    }

    public bool IsEnabledAd(string adPostionName)
    {
        // Every placement is reported as enabled, so AdManager.IsEanble depends only on
        // BuildSetting.IsShowAds.
        return true;
    }

    public void LogEvent(string key, string value = "")
    {        
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("unityLogEvent", key, value);
            }
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogError("Unity-LogEvent:" + e);
        }
    }

    public void LogEvent(string key, Dictionary<string, string> dic)
    {
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                // The Java side creates the map object. Entries are added through its put method,
                // and the same object is then passed with the event key.
                AndroidJavaObject map = jo.Call<AndroidJavaObject>("unityLogEventMap");
                foreach (var item in dic)
                {
                    map.Call("put", item.Key, item.Value);
                }
                jo.Call("unityLogEvent", key, map);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Unity-LogEvent:" + e);
        }
    }    

    /// <summary>
    /// 新签到之后回调
    /// </summary>
    /// <param name="coinCount"></param>
    public void OnAddInitCoint(string coinCount)
    {
        Debug.Log("OnAddInitCoint " + coinCount);
        // A failed parse leaves 0 and grants nothing, and zero or negative counts are also
        // ignored.
        int.TryParse(coinCount, out addInitCoinCount);
        if (addInitCoinCount > 0)
        {
            PlayerData.Instance.GiveInitCoin(addInitCoinCount);
            // Refreshes after granting so the displayed coin total matches PlayerData.
            TopInfoPanel.Instance.RefreshCoin();
        }
    }

    public void SetCoinGiftLitmit(string countStr)
    {
        Debug.Log("SetCoinGiftLitmit " + countStr);
        int count;
        // Only a valid integer replaces the limit. Invalid text keeps the previous value.
        if (int.TryParse(countStr, out count))
        {
            BuildSetting.Instance.coinGiftDailyLimit = count;
        }
        else
        {
            Debug.LogError(" SetCoinGiftLitmit Error");
        }
    }

    public void SetTryDinosaurLitmit(string countStr)
    {
        Debug.Log("SetTryDinosaurLitmit " + countStr);
        int count;
        // Follows the same rule as SetCoinGiftLitmit, for the trial-dinosaur limit.
        if (int.TryParse(countStr, out count))
        {
            BuildSetting.Instance.tryDinosaurDailyLimit = count;
        }
        else
        {
            Debug.LogError(" SetTryDinosaurLitmit Error");
        }
    }
    #endregion
}
