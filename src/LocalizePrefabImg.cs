/*
 * Shows the Chinese or English sprite set in the inspector, chosen by the current language
 * setting, and sizes the image to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizePrefabImg : MonoBehaviour
{
    private Image image;

    public Sprite cn_sprite;

    public Sprite en_sprite;

    private void Start()
    {
        image = GetComponent<Image>();
        switch (SingletonBase<SettingData>.Instance.Language)
        {
            case LanguageType.Chinese:
                image.sprite = cn_sprite;
                break;
            case LanguageType.English:
                image.sprite = en_sprite;
                break;
        }
        // Other languages keep the existing sprite but still resize.
        image.SetNativeSize();
    }
}
