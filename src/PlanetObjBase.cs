using UnityEngine;

/// <summary>
/// A smashable obstacle (tree, rock, house...) read from its PlanetObjData row. Hit points are set
/// lazily by Init, when a dinosaur comes near; a destroyed obstacle hides and comes back after the
/// row's reborn time.
/// </summary>
public class PlanetObjBase : MonoBehaviour
{
    public int id;              // PlanetObjData row
    public int curHp;
    public bool isInit;
    public DinosaurMove curAttacker;
    public int hitTimes;

    /// <summary>
    /// The transform squashed by the last hit while it eases back to rest; null when at rest.
    /// </summary>
    public Transform jellyEffect { get; private set; }

    private const float JellyTime = 0.4f;
    private const float JellySquash = 0.2f;
    private float jellyTimer;
    private Vector3 restScale;
    private Vector3 squashScale;

    public virtual void Init()
    {
        if (isInit)
        {
            return;
        }
        isInit = true;
        SetData();
    }

    public void SetData()
    {
        curHp = PlanetObjData.Instance.GetMaxHp(id);
        hitTimes = 0;
    }

    public virtual void BeHit(Vector3 direction, DinosaurMove atker)
    {
        // A target hidden by another dinosaur's blow can still be the attacker's current one until
        // its next scan; it takes no more hits.
        if (!gameObject.activeSelf)
        {
            return;
        }
        curAttacker = atker;
        if (TakeDamage(atker.attack))
        {
            BeDestory(atker);
            return;
        }
        StartJelly();
    }

    /// <summary>
    /// A bomb's or missile's blast: the prop's attack, credited to the prop's owner.
    /// </summary>
    public void BeHitByProp(PropBase prop)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (TakeDamage(prop.attack))
        {
            BeDestory(prop.selfDinosaur.dinosaurMove);
        }
    }

    /// <summary>
    /// Takes one hit of that attack; true when it leaves no hit points.
    /// </summary>
    private bool TakeDamage(int attack)
    {
        Init();
        curHp -= attack;
        hitTimes++;
        return curHp <= 0;
    }

    public virtual void BeDestory(DinosaurMove atker)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        Init();
        StopJelly();
        gameObject.SetActive(false);
        curAttacker = null;
        atker.RemoveAttackObject(this);

        PlanetObjData data = PlanetObjData.Instance;
        DinosaurControllerBase dinosaur = atker.dinosourController;
        dinosaur.AddScore(data.GetScoreCount(id));
        dinosaur.DestroyCount++;
        MonoSingletonBase<DropManager>.Instance.DropCoin(transform.position, data.GetCoinCount(id));
        GamePSPool.Instance.PlayPS(new GamePSParam(data.GetDestoryEffectName(id), 2f, transform.position));

        //播放破坏音效
        string soundNameStr = data.GetSoundName(id);
        if (!dinosaur.isNpc && !string.IsNullOrEmpty(soundNameStr))
        {
            SoundName soundName = (SoundName)System.Enum.Parse(typeof(SoundName), soundNameStr);
            PlanetObjMgr.Instance.PlayIntervalSound(soundName);
        }

        // The timer runs on the CoroutineManager, since this object's own coroutines stop while it
        // is hidden.
        TimerMgr.StartSimpletTimer(data.GetRebornTime(id), Reborn);
    }

    private void Reborn()
    {
        SetData();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The attacker turned to another target: this one stops wobbling.
    /// </summary>
    public void ChangeBeAttackState()
    {
        curAttacker = null;
        StopJelly();
    }

    /// <summary>
    /// Run by each touching dinosaur every frame while jellyEffect is set.
    /// </summary>
    public void UpdateFrame(float dt)
    {
        jellyTimer += dt;
        if (jellyTimer >= JellyTime)
        {
            StopJelly();
            return;
        }
        float t = jellyTimer / JellyTime;
        // Eases out: fast back at first, settling at rest.
        t = 1 - (1 - t) * (1 - t);
        jellyEffect.localScale = Vector3.Lerp(squashScale, restScale, t);
    }

    private void StartJelly()
    {
        if (jellyEffect == null)
        {
            jellyEffect = transform;
            restScale = jellyEffect.localScale;
        }
        // Flattened and widened by the blow.
        squashScale = new Vector3(restScale.x * (1 + JellySquash), restScale.y * (1 - JellySquash), restScale.z * (1 + JellySquash));
        jellyEffect.localScale = squashScale;
        jellyTimer = 0;
    }

    private void StopJelly()
    {
        if (jellyEffect == null)
        {
            return;
        }
        jellyEffect.localScale = restScale;
        jellyEffect = null;
    }
}
