/*
 * Drives a child Animator for a dinosaur through named triggers, an IsAttack bool and a MoveSpeed
 * float, and forwards attack animation callbacks to the DinosaurMove found on a parent.
 */
using UnityEngine;

public class AnimatorMgr : MonoBehaviour
{

    public float moveSpeed = 1;

    public Animator anim;
    public DinosaurMove dinasourMove;
    /// <summary>
    /// Must run before any other method, since every other call dereferences anim or dinasourMove.
    /// </summary>
    public void Init()
    {
        anim = GetComponent<Animator>();
        dinasourMove = GetComponentInParent<DinosaurMove>();
    }

    public void Idle()
    {
        anim.SetTrigger("IdleTrigger");
    }

    public void StartMove()
    {
        anim.SetTrigger("MoveTrigger");
        anim.SetBool("IsAttack", false);
    }

    public void BackToMove()
    {
        anim.SetBool("IsAttack", false);
    }

    public void Attack()
    {
        anim.SetBool("IsAttack", true);
    }

    public void Yell()
    {
        anim.SetTrigger("YellTrigger");
    }

    /// <summary>
    /// Speed 0 freezes the whole animator; unpausing always restores 1.
    /// </summary>
    public void GamePause(bool isPause)
    {
        if (isPause)
        {
            anim.speed = 0;
        }
        else
        {
            anim.speed = 1;
        }
    }

    public void SetPlaySpeed(float speed)
    {
        moveSpeed = speed;
        anim.SetFloat("MoveSpeed", moveSpeed);
    }

    void AttackEvent()
    {
        dinasourMove.AttackEvent();
    }
}
