/*
 * Sets a TextMeshPro label to the localized text for key on start, in edit mode as well.
 */
using TMPro;
using UnityEngine;

[ExecuteInEditMode]
public class LocalizeTxt : MonoBehaviour
{
    public string key = "";

    public TextMeshProUGUI text;

    private void Start()
    {
        if (string.IsNullOrEmpty(key))
        {
            Debug.LogError("key is null " + this.gameObject.name);
            return;
        }
        // Uses the text component on the same object when none is assigned.
        if (text == null)
        {
            text = GetComponent<TextMeshProUGUI>();
        }
        text.SetText(SingletonBase<LanguageData>.Instance.GetText(key));
    }
}
