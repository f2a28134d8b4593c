/*
 * Shows and hides one tooltip panel with a title and a description, reached through a static
 * instance set in Awake. ShowNoteTips picks the panel's pivot from the corner type, moves the
 * panel to the given position, fills both texts and activates it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class ShowTipsBar : MonoBehaviour
{
    public static ShowTipsBar Instance;
    public TextMeshProUGUI noteNameTxt;
    public TextMeshProUGUI noteDescTxt;
    public GameObject noteTipsGO;

    void Awake()
    {
        Instance = this;
    }

    public void ShowNoteTips(Vector3 position, string name, string desc, NoteTipsPosType posType=NoteTipsPosType.RightButtom)
    {
        var rect = noteTipsGO.GetComponent<RectTransform>();
        // The pivot decides which corner of the panel sits on the position; the default
        // RightButtom uses (1, 0), so the panel extends up and to the left of the point.
        switch (posType)
        {
            case NoteTipsPosType.LeftButtom:
                rect.pivot = new Vector2(0, 0);
                break;
            case NoteTipsPosType.LeftTop:
                rect.pivot = new Vector2(0, 1);
                break;
            case NoteTipsPosType.RightTop:
                rect.pivot = new Vector2(1, 1);
                break;
            case NoteTipsPosType.RightButtom:
                rect.pivot = new Vector2(1, 0);
                break;
            // Any other value keeps the current pivot.
            default:
                break;
        }
        noteTipsGO.transform.position = position;
        noteNameTxt.text = name;
        noteDescTxt.text = desc;
        noteTipsGO.SetActive(true);
    }

    public void HideNoteTips()
    {
        noteTipsGO.SetActive(false);
    }
}
