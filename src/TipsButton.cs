/*
 * Shows a localized tip at this object while it is pressed and hides it on release, using the
 * shared ShowTipsBar.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TipsButton : MonoBehaviour,IPointerDownHandler, IPointerUpHandler
{
    public NoteTipsPosType posType = NoteTipsPosType.RightButtom;
    private string descStr;
    public void OnPointerDown(PointerEventData eventData)
    {
        // The text is looked up by key on every press, and the title is left empty.
        descStr = SingletonBase<LanguageData>.Instance.GetText("DinosaurTips");
        ShowTipsBar.Instance.ShowNoteTips(transform.position, "",descStr, posType);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ShowTipsBar.Instance.HideNoteTips();
    }
}
