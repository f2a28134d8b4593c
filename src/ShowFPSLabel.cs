/*
 * Copies FPSCheck.Instance.curFPS into the label once every 11 frames, since the counter resets
 * only after it exceeds 10.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowFPSLabel : MonoBehaviour
{
    public Text fpsText;
    int counter;
    void Update()
    {
        counter++;
        if (counter > 10)
        {
            counter = 0;
            fpsText.text = FPSCheck.Instance.curFPS.ToString();
        }
    }
}
