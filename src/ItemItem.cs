/*
 * One icon in a prop roll. Init maps an index to a PropType and its atlas sprite. UpdateIcon fades
 * the icon by its horizontal distance from centre, and DoneRoll plays a short scale pop when the
 * roll stops.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ItemItem : MonoBehaviour
{
    public Image itemIcon;
    public PropType propType;

    public void Init(int index)
    {
        // The index is cast straight to PropType; any value not matched in GetItemByType falls
        // back to the bomb icon.
        propType = (PropType)index;
        var iconName = GetItemByType(propType);
        itemIcon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.IO, iconName);
        itemIcon.SetNativeSize();
    }

    public void UpdateIcon()
    {
        // Alpha is 1 at x = 0, 0.5 at x = ±150 and 0 at ±300 or beyond.
        float value = Mathf.Clamp01(1 - Mathf.Abs(transform.localPosition.x) / 300);
        itemIcon.color = new Color(itemIcon.color.r, itemIcon.color.g, itemIcon.color.b, value);
    }

    public void DoneRoll()
    {
        Sequence seq = DOTween.Sequence();
        // Only x and y grow to 1.35, then the icon settles back to its normal scale over 0.3 s.
        seq.Append(itemIcon.transform.DOScale(new Vector3(1.35f, 1.35f, 1f), 0.1f));
        seq.Append(itemIcon.transform.DOScale(Vector3.one, 0.3f));
    }

    public string GetItemByType(PropType propType)
    {
        switch (propType)
        {
            case PropType.Bomb:
                return "icon-zd";
            case PropType.ElectricityNet:
                return "icon-dianwang";
            case PropType.FlyShoe:
                return "icon-feixie";
            case PropType.Missile:
                return "icon-daodan";
            case PropType.Shield:
                return "icon-hudun";
            default:
                return "icon-zd";
        }
    }
}
