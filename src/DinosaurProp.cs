/*
 * Holds one pickup item per dinosaur and applies its effect when the item is used. AddProp draws
 * an item weighted by rank and score scale, then refreshes the UI for the player or schedules an
 * automatic UseProp for an NPC; UseProp runs the matching Start method and empties the slot.
 * Shield, speed-up and electric shock each pair a flag, a TimerMgr handle and an effect transform
 * spawned from the GamePSPool pool, and their Stop methods despawn the effect and zero the handle.
 * StartElectricShock and the Be...Attack methods take hits from other dinosaurs' items and move
 * score between the two controllers unless a shield is up.
 */
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;

public class DinosaurProp : MonoBehaviour
{
    public DinosaurControllerBase dinosourController;

    /// <summary>
    /// Single item slot; a new pickup replaces an unused item.
    /// </summary>
    public PropType curPropType = PropType.None;
    public bool isShield = false;
    /// <summary>
    /// A zero handle means no timer is running, which Reset relies on.
    /// </summary>
    private long shieldTimer = 0;
    private Transform shieldTransform;

    private bool isSpeedup = false;
    private long speedupTimer = 0;
    private Transform speedupTransform;

    private Transform electricityNetTransform;

    private bool isElectricShock = false;
    private long electricShockTimer = 0;
    private Transform electricShockTransform;

    /// <summary>
    /// Defaults that Init overwrites from BuildSetting.
    /// </summary>
    private float shieldDuration = 3f;
    private float speedupDuration = 3f;
    private float electricShockDuration = 3f;

    public long bombTimer = 0;


    private SpawnPool psPool;

    /// <summary>
    /// Must run before any item is used, since every effect spawns from psPool.
    /// </summary>
    public void Init()
    {
        curPropType = PropType.None;
        psPool = PoolManager.Pools["GamePSPool"];
        shieldDuration = BuildSetting.Instance.shieldDuration;
        speedupDuration = BuildSetting.Instance.speedupDuration;
        electricShockDuration = BuildSetting.Instance.electricShockDuration;
    }

    public void AddProp()
    {
        curPropType = GetRandomProp();
        if (!dinosourController.isNpc)
        {
            GameUIPanel.Instance.RefreshProp();

        }
        else
        {
            // The integer Random.Range excludes its upper bound, so the NPC's delay is a whole
            // number from 1 to 4.
            TimerMgr.StartSimpletTimer(UnityEngine.Random.Range(1, 5), NPCUseProp);
        }
        if (!dinosourController.isNpc)
            AudioManager.Instance.PlaySound(SoundName.PropItemBox);
    }


    /// <summary>
    /// Skips the rank weights and picks among the three damaging items only, then sets the
    /// AddPropByLottery preference to 0.
    /// </summary>
    public void AddDamageProp()
    {
        curPropType = GetDamagePropType();
        if (!dinosourController.isNpc)
        {
            GameUIPanel.Instance.RefreshProp();
            AudioManager.Instance.PlaySound(SoundName.PropItemBox);
        }

        PlayerPrefs.SetInt("AddPropByLottery", 0);
    }
    PropType GetDamagePropType()
    {
        // Gives 0, 1 or 2, so each damaging item has a one-in-three chance.
        var ran = Random.Range(0, 3);
        if (ran == 0)
        {
            return PropType.Bomb;
        }
        else if (ran == 1)
        {
            return PropType.ElectricityNet;
        }
        else if (ran == 2)
        {
            return PropType.Missile;
        }
        return PropType.None;
    }

    private void NPCUseProp()
    {
        UseProp();
    }

    /// <summary>
    /// The slot is cleared after the switch, so each item works once. FlyShoe maps to the speed-up.
    /// </summary>
    public void UseProp()
    {
        if (curPropType == PropType.None)
            return;
        switch (curPropType)
        {
            case PropType.Shield:
                {
                    StartShield();
                }
                break;
            case PropType.FlyShoe:
                {
                    StartSpeedup();
                }
                break;
            case PropType.ElectricityNet:
                {
                    StartElectricityNet();
                }
                break;
            case PropType.Bomb:
                {
                    StartBomb();
                }
                break;
            case PropType.Missile:
                {
                    StartMissile();
                }
                break;
        }
        curPropType = PropType.None;

    }

    //根据排名概率获取奖励
	public PropType GetRandomProp()
	{
        // ScoreScale is truncated to an int for the eligibility table; for example 2.7 becomes 2.
        var scoreScale = (int)dinosourController.ScoreScale;
        var curRank = GameMgr.Instance.GetCurRank(dinosourController);
        var list = SingletonBase<PropData>.Instance.GetEligiblePropIdList(curRank, scoreScale);
        return SingletonBase<PropData>.Instance.GetPropByWeight(list);
    }


