/*
 * Name tag for a competitor: it shows the nickname on a background whose color is looked up in
 * UIMgr.npcColors by the controller's colorId, and Refresh also writes the rank number.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DinosaurNameItem : MonoBehaviour
{
    public Image imgBg;
    public TextMeshProUGUI textRank;
    public Text textName;



    public void Init(DinosaurControllerBase ctrl)
    {
        ColorUtility.TryParseHtmlString(UIMgr.npcColors[ctrl.infoData.colorId], out var color);
        imgBg.color = color;
        textName.text = ctrl.infoData.nickName;
    }

    public void Refresh(DinosaurControllerBase ctrl, int rank)
    {
        textRank.text = rank.ToString();

        ColorUtility.TryParseHtmlString(UIMgr.npcColors[ctrl.infoData.colorId], out var color);
        imgBg.color = color;
        textName.text = ctrl.infoData.nickName;
    }
}
