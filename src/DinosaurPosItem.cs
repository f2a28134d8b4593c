/*
 * Marker for a competitor that fades out with distance, points its label opposite to the given
 * direction, and grows with the controller's level.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DinosaurPosItem : MonoBehaviour
{
    public Image imgLabel;
    public TextMeshProUGUI textId;
    public GameObject labelObj;

    private int colorId;
    public void SetData(DinosaurControllerBase ctrl, int rank, Vector3 direction, int colorId, float curDis)
    {
        // The sprite is swapped only when colorId changes. The field starts at 0, so a first call
        // with colorId 0 keeps the prefab's sprite.
        if(this.colorId != colorId)
        {
            imgLabel.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.IO, UIMgr.MatchItemBgs[colorId]);
        }
        this.colorId = colorId;

        // For example, with posLabelDis 100 and curDis 25, alpha is 0.75, and any distance of 100
        // or more gives 0.
        float alpha = Mathf.Clamp01(1 - curDis / BuildSetting.Instance.posLabelDis);
        imgLabel.color = new Color(imgLabel.color.r, imgLabel.color.g, imgLabel.color.b, alpha);
        textId.color = new Color(textId.color.r, textId.color.g, textId.color.b, alpha);
        textId.text = rank + "";

        labelObj.transform.up = -direction;

        // At level 45, scaleRate is 0.65 and the scale is 0.65 × 1.65 ≈ 1.07. At level 70 and
        // above the clamp holds scaleRate at 1, capping the scale at 1.3.
        var scaleRate = Mathf.Clamp01(ctrl.DinasourLevel / 45f * 0.65f);
        this.gameObject.transform.localScale = new Vector3(0.65f * (1 + scaleRate), 0.65f * (1 + scaleRate), 1);
    }
}
