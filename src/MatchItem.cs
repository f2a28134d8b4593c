/*
 * Matchmaking card that starts face down with a placeholder and reveals a character's icon, name
 * and colour background when flipped. Init fills the hidden side and resets rotation; Turn
 * animates the flip, and TurnImmediate jumps to the revealed state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MatchItem : MonoBehaviour
{
    public GameObject imgNone;
    public Text textName;
    public Image imgIcon;
    public GameObject infoObj;
    public GameObject imgFrame;
    public Image bg;

    public void Init(DinosaurInfoParam param)
    {
        transform.eulerAngles = Vector3.zero;
        imgNone.SetActive(true);
        infoObj.SetActive(false);
        imgIcon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.AotemanAtlas, SingletonBase<SelfAnimalData>.Instance.GetIconName(param.dinosourId));
        textName.text = param.nickName;
        // The background sprite name is the colour's entry in MatchItemBgs with "2" appended.
        bg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.IO, UIMgr.MatchItemBgs[param.colorId] + "2");
        imgIcon.SetNativeSize();
        // Only the card whose ctlId is 0 gets the frame.
        imgFrame.SetActive(param.ctlId == 0);
    }

    public void Turn()
    {
        Sequence seq = DOTween.Sequence();
        // The contents swap at 90°, when the card is edge-on, so the change is hidden before the
        // card turns on to 180°.
        seq.Append(transform.DOLocalRotate(new Vector3(0, 90, 0), 0.25f).SetEase(Ease.InFlash).OnComplete(() =>
        {
            imgNone.SetActive(false);
            infoObj.SetActive(true);
        }));
        seq.Append(transform.DOLocalRotate(new Vector3(0, 180, 0), 0.25f).SetEase(Ease.OutFlash));
        seq.Play();
    }

    public void TurnImmediate()
    {
        transform.eulerAngles = new Vector3(0, 180, 0);
        imgNone.SetActive(false);
        infoObj.SetActive(true);
    }
}
