/*
 * An enemy helicopter with spinning rotors that, during play, checks every attackInterval seconds
 * for a dinosaur within radius, fires a bullet at it through BulletMgr and pauses its MoveObject
 * path while firing. Between checks it turns toward the last target, and a dinosaur targeted on
 * consecutive checks gets at most 11 shots before it is skipped.
 */
using UnityEngine;
using DG.Tweening;

public class Helicopter : MonoBehaviour
{
    public Transform rotorTail;
    public Transform rotorMain;
    public Transform firePointTransform;

    public int attack = 10;
    public float attackInterval = 0.3f;
    public float radius = 12;

    private RaycastHit[] attackCheckRaycastHitArr = new RaycastHit[7];
    public float angleSpeed = 20;

    Transform selfTransform;

    private float intervalCounter;
    private bool isFiring = false;

    public MoveObject moveObject;

    DinosaurControllerBase targetDinosaur;
    DinosaurControllerBase curDinosaur;
    int attackTimes;
    const int MaxAttackTimes = 10;

    void Start()
    {
        StartMove();

        selfTransform = transform;
        moveObject = GetComponent<MoveObject>();
    }

    void StartMove()
    {
        // Infinite incremental loops keep the rotors turning for the life of the object.
        rotorTail.DOBlendableLocalRotateBy(new Vector3(180, 0, 0), 0.1f,RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        rotorMain.DOBlendableLocalRotateBy(new Vector3(0, 180, 0), 0.2f, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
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
                // Only a change in firing state touches MoveObject, so the path is paused on the
                // first hit and resumed on the first empty check.
                if (isFiring != isHit)
                {
                    isFiring = isHit;
                    moveObject.SetPuase(isFiring);
                }
            }

            if (targetDinosaur != null)
            {
                Vector3 dir = ((targetDinosaur.selfTransform.position + Vector3.up * 0.6f) - selfTransform.position);
                // Blends the current facing toward the aim point, then clamps the vertical part to
                // between -0.2 and 0.5 so the nose cannot tilt steeply.
                dir = Vector3.Lerp(selfTransform.forward, dir, angleSpeed * Time.deltaTime).normalized;
                dir.y = Mathf.Clamp(dir.y, -0.2f, 0.5f);
                selfTransform.forward = dir;
            }
        }
    }

    void Attack(DinosaurControllerBase dinosaur)
    {
        Vector3 dir = (dinosaur.selfTransform.position + Vector3.up * 0.6f) - selfTransform.position;
        BulletMgr.Instance.Fire(firePointTransform.position, dir, attack);
        attackTimes++;
    }

    bool AttackCheck()
    {

        int hitCount = Physics.SphereCastNonAlloc(selfTransform.position, radius, selfTransform.forward, attackCheckRaycastHitArr, radius, 1 << 12);
        bool hitAny = false;

        // Cleared each check, so the turning in Update stops when nothing is hit.
        targetDinosaur = null;
        if (hitCount > 0)
        {
            for (int i = 0; i < hitCount; i++)
            {
                var hit = attackCheckRaycastHitArr[i];
                var beHitDinosaur = hit.transform.GetComponent<DinosaurControllerBase>();
                if (beHitDinosaur != null)
                {
                    if(curDinosaur != beHitDinosaur)
                    {
                        curDinosaur = beHitDinosaur;
                        attackTimes = 0;
                    }
                    else if(curDinosaur == beHitDinosaur)
                    {
                        // A new target starts at 0 and each Attack adds 1, so shots are fired at
                        // counts 0 through 10 and the 12th check skips it; another dinosaur in
                        // range then takes over and resets the count.
                        if(attackTimes>MaxAttackTimes)
                        {
                            continue;
                        }
                    }
                    Attack(beHitDinosaur);
                    targetDinosaur = beHitDinosaur;
                    hitAny = true;
                    break;
                }
            }
        }

        return hitAny;
    }
}
