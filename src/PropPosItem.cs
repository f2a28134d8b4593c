/*
 * Rotates the label image so it points opposite the given direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class PropPosItem : MonoBehaviour
{
    public Image imgLabel;

    public void SetData(Vector3 direction)
    {
        imgLabel.transform.up = -direction;
    }
}
