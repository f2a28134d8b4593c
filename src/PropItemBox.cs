/*
 * A breakable prop box. Refresh shows it with a probability that rises from 0.5 to 0.8 once 105
 * seconds of play have passed, and otherwise retries every 30 seconds. When its hp reaches 0 it
 * hides, gives the attacking dinosaur a prop and starts the same 30-second refresh.
 */
using UnityEngine;

public class PropItemBox : PlanetObjBase
{
    private long refreshTimer;
    public ParticleSystem particle;
    public GameObject boxGo;

    private float[] probabilityArr = new float[] { 0.5f, 0.8f};

    void Start()
    {
        gameObject.SetActive(false);
        PlanetObjMgr.Instance.RegisterPropItem(this);
    }

    public void Refresh()
    {
        refreshTimer = 0;
        // With maxGamePlayTime 180 and leftGamePlayTime 100, 80 seconds have passed, so the box
        // appears only when Random.value is at most 0.5.
        if(Random.value <= GetProbability())
        {
            SetData();
            gameObject.SetActive(true);
            particle.Play();
            // The box is held back 0.15 s so the particle plays before the box appears.
            boxGo.SetActive(false);
            TimerMgr.StartSimpletTimer(0.15f, () => { boxGo.SetActive(true); });
        }
        else
        {
            gameObject.SetActive(false);
            StartRefreshTimer();
        }
    }

    void StartRefreshTimer()
    {
        refreshTimer = TimerMgr.StartSimpletTimer(30f, Refresh);
    }

    public void Reset()
    {
        if (refreshTimer != 0)
        {
            TimerMgr.StopTimer(refreshTimer);
            refreshTimer = 0;
        }
        gameObject.SetActive(false);
    }

    float GetProbability()
    {
        if (GameMgr.Instance.maxGamePlayTime - GameMgr.Instance.leftGamePlayTime < 105)
        {
            return probabilityArr[0];
        }
        else
        {
            return probabilityArr[1];
        }
    }

    public override void Init()
    {
        // isInit makes SetData run here only once, while Refresh calls SetData on each show.
        if (isInit)
        {
            return;
        }
        isInit = true;
        transform.localScale = Vector3.one;
        SetData();
    }

    public override void BeHit(Vector3 direction, DinosaurMove atker)
    {
        Init();
        curAttacker = atker;
        // Damage is the attacker's attack, and hitTimes counts every hit.
        curHp -= curAttacker.attack;
        hitTimes++;
        if (curHp <= 0)
        {
            BeDestory(curAttacker);
            return;
        }
    }

    public override void BeDestory(DinosaurMove atker)
    {
        Init();
        gameObject.SetActive(false);
        StartRefreshTimer();
        if(atker != null)
        {
            atker.RemoveAttackObject(this);
        }
        DinosaurControllerBase dinosaur = atker.dinosourController;
        dinosaur.dinosaurProp.AddProp();
        curAttacker = null;

        //播放破坏音效
        if (!dinosaur.isNpc)
        {
            string soundNameStr = PlanetObjData.Instance.GetSoundName(id);

            if (!string.IsNullOrEmpty(soundNameStr))
            {
                // Enum.Parse throws if the stored sound name is not a SoundName member.
                SoundName soundName = (SoundName)System.Enum.Parse(typeof(SoundName), soundNameStr);
                PlanetObjMgr.Instance.PlayIntervalSound(soundName);
            }
        }

        //播放 宝箱被击爆的特效
        GamePSParam psParam = new GamePSParam("DaoJu_Box_02", 2f, transform.position);
        GamePSPool.Instance.PlayPS(psParam);
    }
}
