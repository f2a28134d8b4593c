/*
 * A pooled coin that a dinosaur picks up. SetData readies it: it re-enables its collider, stores
 * its value, sizes it by that value, starts it spinning and starts a 20 second timer that recycles
 * it if no one takes it. GetCoin credits the collector, disables the collider and flies the coin
 * to the collector before Recycle hands it back to DropManager. PlayerBezierMove tosses it along
 * an arc with the collider off until it lands.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Coin : MonoBehaviour {
    public int coinValue = 1;
    public const float MaxExistTime = 20f;
    public Ease easeType = Ease.InOutQuad;
    public float coinTime = 0.8f;

    private Tween bezierTween = null;

    private Transform selfTransform;

    private BoxCollider boxCollider;

    public void SetData(int coinCount) {
        if (boxCollider == null) {
            boxCollider = GetComponent<BoxCollider>();
        }

        boxCollider.enabled = true;
        selfTransform = transform;
        coinValue = coinCount;
        // Scale grows by 0.2 per extra coin and stays between 1 and 1.6: a value of 1 gives 1, a
        // value of 3 gives 1.4, and a value of 4 or more gives 1.6.
        float scale = ((coinCount - 1) * 0.2f) + 1;
        scale = Mathf.Clamp(scale, 1, 1.6f);
        transform.localScale = new Vector3(scale, scale, scale);
        // Started by name so Recycle can stop it by the same name.
        StartCoroutine("IEDelayRecycle");
        // Loops forever (-1); the DOKill in Recycle is what ends it.
        transform.DOBlendableRotateBy(new Vector3(0, 180, 0), 1).SetEase(Ease.Linear).SetLoops(-1);
    }

    public void PlayerEffect() {
    }

    public void GetCoin(DinosaurControllerBase dinosourController) {
        dinosourController.AddCoin(coinValue);
        // Disabled at once so later coin checks during the 0.3 second fly-in do not collect it
        // again.
        boxCollider.enabled = false;
        if (!dinosourController.isNpc) {
            TopInfoPanel.Instance.PlayCoinAddEffect(coinValue);
        }

        selfTransform.DOMove(dinosourController.transform.position, 0.3f).OnComplete(Recycle);
        if (!dinosourController.isNpc) {
            AudioManager.Instance.PlaySound(SoundName.Coin);
        }

        if (CharacterMgr.Instance.IsInViewRange(dinosourController.selfTransform)) {
            var ps = new GamePSParam("TX_Jinbi_BD", 1.2f, transform.position);
            GamePSPool.Instance.PlayPS(ps);
        }
    }

    public void Recycle() {
        // The spin, the fly-in and the arc tween are killed and the expiry timer stopped, so
        // nothing moves the coin while it is pooled.
        transform.DOKill();
        bezierTween.Kill();
        StopCoroutine("IEDelayRecycle");
        MonoSingletonBase<DropManager>.Instance.RecycleCoin(this);
    }

    private IEnumerator IEDelayRecycle() {
        yield return new WaitForSeconds(MaxExistTime);
        Recycle();
    }

    public void PlayerBezierMove(Vector3 startPos, Vector3 targetPos) {
        StartCoroutine(IEPlayerBezierMove(startPos, targetPos));
    }

    private IEnumerator IEPlayerBezierMove(Vector3 startPos, Vector3 targetPos) {
        boxCollider.enabled = false;
        var toTargetDir = targetPos - startPos;
        // The control point is 3 units from the start toward the target and 25 units up. For
        // example, start (0,0,0) and target (10,0,0) give a control point of (3,25,0).
        var ctrlPos = startPos + (toTargetDir.normalized) * 3;
        ctrlPos.y += 25;
        bool isToTarget = false;
        bezierTween = DOVirtual.Float(0, 1, coinTime, (val) => {
            var currPos = BezierUtils.CalculateQuadraticBezierPoint(val, startPos, ctrlPos, targetPos);
            // Within about 0.32 units of the target (squared distance 0.1), x and z lock to the
            // target and only the height follows the curve; the flag stays set afterwards.
            if ((currPos - targetPos).sqrMagnitude < 0.1f) {
                isToTarget = true;
            }

            if (isToTarget) {
                var currToTargetPos = targetPos;
                currToTargetPos.y = currPos.y;
                selfTransform.position = currToTargetPos;
            }
            else {
                selfTransform.position = currPos;
            }
        }).SetEase(easeType);

        yield return bezierTween.WaitForCompletion();
        boxCollider.enabled = true;
    }
}
