/*
 * Floating score label above a character. SetData picks one of two fonts by sign, formats the
 * value with an explicit sign, pops the scale from 0 to 2 and back to 1, and places the label
 * above the body on a 1080x1920 canvas. Update then eases it after non-NPC characters each frame,
 * while UpdateData changes only the text and font.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HitScoreText : MonoBehaviour
{
    public Text scoreTxt;
    public DinosaurControllerBase selfDinosour;
    public Font fontLan;
    public Font fontHong;
    private Vector3 height = Vector3.zero;

    private Camera mainCamera;
    private Transform selfTransform;

    public void SetData(DinosaurControllerBase dinosour, int score)
    {
        string content;
        if (score >= 0)
        {
            scoreTxt.font = fontLan;
            content = "+" + score.ToString();
        }
        else
        {
            scoreTxt.font = fontHong;
            // Negative scores use Abs, so the sign is written only once: -15 becomes "-15" in
            // fontHong.
            content = "-" + Mathf.Abs(score).ToString();
        }

        scoreTxt.text = content;
        selfDinosour = dinosour;

        mainCamera = CameraFollow.Instance.selfCamera;
        selfTransform = transform;
        selfTransform.localScale = Vector3.zero;
        Sequence seq = DOTween.Sequence();
        seq.Append(selfTransform.DOScale(2, 0.1f));
        seq.Append(selfTransform.DOScale(1, 0.2f));

        // The label sits 4 units above the body height; the offset is kept for Update.
        height = Vector3.up * (dinosour.dinosaurMove.GetBodyHeight() + 4);
        Vector3 pos = mainCamera.WorldToViewportPoint(selfDinosour.selfTransform.position + height);
        pos.z = 100;
        // Viewport 0..1 maps onto a 1080x1920 canvas centred on the origin: viewport (0.5, 0.75)
        // becomes (0, 480).
        pos.x = pos.x * 1080 - 540;
        pos.y = pos.y * 1920 - 960;
        selfTransform.position = pos;
    }

    public void UpdateData(int score)
    {
        string content;
        if (score >= 0)
        {
            scoreTxt.font = fontLan;
            content = "+" + score.ToString();
        }
        else
        {
            scoreTxt.font = fontHong;
            content = "-" + Mathf.Abs(score).ToString();
        }
        scoreTxt.text = content;
    }

    private void Update()
    {
        // Labels on NPCs, or with no character, stay where SetData placed them.
        if (selfDinosour == null || selfDinosour.isNpc)
        {
            return;
        }
        Vector3 pos = mainCamera.WorldToViewportPoint(selfDinosour.selfTransform.position + height);
        pos.z = 100;
        pos.x = pos.x * 1080 - 540;
        pos.y = pos.y * 1920 - 960;
        // A lerp factor of 20 × deltaTime covers about a third of the gap per frame at 60 fps, so
        // the label trails smoothly.
        selfTransform.position = Vector3.Lerp(selfTransform.position, pos, 20 * Time.deltaTime);
    }
}
