/*
 * Looks up localized text by string key, reading the column named after the current language enum
 * value.
 */
using UnityEngine;

public class LanguageData : ICSVData<LanguageData> {

    public LanguageData()
    {
        InitData("LanguageData");
    }
	
	private string GetTextByLanguage(string id, string language)
	{
        return GetProperty(language, id);
    }

    public string GetText(string key)
    { 
        return GetTextByLanguage(key, SingletonBase<SettingData>.Instance.Language.ToString());
    }
}
