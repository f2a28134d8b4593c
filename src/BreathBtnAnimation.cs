/*
 * Pulses the object's scale in an endless grow-then-shrink loop, started in Start when isPlayAwake
 * is set, or later by calling Play.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 按钮呼吸动画
/// </summary>
public class BreathBtnAnimation : MonoBehaviour
{
    public bool isPlayAwake = true;

    public float scale = 1.4f;
    public float bigTime = 0.4f;
    public float smallTime = 0.5f;

    Sequence seq;

    void Start()
    {
        if (isPlayAwake)
        {
            Play();
        }
    }

    public void Play()
    {
        seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(scale, scale, scale), bigTime));
        seq.Append(transform.DOScale(Vector3.one, smallTime));
        // A loop count of -1 repeats the sequence indefinitely, and each pass restarts from the
        // scale-up.
        seq.SetLoops(-1, LoopType.Restart);
    }
}
