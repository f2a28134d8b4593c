/*
 * A missile prop with two uses. SetMoveup plays the launch: it flies up to y 30 over moveupTime
 * and then returns to the owner's pool. Setup plays the strike: it drops from y 30 onto its
 * current position, shows a range effect, waits delayTime seconds and explodes, hitting players
 * and obstacles in range before recycling.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Missile : PropBase
{
    public float delayTime = 3f;
    public GameObject rangeGO;
    public GameObject missileGO;

    private RaycastHit[] attackCheckRaycastHitArr = new RaycastHit[20];

    public float radius = 17;
    public float moveupTime = 0.2f;

    public void SetMoveup(DinosaurControllerBase dinosaur)
    {
        selfDinosaur = dinosaur;
        rangeGO.SetActive(false);
        missileGO.transform.up = Vector3.up;
        transform.DOMoveY(30, moveupTime).OnComplete(() => 
        {
            selfDinosaur.dinosaurProp.RecycleProp(this);
        });
    }

    public override void Setup(DinosaurControllerBase dinosaur)
    {
        selfDinosaur = dinosaur;
        rangeGO.SetActive(false);
        // Range height grows with CharacterMgr's level: level 0 gives 4, level 9 gives 5.6, and
        // level 45 or more is clamped to 12.
        float scaleValue = Mathf.Clamp01(CharacterMgr.Instance.DinasourLevel / 45f) * 8f + 4f;
        Vector3 rangeLocalPos = Vector3.zero;
        rangeLocalPos.y = scaleValue;
        rangeGO.transform.localPosition = rangeLocalPos;
        missileGO.transform.up = Vector3.down;
        StartCoroutine(IEPlay());
    }

    IEnumerator IEPlay()
    {
        // The position at Setup time is the landing point; the missile is lifted to y 30 and
        // tweened back down after 0.1 s.
        Vector3 resPos = transform.position;
        Vector3 startPos = resPos;
        startPos.y = 30;
        transform.position = startPos;
        Tween tw = transform.DOMove(resPos, 0.3f).SetDelay(0.1f);

        yield return tw.WaitForCompletion();

        rangeGO.SetActive(true);
        rangeGO.GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(delayTime);

        Explode();
    }

    void Explode()
    {
        //播放特效
        GamePSParam psParam = new GamePSParam("MoGuYun", 2f, transform.position);
        GamePSPool.Instance.PlayPS(psParam);

        // Cast distance is only 0.1, so this is essentially a sphere of radius 17 around the
        // impact point on layers 12 and 0, with at most 20 hits read.
        int hitCount = Physics.SphereCastNonAlloc(transform.position, radius, transform.forward, attackCheckRaycastHitArr, 0.1f, (1 << 12) | (1 << 0));
        if (hitCount > 0)
        {
            for (int i = 0; i < hitCount; i++)
            {
                RaycastHit hit = attackCheckRaycastHitArr[i];
                if (hit.collider.CompareTag("Player"))
                {
                    DinosaurControllerBase hitBeHitDinosaur = hit.transform.GetComponent<DinosaurControllerBase>();
                    // No player is skipped here, the owner included, and BeMissileAttack receives
                    // the missile itself.
                    if (hitBeHitDinosaur != null)
                    {
                        hitBeHitDinosaur.dinosaurProp.BeMissileAttack(this);
                    }
                }
                else if (hit.collider.CompareTag("Obstacle"))
                {
                    hit.transform.GetComponent<PlanetObjBase>().BeHitByProp(this);
                }
            }
        }
        Recycle();
        // Sound plays only when the owner is not an NPC.
        if (!selfDinosaur.isNpc)
        {
            AudioManager.Instance.PlaySound(SoundName.Missile);
        }
    }
}
