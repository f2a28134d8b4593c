/*
 * Writes the given reward string into its text label.
 */
using TMPro;
using UnityEngine;

public class CoinAddItem : MonoBehaviour
{
    public TextMeshProUGUI rewardTxt;
    public void SetData(string txt)
    {
        rewardTxt.text = txt;
    }
}
