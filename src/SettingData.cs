/*
 * Holds the player's settings in a SettingDataParam. The constructor loads them from saved JSON
 * through InitData, or, when nothing is saved, starts fresh with the build's language. Setting the
 * quality level raises QualityOnChange, and nothing is stored until SaveData serializes the whole
 * object.
 */
using Newtonsoft.Json;
using System;

/// <summary>
/// Saved settings (SettingData.json). Loaded on first use; a new one takes the build's language.
/// </summary>
public class SettingData : IJsonData<SettingData>
{
    public SettingDataParam settingData;

    public event Action<DevicesQualityLevel> QualityOnChange;

    public SettingData()
    {
        Init();
    }

    public override void Init()
    {
        string json = InitData("SettingData", true, true);
        if (string.IsNullOrEmpty(json) == false)
        {
            settingData = JsonConvert.DeserializeObject<SettingDataParam>(json);
        }
        else
        {
            settingData = new SettingDataParam();
            // BuildSetting.Instance must be available by the time the first SettingData is built
            // without saved data.
            settingData.language = BuildSetting.Instance.languageType;
        }
    }

    public LanguageType Language
    {
        get { return settingData.language; }
    }

    public DevicesQualityLevel PlayerSettingQualityLevel
    {
        get { return settingData.forceSetQualityLevel; }
        set
        {
            settingData.forceSetQualityLevel = value;
            // Listeners are told on every set, even when the value does not change.
            QualityOnChange?.Invoke(value);
        }
    }

    public void SaveData()
    {
        base.SaveData(JsonConvert.SerializeObject(settingData));
    }
}
