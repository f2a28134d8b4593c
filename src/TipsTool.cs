/*
 * Plays a rising toast message. ShowTip sets the text, stops any running coroutine and tweens from
 * an earlier tip, then starts IEPlay. IEPlay pops the bar open, slides it up, fades it out and
 * hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

public class TipsTool : MonoBehaviour
{

    public static TipsTool Instance;

    public Transform itemBarTransform;
    public TextMeshProUGUI tipsTxt;
    public Image bgImg;

    private Coroutine coroutine;
    private Sequence seq;
    private Tween toTween;

    void Awake()
    {
        Instance = this;
        itemBarTransform.gameObject.SetActive(false);
    }

    public void ShowTip(string str)
    {
        tipsTxt.text = str;
        // Stopping all three first lets a new tip restart from its start values instead of
        // blending with the old animation.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        if (seq!=null)
        {
            seq.Kill();
        }
        if (toTween!=null)
        {
            toTween.Kill();
        }

        coroutine = StartCoroutine(IEPlay());
    }

    IEnumerator IEPlay()
    {
        var fieldColor = new Color(1, 1, 1, 1);
        tipsTxt.color = fieldColor;
        bgImg.color = fieldColor;

        itemBarTransform.gameObject.SetActive(true);
        // The bar starts 200 units below centre at 30% height. The sequence grows it to full scale
        // in 0.2 s, then moves it to y = 200 over 0.8 s, ending at 1 s.
        itemBarTransform.localPosition = new Vector3(0, -200, 0);
        itemBarTransform.localScale = new Vector3(1, 0.3f, 1);

        seq = DOTween.Sequence();
        seq.Append(itemBarTransform.DOScale(1, 0.2f));
        seq.Append(itemBarTransform.DOLocalMoveY(200f, 0.8f));

        // After the sequence ends, alpha fades from 1 to 0 over 0.8 s, so each tip lasts 1.8 s in
        // total.
        yield return new WaitForSeconds(1f);

        toTween= DOTween.To(val => {
            var newColor = new Color(1, 1, 1, val);
            tipsTxt.color = newColor;
            bgImg.color = newColor;
        }, 1, 0, 0.8f);
        yield return new WaitForSeconds(0.8f);

        itemBarTransform.gameObject.SetActive(false);
        coroutine = null;
    }

}
