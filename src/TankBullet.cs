/*
 * A pooled bullet that flies in a straight line from its fire point and damages the first dinosaur
 * it collides with unless that dinosaur is shielded. It returns to BulletMgr on a hit or after
 * maxDistance.
 */
using UnityEngine;
using PathologicalGames;

public class TankBullet : MonoBehaviour
{
    public int attack = 10;

    public float maxDistance = 20f;
    public float speed = 10f;
    Vector3 startPos = Vector3.zero;
    Vector3 dir = Vector3.forward;

    Transform selfTransform;

    bool isRuning;

    public void Fire(Vector3 startPos, Vector3 direction,int attack)
    {
        // Update does nothing until this caches selfTransform and sets isRuning.
        this.selfTransform = transform;
        this.startPos = startPos;
        this.dir = direction;
        this.attack = attack;
        selfTransform.position = startPos;
        selfTransform.forward = direction;
        selfTransform.localScale = Vector3.one;
        selfTransform.gameObject.SetActive(true);
        isRuning = true;
    }

    public void Hit(DinosaurControllerBase dinosaur)
    {
        // The bullet is recycled before the shield check, so shielded targets still stop it.
        Recycle();
        if(dinosaur.dinosaurProp.isShield)
        {
            return;
        }

        Vector3 pos = (selfTransform.position + dinosaur.selfTransform.position) / 2;
        GamePSParam psParam = new GamePSParam("TX_Attack01", 2, pos);
        GamePSPool.Instance.PlayPS(psParam);

        dinosaur.SubAttackByProp(attack);
    }

    void OnCollisionEnter(Collision collision)
    {
        var dinosaur = collision.transform.GetComponent<DinosaurControllerBase>();
        if (dinosaur != null)
        {
            Hit(dinosaur);
        }
    }
    void Update()
    {
        if(isRuning)
        {
            // dir is used as given, so speed scales with its length: a direction of length 6 with
            // speed 10 moves 60 units per second.
            selfTransform.position += dir * speed * Time.deltaTime;

            // Squared lengths avoid a square root: with maxDistance 20 the bullet recycles past
            // squared distance 400.
            if((selfTransform.position-startPos).sqrMagnitude > (maxDistance * maxDistance))
            {
                Recycle();
            }
        }
    }

    public void Recycle()
    {
        isRuning = false;
        BulletMgr.Instance.Recycle(this);
    }
}