    /// <summary>
    /// Bomb has no Stop method, so only its handle is cleared. The other three effects run their
    /// Stop methods to despawn the effect and undo the speed-up or freeze.
    /// </summary>
    public void Reset()
    {
        curPropType = PropType.None;
        if (shieldTimer != 0)
        {
            TimerMgr.StopTimer(shieldTimer);
            StopShield();
        }
        if(speedupTimer != 0)
        {
            TimerMgr.StopTimer(speedupTimer);
            StopSpeedup();
        }
        if(bombTimer != 0)
        {
            TimerMgr.StopTimer(bombTimer);
            bombTimer = 0;
        }

        if (electricShockTimer != 0)
        {
            TimerMgr.StopTimer(electricShockTimer);
            StopElectricShock();
        }
        
        
    }

    private void StartShield()
    {
        if (!dinosourController.isNpc)
            AudioManager.Instance.PlaySound(SoundName.Shield);

        // A second shield restarts the full duration instead of adding to it and spawns no second
        // effect. Example: used with 1 second left, it runs 3 more seconds, not 4.
        if (isShield)
        {
            TimerMgr.StopTimer(shieldTimer);
            shieldTimer = TimerMgr.StartSimpletTimer(shieldDuration, StopShield);
            return;
        }
        isShield = true;
        shieldTimer = TimerMgr.StartSimpletTimer(shieldDuration, StopShield);
        // The shield effect is sized per dinosaur id, not by current body scale.
        var scale = SingletonBase<SelfAnimalData>.Instance.GetSheildScale(dinosourController.infoData.dinosourId);

        shieldTransform = psPool.Spawn("Shield");
        shieldTransform.SetParent(transform);
        shieldTransform.localPosition = Vector3.zero;
        shieldTransform.localScale = new Vector3(scale, scale, scale);
        shieldTransform.gameObject.SetActive(true);
    }

    private void StopShield()
    {
        isShield = false;
        TimerMgr.StopTimer(shieldTimer);
        shieldTimer = 0;
        // Reparented to the pool before despawning so the pooled effect no longer follows this
        // dinosaur.
        shieldTransform.SetParent(psPool.transform);
        psPool.Despawn(shieldTransform);
        shieldTimer = 0;
    }

    private void StartSpeedup()
    {
        if (!dinosourController.isNpc)
            AudioManager.Instance.PlaySound(SoundName.Speedup);

        if (isSpeedup)
        {
            TimerMgr.StopTimer(speedupTimer);
            speedupTimer = TimerMgr.StartSimpletTimer(speedupDuration, StopSpeedup);
            return;
        }
        // Like the shield, a repeated speed-up only restarts the timer; this path also tells
        // DinosaurMove to raise its speed.
        isSpeedup = true;
        speedupTimer = TimerMgr.StartSimpletTimer(speedupDuration, StopSpeedup);
        dinosourController.dinosaurMove.SetSpeedup(isSpeedup);

        speedupTransform = psPool.Spawn("Speedup");
        speedupTransform.SetParent(transform);
        speedupTransform.localPosition = Vector3.zero;
        speedupTransform.localRotation = Quaternion.identity;
        speedupTransform.localScale = Vector3.one;
        speedupTransform.gameObject.SetActive(true);
    }

    private void StopSpeedup()
    {
        isSpeedup = false;
        speedupTimer = 0;
        dinosourController.dinosaurMove.SetSpeedup(isSpeedup);
        speedupTransform.SetParent(psPool.transform);
        psPool.Despawn(speedupTransform);
        speedupTimer = 0;
    }

    private void StartElectricityNet()
    {
        // Placed at the current position but not parented, so the net stays where it was dropped.
        // It is scaled by body size and told which controller owns it.
        electricityNetTransform = psPool.Spawn("ElectricityNet");
        electricityNetTransform.position = transform.position;
        electricityNetTransform.gameObject.SetActive(true);
        var scale = dinosourController.dinosaurMove.bodyScale;
        electricityNetTransform.localScale = new Vector3(scale, scale, scale);
        electricityNetTransform.GetComponent<ElectricityNetCheck>().Setup(dinosourController);
    }

