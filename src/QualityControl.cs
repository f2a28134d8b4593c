/*
 * Keeps this object active only while the quality setting is at or above showQuality, and
 * re-checks on every QualityOnChange event.
 */
using UnityEngine;

public class QualityControl : MonoBehaviour
{
    public DevicesQualityLevel showQuality = DevicesQualityLevel.Mid;

    /// <summary>
    /// Start runs only if the object begins active. Once subscribed, the handler can re-activate
    /// the object after hiding it, because deactivation does not unsubscribe; only OnDestroy does.
    /// </summary>
    private void Start()
    {
        ChangeQuality(SingletonBase<SettingData>.Instance.PlayerSettingQualityLevel);
        SingletonBase<SettingData>.Instance.QualityOnChange += this.ChangeQuality;
    }

    private void OnDestroy()
    {
        SingletonBase<SettingData>.Instance.QualityOnChange -= this.ChangeQuality;
    }

    private void ChangeQuality(DevicesQualityLevel newQuality)
    {
        if(newQuality >= showQuality)
        {
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }

    }

}
