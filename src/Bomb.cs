/*
 * A thrown bomb that waits delayTime seconds on a timer after Setup and then explodes. It plays an
 * effect and sweeps a sphere for players and obstacles, damaging every player but its owner, then
 * hands itself back to the owner through Recycle.
 */
using UnityEngine;
using DG.Tweening;

public class Bomb : PropBase
{

    private long timer;
    private float delayTime = 1;
    private RaycastHit[] attackCheckRaycastHitArr = new RaycastHit[20];
    private float radius = 10;

    public override void Setup(DinosaurControllerBase dinosaur)
    {
        this.selfDinosaur = dinosaur;
        // The timer id is kept in timer; Explode clears it to 0 when it fires.
        timer = TimerMgr.StartSimpletTimer(delayTime, Explode);
        attack = 50;

        transform.DOShakeRotation(0.5f, 90, 10, 90,true);
    }

    void Explode()
    {
        timer = 0;

        //播放特效
        GamePSParam psParam = new GamePSParam("DaoJu_DaoDan_BZ", 2f, transform.position);
        GamePSPool.Instance.PlayPS(psParam);

        // A radius 10 sphere is swept 10 units along forward on layers 12 and 0, and only the
        // first 20 hits are read.
        int hitCount = Physics.SphereCastNonAlloc(transform.position, radius, transform.forward, attackCheckRaycastHitArr, radius, (1 << 12) | (1 << 0));
        if(hitCount > 0)
        {
            for(int i = 0; i < hitCount; i++)
            {
                RaycastHit hit = attackCheckRaycastHitArr[i];
                if (hit.collider.CompareTag("Player"))
                {
                    DinosaurControllerBase hitBeHitDinosaur = hit.transform.GetComponent<DinosaurControllerBase>();
                    if(hitBeHitDinosaur != null)
                    {
                        // The owner is skipped, so its own bomb never hurts it.
                        if(hitBeHitDinosaur == this.selfDinosaur)
                        {
                            continue;
                        }

                        hitBeHitDinosaur.dinosaurProp.BeBombAttack(this.selfDinosaur);
                    }
                }
                else if(hit.collider.CompareTag("Obstacle"))
                {
                    hit.transform.GetComponent<PlanetObjBase>().BeHitByProp(this);
                }
            }
        }
        // Recycle runs before the sound, and the sound is heard only when the owner is not an NPC.
        Recycle();
        if (!selfDinosaur.isNpc)
        {
            AudioManager.Instance.PlaySound(SoundName.Explosion);
        }
    }
}