    /// <summary>
    /// A shield blocks the shock entirely. A repeat shock while already shocked only restarts the
    /// timer, so score moves once per shock period.
    /// </summary>
    public void StartElectricShock(DinosaurControllerBase attackDinosaur)
    {
        if (isShield) return;

        if (isElectricShock)
        {
            TimerMgr.StopTimer(electricShockTimer);
            electricShockTimer = TimerMgr.StartSimpletTimer(electricShockDuration, StopElectricShock);
            return;
        }
        isElectricShock = true;
        electricShockTimer = TimerMgr.StartSimpletTimer(electricShockDuration, StopElectricShock);
        // Freezing the move component stops movement for the shock's duration.
        dinosourController.dinosaurMove.SetFreeze(true);
        var para = new GamePSParam("BUFF_DianWang_ShouJi02", 1f, transform, 0);
        GamePSPool.Instance.PlayPS(para);

        electricShockTransform = psPool.Spawn("BUFF_DianWang_Suo");
        electricShockTransform.SetParent(transform);
        electricShockTransform.localPosition = Vector3.zero;
        electricShockTransform.localScale = Vector3.one;
        electricShockTransform.gameObject.SetActive(true);

        var attackPercent = BuildSetting.Instance.electricAttackPercent;
        // Example: BaseScoreCount 200 and electricAttackPercent 0.1 move 20 from this dinosaur to
        // the attacker; the int cast drops fractions.
        var attack = (int)(dinosourController.BaseScoreCount * attackPercent);
        dinosourController.SubAttackByProp(attack);
        attackDinosaur.AddAttackByProp(attack);

        // The hit sound plays when either party is not an NPC.
        if(!dinosourController.isNpc || !attackDinosaur.isNpc)
        {
            AudioManager.Instance.PlaySound(SoundName.ElectricityNet_Hit);
        }

    }

    private void StopElectricShock()
    {
        isElectricShock = false;
        electricShockTimer = 0;
        dinosourController.dinosaurMove.SetFreeze(false);
        electricShockTransform.SetParent(psPool.transform);
        psPool.Despawn(electricShockTransform);
        electricShockTimer = 0;
    }

    private void StartBomb()
    {
        // Each tick spawns a bomb at the dinosaur's position at that moment, so the bombs trail
        // behind it. bombTimer keeps the handle for Reset.
        bombTimer = TimerMgr.StartRepeatTimer(0, 0.5f, 5, () =>
        {
            var trans = psPool.Spawn("Bomb");
            trans.position = transform.position;
            trans.gameObject.SetActive(true);
            trans.GetComponent<Bomb>().Setup(dinosourController);
        }, null);

    }


    /// <summary>
    /// Unlike the missile, a bomb hit moves score without knockback.
    /// </summary>
    public void BeBombAttack(DinosaurControllerBase attackDinosaur)
    {
        if (isShield) return;
        var attackPercent = BuildSetting.Instance.bombAttackPercent;
        var attack = (int)((dinosourController.BaseScoreCount) * attackPercent);
        dinosourController.SubAttackByProp(attack);
        attackDinosaur.AddAttackByProp(attack);
    }

    public void RecycleProp(PropBase prop)
    {
        psPool.Despawn(prop.transform);
    }

    /// <summary>
    /// One missile rises from the user, and one is spawned at each of the two nearest opponents. At
    /// least two other dinosaurs have to be in GameMgr's list.
    /// </summary>
    private void StartMissile()
    {
        int missileNum = 2;
        var dinosaurList = GetCloserOtherDinosaurList();

        var trans = psPool.Spawn("Missile");
        trans.position = transform.position;
        trans.gameObject.SetActive(true);
        trans.GetComponent<Missile>().SetMoveup(dinosourController);

        for (int ii = 0; ii < missileNum; ii++)
        {
            var missileTrans = psPool.Spawn("Missile");
            missileTrans.position = dinosaurList[ii].transform.position;
            missileTrans.gameObject.SetActive(true);
            missileTrans.GetComponent<Missile>().Setup(dinosourController);
        }
        if (!dinosourController.isNpc)
            AudioManager.Instance.PlaySound(SoundName.MissileFire);
    }

    /// <summary>
    /// Knockback and score loss apply even to the user's own missile; the score goes to the
    /// attacker only when the attacker is someone else.
    /// </summary>
    public void BeMissileAttack(Missile missile)
    {
        if (isShield) return;

        var attackDinosaur = missile.selfDinosaur;
        var attackPercent = BuildSetting.Instance.missileAttackPercent;
        var attack = (int)((dinosourController.BaseScoreCount) * attackPercent);
        dinosourController.SubAttackByProp(attack);

        // Points from the missile to this dinosaur, so the knockback pushes away from the blast.
        var direction = transform.position - missile.transform.position;

        dinosourController.dinosaurMove.BeHitByOtherDinosour(direction);
        if (attackDinosaur != dinosourController)
        {
            attackDinosaur.AddAttackByProp(attack);
        }
    }

    //获取距离最近的对手
    private List<DinosaurControllerBase> GetCloserOtherDinosaurList()
    {
        // Copies GameMgr's list so that removing self and sorting leave the shared list untouched.
        // The sort puts the nearest opponent first by squared distance.
        var list = new List<DinosaurControllerBase>();
        list.AddRange(GameMgr.Instance.dinosourList);
        list.Remove(dinosourController);
        list.Sort((a, b) =>
        {
            var disA = (a.transform.position - dinosourController.transform.position).sqrMagnitude;
            var disB = (b.transform.position - dinosourController.transform.position).sqrMagnitude;
            return disA.CompareTo(disB);
        });
        return list;
    }
}
