/*
 * Drives one dinosaur's movement and melee targeting through its Rigidbody. Init caches components
 * and base stats, and SetLevel layers level values and lottery bonuses on top. StartMove turns on
 * physics and periodic target scanning, and StopMove turns both off. UpdateFrame is not a Unity
 * message, so it runs only when something calls it. Each call moves and turns the body, rescans
 * the area ahead into touchObjList on every fourth call and picks the closest entry as
 * curAttackObj, then updates the touched objects. AttackEvent hits curAttackObj, and SetFreeze
 * suspends the whole frame update.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 移动
/// </summary>
public class DinosaurMove : MonoBehaviour
{
	public int id;            //角色ID
	public bool isMove;							//是否移动状态
	public float moveSpeed = 10f;               //移动速度
	public Vector3 moveDirection = Vector3.forward;     //运动方向
	public float curSpeed;               //移动速度
	public Vector3 curMoveDirection;     //运动方向
	protected Transform selfTransform;   //自身的Transform
	public Rigidbody rigidbody;
	private Vector3 velocityChange;
	private CharacterController characterCon;

	/// <summary>
	/// Fraction of moveSpeed kept while turning toward an attack target; with moveSpeed 10 and 0.8,
	/// curSpeed becomes 8.
	/// </summary>
	[Range(0.001f, 1f)]
	private float attackMoveSpeedPrecent = 0.8f;
	public float bodyAngleSpeed = 10f;
    public PlanetObjBase curAttackObj;
	public bool isAttackObj;

	public AnimatorMgr animatorMgr;
	public DinosaurControllerBase dinosourController;
    
	public int attack = 100;

	public int level = 1;
	public float bodyScale = 1f;


	/// <summary>
	/// Rebuilt from scratch on every scan, so it only holds obstacles found by the latest sphere
	/// cast or added since.
	/// </summary>
	public List<PlanetObjBase> touchObjList = new List<PlanetObjBase>();

	private float attackInterval = 0.85f;

	private float atkIntervalCal = 0f;
	private CapsuleCollider capsuleCollider;
	/// <summary>
	/// The counter must exceed this value before a scan runs, so with 3 a scan happens on every
	/// fourth UpdateFrame call.
	/// </summary>
	private static int checkAttackObjInterval = 3;
	private bool isFirstMove;
	private bool isSpeedup;
    private bool isFreeze;
	/// <summary>
	/// Preallocated hit buffer for the non-allocating sphere cast; hits beyond its 100 slots are
	/// not reported.
	/// </summary>
	private RaycastHit[] attackObjHitArr = new RaycastHit[100];
    /// <summary>
    /// Lottery bonuses that SetLevel adds back on every level change, so they survive levelling.
    /// </summary>
    public int addattackByLottery;
    public float addbodyScaleByLottery;

    /// <summary>
    /// Must run before the other members, since most of them use the cached components. It ends at
    /// level 1 with physics off, so the body stays still until StartMove.
    /// </summary>
    public virtual void Init(int id)
    {
        this.id = id;
        selfTransform = transform;
        characterCon = GetComponent<CharacterController>();
        rigidbody = GetComponent<Rigidbody>();
        animatorMgr = GetComponentInChildren<AnimatorMgr>();
        capsuleCollider = GetComponent<CapsuleCollider>();
        // These values are recomputed by SetLevel(1) below, which also calls into animatorMgr, so
        // the component lookups have to come first.
        moveSpeed = SingletonBase<SelfAnimalData>.Instance.GetMoveSpeed(id);
        bodyAngleSpeed = SingletonBase<SelfAnimalData>.Instance.GetRotateSpeed(id);
		attack = SingletonBase<SelfAnimalData>.Instance.GetAttack(id);

        animatorMgr.Init();

        SetLevel(1);
        isFirstMove = false;
        SetPhysic(false);

    }

    /// <summary>
    /// Kinematic with the collider off means forces and collisions do not move the body; passing
    /// true reverses both.
    /// </summary>
    public void SetPhysic(bool isEnable)
    {
        rigidbody.isKinematic = !isEnable;
        capsuleCollider.enabled = isEnable;
    }

    /// <summary>
    /// Attack is base plus level attack plus lottery attack, and speed is the base speed times the
    /// level multiplier. Example: base speed 10 and multiplier 1.2 give moveSpeed 12.
    /// </summary>
    public void SetLevel(int lvl)
    {
        level = lvl;
        
		int lvlAtk = SingletonBase<DinosaurLevelData>.Instance.GetAttack(lvl);
        float lvlSpeed = SingletonBase<DinosaurLevelData>.Instance.GetSpeed(lvl);
        bodyScale = SingletonBase<DinosaurLevelData>.Instance.GetBodyScale(lvl) + addbodyScaleByLottery;
        float speedPlayer = SingletonBase<DinosaurLevelData>.Instance.GetAnimatorSpeed(lvl);
        

		attack = SingletonBase<SelfAnimalData>.Instance.GetAttack(id) + lvlAtk +addattackByLottery;

		moveSpeed = SingletonBase<SelfAnimalData>.Instance.GetMoveSpeed(id) * lvlSpeed;
        animatorMgr.SetPlaySpeed(speedPlayer);
        // Scale is tweened over two seconds, so the transform lags bodyScale, while GetBodyRadius
        // and the sphere cast use bodyScale at once.
        transform.DOScale(new Vector3(bodyScale, bodyScale, bodyScale), 2f);


        // Reread from the base value so that repeated SetLevel calls do not compound the
        // multiplier.
        bodyAngleSpeed = SingletonBase<SelfAnimalData>.Instance.GetRotateSpeed(id);
        float speedBodyAngle = SingletonBase<DinosaurLevelData>.Instance.GetBodyRotateSpeed(lvl);
        bodyAngleSpeed *= speedBodyAngle;
    }

    //添加攻击力
	public void AddAttack(int attack)
	{
		// Replaces rather than accumulates: a second call overwrites the earlier lottery attack
		// bonus, and the level attack is kept, as SetLevel builds it.
		this.attack = SingletonBase<SelfAnimalData>.Instance.GetAttack(id) + SingletonBase<DinosaurLevelData>.Instance.GetAttack(level) + attack;
        addattackByLottery = attack;
    }
    //添加体型
	public void AddBodyScale(float addscale)
	{
		// Only bodyScale changes here; the transform keeps its scale until the next SetLevel
		// tween, which includes the stored bonus.
		bodyScale += addscale;
        addbodyScaleByLottery = addscale;
    }

	public void SetSpeedup(bool isSpeedup)
	{
		this.isSpeedup = isSpeedup;
	}

	public float GetBodyHeight()
	{
		return capsuleCollider.height;
	}

	public float GetBodyRadius()
	{
		return capsuleCollider.radius * bodyScale;
	}

	/// <summary>
	/// The lottery bonuses are not cleared, so SetLevel(1) still adds them.
	/// </summary>
	public void Reset()
	{
		SetLevel(1);
		selfTransform.localScale = Vector3.one;
		isFirstMove = false;
		touchObjList.Clear();
		curAttackObj = null;
		isAttackObj = false;
    }

	/// <summary>
	/// Restores the direction and speed from the configured values and arms the periodic scan that
	/// UpdateFrame runs.
	/// </summary>
	public virtual void StartMove()
	{
        SetPhysic(true);
        isMove = true;
        curMoveDirection = moveDirection;
        curSpeed = moveSpeed;
        isCheckAttackObj = true;
    }

	public virtual void StopMove()
	{
        SetPhysic(false);
        isMove = false;
		animatorMgr.Idle();
        isCheckAttackObj = false;
    }

    /// <summary>
    /// A zero vector keeps the direction zero, which MoveByForce treats as standing still.
    /// isFirstMove latches, so the animator's move state starts only on the first non-zero
    /// direction after Init or Reset.
    /// </summary>
    public void SetMoveDirection(Vector3 direction)
    {
		moveDirection = direction.normalized;
		curMoveDirection = direction.normalized;
		if(isFirstMove == false && direction != Vector3.zero)
		{
			isFirstMove = true;
			animatorMgr.StartMove();
		}
    }

    public void UpdateFrame()
    {
		// While frozen, nothing moves, no scan runs and touched objects get no frame update.
		if (isFreeze)
			return;
        
        MoveByForce();
		if(isCheckAttackObj)
		{
			UpdateCheckAttackObj();
		}
        UpdateTouchObject();

    }


	private int checkAttackObjCounter = 0;
    private bool isCheckAttackObj = false;

	/// <summary>
	/// Moves with MovePosition and MoveRotation rather than forces. While a target is held, the
	/// body turns toward the target but still travels along curMoveDirection at reduced speed.
	/// Otherwise it turns toward the move direction at bodyAngleSpeed.
	/// </summary>
	public void MoveByForce()
    {
        if (!isMove)
            return;
        
		if (curMoveDirection == Vector3.zero)
			return;
        if(isAttackObj)
        {
            Vector3 direction = curAttackObj.transform.position - selfTransform.position;
            // y is flattened so the turn stays around the vertical axis.
            direction.y = 0;
            Quaternion look = Quaternion.LookRotation(direction.normalized);
            // A Lerp factor of deltaTime times 6 closes a fixed share of the remaining angle each
            // frame, so the turn eases out instead of running at constant speed.
            Quaternion euler = Quaternion.Lerp(selfTransform.rotation, look, Time.deltaTime * 6f);
            rigidbody.MoveRotation(euler);
            curSpeed = moveSpeed * attackMoveSpeedPrecent;
        }
        else
        {
            Quaternion look = Quaternion.LookRotation(curMoveDirection.normalized);
            Quaternion euler = Quaternion.Lerp(selfTransform.rotation, look, Time.deltaTime * bodyAngleSpeed);
            rigidbody.MoveRotation(euler);
            if (isSpeedup)
            {
                // Example: moveSpeed 10 and speedupPercent 0.5 give 15.
                curSpeed = moveSpeed * (1 + BuildSetting.Instance.speedupPercent);
            }
            else
            {
                curSpeed = moveSpeed;
            }
        }
			
			// Travel follows the input direction, not the facing, so an attacking dinosaur can
			// slide sideways while it faces its target.
			rigidbody.MovePosition(rigidbody.position + curMoveDirection * curSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Does nothing without a current target, so an attack animation event fired with no target is
    /// ignored.
    /// </summary>
    public void AttackEvent()
    {
		if(isAttackObj)
		{
			Attack();
		}
    }

	private void Attack()
	{

		  
		  Vector3 direction = curAttackObj.transform.position - selfTransform.position;
		  curAttackObj.BeHit(direction.normalized, this);

	}

	private IEnumerator IEDelayRemove(PlanetObjBase pObj)
	{
		yield return new WaitForSeconds(0.5f);
		RemoveAttackObject(pObj);

	}

	/// <summary>
	/// Null and already listed objects are ignored, so the list holds no duplicates.
	/// </summary>
	public void AddAttackObject(PlanetObjBase atkObj)
	{
		if(atkObj == null)
		{
			return;
		}
		if(touchObjList.IndexOf(atkObj) < 0)
			touchObjList.Add(atkObj);
	}

	/// <summary>
	/// Returns false with no change while not moving. Otherwise it drops the current target even if
	/// atkObj was not that target or was not listed, and then retargets the closest remaining
	/// entry. The old target gets no ChangeBeAttackState call on this path.
	/// </summary>
	public bool RemoveAttackObject(PlanetObjBase atkObj)
	{
		if(isMove == false)
			return false;
		if(atkObj == null)
		{
			return false;
		}
		bool isRemove = false;
		if(touchObjList.IndexOf(atkObj) >= 0)
		{
			touchObjList.Remove(atkObj);
			isRemove = true;
		}
        curAttackObj = null;
        isAttackObj = false;


        SetAttackClosestObj();
		return isRemove;
	}

	/// <summary>
	/// Objects whose hp is below attack are destroyed on contact instead of being targeted.
	/// Example: attack 100 destroys an object with hp 99 but targets one with hp 100. The current
	/// target is never destroyed here.
	/// </summary>
	private bool CheckAndDestoryObj(PlanetObjBase obj)
	{
		if(obj.curHp >= attack)
			return false;
		if(obj == curAttackObj)
			return false;
		obj.BeDestory(this);
		return true;
	}

	private void UpdateTouchObject()
    {
		float dt = Time.deltaTime;
		for(int ii = 0, length = touchObjList.Count; ii < length; ii++)
		{
			if(touchObjList[ii].jellyEffect != null)
				touchObjList[ii].UpdateFrame(dt);
		}
    }

	private void UpdateCheckAttackObj()
	{
		checkAttackObjCounter++;
		if(checkAttackObjCounter > checkAttackObjInterval)
		{
			checkAttackObjCounter = 0;
			touchObjList.Clear();
		    CheckAttackObj();
		    SetAttackClosestObj();
			
		}
	}

	/// <summary>
	/// The sphere has the scaled body radius, is raised by that radius and is cast forward 1.5
	/// radii on layer mask 1, the Default layer. Example: radius 0.5 and scale 2 give a sphere of
	/// radius 1 centred 1 up, swept 1.5 ahead. Only hits tagged Obstacle that carry PlanetObjBase
	/// count.
	/// </summary>
	private void CheckAttackObj()
	{
		var pos = selfTransform.position;
        var radius = capsuleCollider.radius * bodyScale;
        pos.y += radius;
        int hitnum = Physics.SphereCastNonAlloc(pos, radius, selfTransform.forward, attackObjHitArr,
             radius * 1.5f, 1);
		if(hitnum > 0)
		{
			for(int ii = 0; ii < hitnum; ii++)
			{
				var nearHit = attackObjHitArr[ii];
				if(nearHit.transform.CompareTag("Obstacle"))
				{
					PlanetObjBase pTouchObj = nearHit.transform.gameObject.GetComponent<PlanetObjBase>();
					if(pTouchObj != null)
					{
						if (!CheckAndDestoryObj(pTouchObj))
						{
							AddAttackObject(pTouchObj);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The current target is kept as long as the latest scan still lists it, and then the animator
	/// is left alone. Once the target has left the list, it gets ChangeBeAttackState and is
	/// replaced by the closest entry, and the animator switches to attack, or back to move when the
	/// list is empty.
	/// </summary>
	private void SetAttackClosestObj()
    {
		var closestObj = GetClosestObj();
		if(curAttackObj == null)
		{
			curAttackObj = closestObj;
		}
		else 
		{
			if(touchObjList.IndexOf(curAttackObj) >= 0)
				return;
			curAttackObj.ChangeBeAttackState();
			curAttackObj = closestObj;
		}
		if (curAttackObj != null)
        {
            isAttackObj = true;
            animatorMgr.Attack();
        }
        else
        {
            isAttackObj = false;
            animatorMgr.BackToMove();
        }

    }

	/// <summary>
	/// Compares squared distances from the collider centre, which keeps the order and skips square
	/// roots. With equal distances the first entry wins, and an empty list gives null.
	/// </summary>
	private PlanetObjBase GetClosestObj()
	{
		PlanetObjBase closestObj = null;
		var curPos = selfTransform.position + capsuleCollider.center;
		float closeDistance = Mathf.Infinity;
		for(int ii = 0; ii < touchObjList.Count; ii++)
		{
			var dir = curPos - touchObjList[ii].transform.position;
			var dis = dir.sqrMagnitude;
			if(dis < closeDistance)
			{
				closeDistance = dis;
				closestObj = touchObjList[ii];
			}
		}
		return closestObj;
	}



		// 获取身体的大小
	public float GetBodySize()
	{
		return capsuleCollider.height * bodyScale;
	}


	/// <summary>
	/// Applies an impulse along the normalized direction, keeping its y part. An impulse moves a
	/// Rigidbody only while it is non-kinematic, so the hit lands only between StartMove and
	/// StopMove.
	/// </summary>
	public void BeHitByOtherDinosour(Vector3 direction)
	{
		if (isFreeze)
			return;
		direction = direction.normalized;
		rigidbody.AddForce(direction * BuildSetting.Instance.attackForce, ForceMode.Impulse);
    }

    public void SetFreeze(bool isFreeze)
    {
        // Freezing stops UpdateFrame and knockback and pauses the animator. The rigidbody keeps
        // its physics state.
        this.isFreeze = isFreeze;
        animatorMgr.GamePause(isFreeze);
    }
}
