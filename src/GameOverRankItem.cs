/*
 * Fills one row of the end-of-game ranking from a controller: rank text, nickname, score,
 * character icon and a badge tinted with that controller's colour. The row whose ctlId is 0 gets a
 * frame and a colour-tinted background at 60% alpha; every other row gets a dark background at 30%
 * alpha. The controller is stored so RefreshIcon can look up its character type and icon.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameOverRankItem : MonoBehaviour
{
    public TextMeshProUGUI textRank;
    public TextMeshProUGUI textScore;
    public Image imgRankBg;
    public Image imgItemBg;
    public Text textName;
    public GameObject imgFrame;
    public Image imgAutoman;
    public Image imgMonster;
    private DinosaurControllerBase ctrl;

    public void Init(DinosaurControllerBase ctrl, int rank)
    {
        textRank.text = string.Format(SingletonBase<LanguageData>.Instance.GetText("EndRank"), rank.ToString());
        textName.text = ctrl.infoData.nickName;
        textScore.text = ctrl.ScoreCount.ToString();
        this.ctrl = ctrl;
        RefreshIcon();

        // The colour comes from npcColors by colorId and tints the rank badge; the ctlId 0 row
        // reuses it for the background.
        ColorUtility.TryParseHtmlString(UIMgr.npcColors[ctrl.infoData.colorId], out var color);
        imgRankBg.color = color;

        // ctlId 0 marks the one row given a frame and a tinted background.
        if (ctrl.infoData.ctlId == 0)
        {
            imgItemBg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.IO, "bg-js-xxdi");
            imgItemBg.color = new Color(color.r, color.g, color.b, 0.6f);
            imgFrame.SetActive(true);
        }
        else
        {
            imgItemBg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.IO, "bg-js-xxdi");
            imgItemBg.color = new Color(0, 0, 0, 0.3f);
            imgFrame.SetActive(false);
        }
    }

    private void RefreshIcon()
    {
        var charType = SingletonBase<SelfAnimalData>.Instance.GetCharaType(ctrl.infoData.dinosourId);
        var iconName = SingletonBase<SelfAnimalData>.Instance.GetIconName(ctrl.infoData.dinosourId);
        // Automan icons come from CharaIconAtlas with "2" appended to the name and use native
        // size; Monster icons come from AotemanAtlas.
        switch (charType)
        {
            case CharaType.Automan:
                imgAutoman.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.CharaIconAtlas, iconName + "2");
                imgAutoman.SetNativeSize();
                break;
            case CharaType.Monster:
                imgMonster.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.AotemanAtlas, iconName);
                break;
        }
        // Only the image for the matching type is shown; for any other CharaType both are hidden.
        imgAutoman.gameObject.SetActive(charType == CharaType.Automan);
        imgMonster.gameObject.SetActive(charType == CharaType.Monster);
    }
}
