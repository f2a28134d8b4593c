/*
 * Asks the current Android activity for the daily gift count through JNI. If the Java call throws,
 * the error is logged and 20 is returned.
 */
using UnityEngine;

public static class GameExtension
{
    public static int GetDailyGiftTimes(this LorbetraSdkUtil self)
    {
        int dailyGiftTimes = 20;
        try
        {
            using (var ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                var curActivity = ajc.GetStatic<AndroidJavaObject>("currentActivity");
                dailyGiftTimes = curActivity.Call<int>("unityGetDailyGiftTimes");
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Unity-unityGetDailyGiftTimes:" + e);
        }

        return dailyGiftTimes;
    }
}
