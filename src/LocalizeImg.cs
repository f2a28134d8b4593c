/*
 * On start, gets the localized text for keyStr, uses it as a sprite name in the UI atlas, and
 * shows that sprite on an Image, optionally resized to its native size.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeImg : MonoBehaviour
{
    public string keyStr = "";

    public Image img;

    public bool isSetNativeSize = true;

    private void Start()
    {
        if (string.IsNullOrEmpty(keyStr))
        {
            Debug.LogError("key is null " + this.gameObject.name);
            return;
        }
        // Without the atlas manager the image keeps its current sprite.
        if (MonoSingletonBase<AtlasManager>.Instance == null)
        {
            return;
        }
        if (img == null)
        {
            // Falls back to an Image on the same object when none is assigned.
            img = GetComponent<Image>();
            if (img == null)
            {
                return;
            }
        }
        string text = SingletonBase<LanguageData>.Instance.GetText(keyStr);
        Sprite sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, text);
        img.sprite = sprite;
        if (isSetNativeSize)
        {
            img.SetNativeSize();
        }
    }
}
