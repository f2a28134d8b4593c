/*
 * Shows a "+N" coin popup bar that scales in, rises, then fades out, all run by one coroutine that
 * drives DOTween tweens. Other code reaches it through the static Instance, which Awake sets while
 * hiding the bar. While a popup is still running, a new PlayCoinAdd call only changes the text and
 * does not restart the animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class AddCoinEffect : MonoBehaviour
{
    public static AddCoinEffect Instance;

    public Transform itemBarTransform;
    public Text coinText;
    public Image bgImg;
    public Image coinImg;
    private Coroutine coroutine;

    void Awake()
    {
        Instance = this;
        this.itemBarTransform.gameObject.SetActive(false);
    }

    public void PlayCoinAdd(int count)
    {
        this.coinText.text = "+" + count;
        // A non-null coroutine means a popup is mid-flight, so calls of 5 and then 3 in quick
        // succession show "+3" on the one running bar.
        if(this.coroutine != null)
        {
            return;
        }

        this.coroutine = this.StartCoroutine(IEPlay());
    }

    IEnumerator IEPlay()
    {
        Color targetColor = new Color(1, 1, 1, 1);
        coinText.color = targetColor;
        bgImg.color = targetColor;
        coinImg.color = targetColor;

        this.itemBarTransform.gameObject.SetActive(true);
        this.itemBarTransform.localPosition = new Vector3(0, -200, 0);
        this.itemBarTransform.localScale = new Vector3(1, 0.3f, 1);

        var seq = DOTween.Sequence();
        seq.Append(this.itemBarTransform.DOScale(1, 0.2f));
        seq.Append(this.itemBarTransform.DOLocalMoveY(200, 0.8f));

        // The one-second wait covers the 0.2 s scale-in plus the 0.8 s rise, so the fade starts
        // only after the bar has stopped moving.
        yield return new WaitForSeconds(1f);

        DOTween.To((val) =>
        {
            Color color = new Color(1, 1, 1, val);
            this.coinText.color = color;
            this.bgImg.color = color;
            this.coinImg.color = color;
        }, 1, 0, 0.8f);

        yield return new WaitForSeconds(0.8f);
        this.itemBarTransform.gameObject.SetActive(false);
        // Clearing the handle lets the next PlayCoinAdd start a fresh run.
        this.coroutine = null;
    }

   
}
