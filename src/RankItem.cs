/*
 * In-game ranking row: InitSelf marks it as the player's row, and Refresh redraws it from a
 * controller and rank on each call. The player's row tints its whole background with the player's
 * colour and colours only the rank inside the GameUIScore text. Other rows tint only the rank
 * badge, colour the whole score line and keep the rank white.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RankItem : MonoBehaviour
{
    private int rank;
    public TextMeshProUGUI textInfo;
    public Image imgBg;
    public Image rankBg;
    private bool isSelf;

    public void InitSelf(DinosaurControllerBase ctrl)
    {
        isSelf = true;
    }

    public void InitNpc(int rank)
    {
        this.rank = rank;
    }

    public void Refresh(DinosaurControllerBase ctrl, int rank)
    {
        if (isSelf)
        {
            var colorStr = UIMgr.npcColors[ctrl.infoData.colorId];
            ColorUtility.TryParseHtmlString(colorStr, out var color);
            imgBg.color = color;

            textInfo.color = Color.white; 
            // The rank is wrapped in a rich-text colour tag using the same hex string that tints
            // the background.
            var rankColor = string.Format("<color={0}>{1}</color>", colorStr, rank);
            textInfo.text = string.Format(SingletonBase<LanguageData>.Instance.GetText("GameUIScore"), rankColor, ctrl.ScoreCount);
        }
        else
        {
            var whiteStr = string.Format("<color=white>{0}</color>", rank);
            var colorStr = UIMgr.npcColors[ctrl.infoData.colorId];
            ColorUtility.TryParseHtmlString(colorStr, out var color);
            rankBg.color = color;

            // The localised template is wrapped in a colour tag first and then formatted, so its
            // placeholders receive the white rank and the score.
            var textStr = string.Format("<color={0}>{1}</color>", colorStr, SingletonBase<LanguageData>.Instance.GetText("GameUIScore"));
            textInfo.text = string.Format(textStr, whiteStr, ctrl.ScoreCount);
        }
    }
}
