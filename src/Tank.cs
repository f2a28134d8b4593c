/*
 * An enemy tank that, during play, checks every attackInterval seconds for a dinosaur within
 * radius, aims its turret and fires through BulletMgr. It pauses its MoveObject path while firing
 * when isStandToFire is set. A dinosaur targeted on consecutive checks gets 11 shots, then is
 * skipped in favour of any other dinosaur in range.
 */
using UnityEngine;
using DG.Tweening;

public class Tank : MonoBehaviour
{
    public Transform turretTransform;
    public Transform firePointTransform;

    Transform selfTransform;

    public int attack = 10;
    public float attackInterval = 0.3f;
    public float radius = 12;

    private RaycastHit[] attackCheckRaycastHitArr = new RaycastHit[7];

    private bool isFiring = false;
    [Header("是否停下攻击")]
    public bool isStandToFire = true;

    private float intervalCounter;
    public MoveObject moveObject;

    DinosaurControllerBase curDinosaur;

    int attackTimes;

    const int MaxAttackTimes = 10;

    void Start()
    {
        selfTransform = transform;
        moveObject = GetComponent<MoveObject>();
    }

    void Update()
    {
        if(GameMgr.Instance.gameState == GameState.Playing)
        {
            intervalCounter += Time.deltaTime;
            if (intervalCounter > attackInterval)
            {
                intervalCounter = 0;

                bool isHit = AttackCheck();
                if (isFiring != isHit)
                {
                    isFiring = isHit;
                    // With isStandToFire false the path is resumed, never paused, whenever the
                    // firing state changes.
                    moveObject.SetPuase(isFiring && isStandToFire);
                }
            }
        }
    }

    void Attack(DinosaurControllerBase dinosaur)
    {
        Vector3 dir = (dinosaur.selfTransform.position + Vector3.up * 0.6f) - selfTransform.position;
        // Only the turret turns, and the body keeps following its path.
        turretTransform.forward = dir;
        BulletMgr.Instance.Fire(firePointTransform.position, dir, attack);
        attackTimes++;
    }

    bool AttackCheck()
    {

        // A sphere of radius is swept radius units forward on layer 12; at most 7 hits are read,
        // and the first dinosaur found is the only one shot.
        int hitCount = Physics.SphereCastNonAlloc(selfTransform.position, radius, selfTransform.forward, attackCheckRaycastHitArr, radius, 1 << 12);
        bool hitAny = false;

        if (hitCount > 0)
        {
            for (int i = 0; i < hitCount; i++)
            {
                var hit = attackCheckRaycastHitArr[i];
                var beHitDinosaur = hit.transform.GetComponent<DinosaurControllerBase>();
                if (beHitDinosaur != null)
                {
                    if (curDinosaur != beHitDinosaur)
                    {
                        curDinosaur = beHitDinosaur;
                        attackTimes = 0;
                    }
                    else if (curDinosaur == beHitDinosaur)
                    {
                        // A skipped target leaves hitAny false if no other dinosaur follows, which
                        // resumes the path.
                        if (attackTimes > MaxAttackTimes)
                        {
                            continue;
                        }
                    }

                    Attack(beHitDinosaur);
                    hitAny = true;
                    break;
                }
            }
        }

        return hitAny;
    }
}
