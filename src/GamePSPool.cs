/*
 * Plays pooled particle effects with an optional start delay and an automatic return to the pool.
 * PlayPS spawns the effect inactive and adds its GamePSParam to a shared list. Each
 * LateUpdateFrame call counts down an entry's delay, then places, activates and plays the effect,
 * then counts down its recycle time and despawns it. Init must run before PlayPS, since Init
 * fetches the pool and creates the list.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class GamePSPool : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake, so it refers to the last GamePSPool that woke.
    /// </summary>
    public static GamePSPool Instance;

    private SpawnPool gamePSPool;

    /// <summary>
    /// Holds the effects spawned and not yet recycled; Recycle removes them.
    /// </summary>
    private List<GamePSParam> PSList;

    void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        gamePSPool = PoolManager.Pools["GamePSPool"];

        PSList = new List<GamePSParam>();
    }

    /// <summary>
    /// Returns null for an empty name or an unknown pool entry. The effect stays inactive until
    /// LateUpdateFrame sees its delay elapse, so a delay of 0 shows it on the next LateUpdateFrame.
    /// The counters are reset so a reused param starts fresh; one already shown or recycled
    /// (delayTime -1) is shown again with no delay.
    /// </summary>
    public ParticleSystem PlayPS(GamePSParam psParam)
    {
        if (string.IsNullOrEmpty(psParam.psName))
        {
            return null;
        }

        Transform psTrans = gamePSPool.Spawn(psParam.psName);

        if (psTrans == null)
        {
            UnityEngine.Debug.LogError("No this PS : " + psParam.psName);
            return null;
        }
        // Kept hidden until LateUpdateFrame has parented and placed it.
        psTrans.gameObject.SetActive(false);

        psParam.psTrans = psTrans;      
        psParam.ps = psTrans.GetComponent<ParticleSystem>();
        psParam.anim = psTrans.GetComponent<Animator>();
        if (psParam.anim != null)
        {
            psParam.anim.speed = psParam.animSpeed;
        }
        psParam.recycleCountTime = 0;
        psParam.delayCountTime = 0;
        if (psParam.delayTime < 0)
        {
            psParam.delayTime = 0;
        }

        PSList.Add(psParam);
        return psParam.ps;
    }

    /// <summary>
    /// Returns the effect to the pool under this component's transform, takes it off the list, and
    /// clears the param's references to the despawned objects.
    /// </summary>
    public void Recycle(GamePSParam psParam)
    {
        if (psParam == null || psParam.psTrans == null)
        {
            // An effect destroyed with its psParent can't go back to the pool, but leaves the list.
            PSList.Remove(psParam);
            return;
        }
        gamePSPool.Despawn(psParam.psTrans, transform);

        PSList.Remove(psParam);
        psParam.delayTime = -1;
        psParam.ps = null;
        psParam.psParent = null;
        psParam.psTrans = null;
        psParam = null;
    }

    /// <summary>
    /// Recycles only the first listed effect with a matching name and reports whether one was
    /// found. Each further copy needs another call.
    /// </summary>
    public bool TryRecycle(string psName)
    {
        for (int i = 0; i < PSList.Count; ++i)
        {
            if (PSList[i].psName.CompareTo(psName) == 0)
            {               
                Recycle(PSList[i]);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Pausing stops each particle system and sets each Animator speed to 0. Resuming calls Play
    /// and restores each entry's own animSpeed.
    /// </summary>
    public void GamePause(bool isPause)
    {
        if (isPause)
        {
            for (int i = PSList.Count - 1; i >= 0; --i)
            {
                if (PSList[i].ps != null)
                {
                    PSList[i].ps.Pause();
                }
                if (PSList[i].anim != null)
                {
                    PSList[i].anim.speed = 0;
                }
            }
        }
        else
        {
            for (int i = PSList.Count - 1; i >= 0; --i)
            {
                if (PSList[i].ps != null)
                {
                    PSList[i].ps.Play();
                }
                if (PSList[i].anim != null)
                {
                    PSList[i].anim.speed = PSList[i].animSpeed;
                }
            }
        }
    }  

    public void LateUpdateFrame(float dt)
    {
        if (PSList == null)
        {
            return;
        }

        // Runs backwards because Recycle removes the current entry, which would skip an entry in a
        // forward loop.
        for (int i = PSList.Count - 1; i >= 0; --i)
        {
            // A delayTime of 0 or more means the effect hasn't been shown yet; afterwards it is
            // -1. Example with delayTime 0.5 and dt 0.2: the counter goes 0.2, 0.4, 0.6, and the
            // effect shows on the fourth call.
            if (PSList[i].delayTime >= 0)
            {
                if (PSList[i].delayTime > PSList[i].delayCountTime)
                {
                    PSList[i].delayCountTime += dt;
                }
                else
                {
                    // With no psParent the transform keeps its current parent, and the local
                    // values below apply relative to that parent.
                    if (PSList[i].psParent != null)
                    {
                        PSList[i].psTrans.SetParent(PSList[i].psParent);
                    }
                    PSList[i].psTrans.localPosition = PSList[i].m_pos;
                    PSList[i].psTrans.localScale = PSList[i].m_scale;
                    PSList[i].psTrans.localEulerAngles = PSList[i].m_rotate;
                    PSList[i].psTrans.gameObject.SetActive(true);
                    if (PSList[i].ps != null)
                    {
                        PSList[i].ps.Play();
                    }

                    // Clears the trail points on the effect and all of its children after the
                    // move.
                    if (PSList[i].needClearTrail)
                    {
                        Util.DoForAllChild(PSList[i].psTrans, (obj) =>
                        {
                            TrailRenderer trailR;
                            if ((trailR = obj.GetComponent<TrailRenderer>()) != null)
                            {
                                trailR.Clear();
                            }
                        });
                    }
                    PSList[i].delayTime = -1;
                }
            }
            else if (PSList[i].recycleTime >= 0)
            {
                // The recycle timer runs only after the effect is shown, and a negative
                // recycleTime never expires. Example: with recycleTime 1 and dt 0.5, the effect is
                // recycled on the second call after it is shown.
                PSList[i].recycleCountTime += dt;
                if (PSList[i].recycleTime <= PSList[i].recycleCountTime)
                {
                    Recycle(PSList[i]);
                }
            }
        }
    }
}


/// <summary>
/// Describes one effect request: what to spawn, where and when. It also carries the objects and
/// counters that GamePSPool fills in while the effect plays.
/// </summary>
public class GamePSParam
{
    public string psName;
    public Transform psParent;
    public float delayTime;

    /// <summary>
    /// Seconds the effect stays shown before it is recycled automatically; a negative value keeps
    /// it until it is recycled by hand.
    /// </summary>
    public float recycleTime = -1;
    public float animSpeed = 1;

    public Transform psTrans;
    public ParticleSystem ps;
    public Animator anim;

    public Vector3 m_pos = Vector3.zero;
    public Vector3 m_scale = Vector3.zero;
    public Vector3 m_rotate = Vector3.zero;

    public float delayCountTime;
    public float recycleCountTime = -1;
    public bool needClearTrail;

    public GamePSParam(string name, float recycletime, Transform psParent, float delaytime, Vector3 pos, Vector3 scale, Vector3 rotate, float animspeed)
    {
        psName = name;
        recycleTime = recycletime;
        delayTime = delaytime;
        this.psParent = psParent;
        m_pos = pos;
        m_scale = scale;
        m_rotate = rotate;
        animSpeed = animspeed;
    }
    public GamePSParam(string name, float recycletime, Transform psParent, float delaytime, Vector3 pos, Vector3 scale, Vector3 rotate)
        : this(name,
              recycletime,
              psParent,
              delaytime,
              pos,
              scale,
              rotate,
              1)
    {

    }
    public GamePSParam(string name, float recycletime, Transform psParent)
        : this(name,
              recycletime,
              psParent,
              0,
              Vector3.zero,
              Vector3.one,
              Vector3.zero,
              1)
    {

    }
    public GamePSParam(string name,
               float recycletime,
               Vector3 pos)
        : this(name,
              recycletime,
              null,
              0,
              pos,
              Vector3.one,
              Vector3.zero,
              1)
    {

    }
    public GamePSParam(string name, float recycletime, Vector3 pos, Vector3 rotate)
        : this(name,
              recycletime,
              null,
              0,
              pos,
              Vector3.one,
              rotate,
              1)
    {

    }

    public GamePSParam(string name, float recycletime, Transform psParent, float animspeed)
        : this(name,
               recycletime,
               psParent,
               0,
               Vector3.zero,
               Vector3.one,
               Vector3.zero,
               animspeed)
    {
    }
}
