using UnityEngine;

/// <summary>
/// Platform calls outside the ad SDK, made on the app's Android activity.
/// </summary>
public class PlatformSetting : SingletonBase<PlatformSetting>
{
    /// <summary>
    /// Opens the store's more-games page; a failed Android call is logged.
    /// </summary>
    public void OPPOMoreGame()
    {
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("unityMoreGame");
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Unity-MoreGame:" + e);
        }
    }
}
