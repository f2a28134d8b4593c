/*
 * Keeps a moving scene object hidden until the player has played showAfterPlay games. It then
 * shows the object showAfterSecond seconds after ShowCheck and sends it along a looping closed
 * path through the children of wayPointContainer. The path tween pauses whenever the object is
 * disabled and resumes when it is enabled again, and SetPuase lets callers stop it.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class MoveObject : MonoBehaviour
{
    [Header("第N次游戏后才出现")]
    public int showAfterPlay=5;
    [Header("游戏开始后第N秒才出现")]
    public float showAfterSecond=20;

    Vector3 initLocalpos = Vector3.zero;
    public float duration = 15f;
    public Transform wayPointContainer;
    Tween tween;
    bool isFirstMove = true;

    long delayShowTimer;

    void Start()
    {
        gameObject.SetActive(false);
        PlanetObjMgr.Instance.RegisterMoveObject(this);
    }

    public void ShowCheck()
    {
        //第N次游戏后才出现
        gameObject.SetActive(false);
        if (SingletonBase<PlayerData>.Instance.playerData.playerInfo.play < showAfterPlay)
        {
            //如果游戏次数还没到第N次，返回
            gameObject.SetActive(false);
            return;
        }

        // The timer id is kept so Reset can cancel a pending show.
        delayShowTimer = TimerMgr.StartSimpletTimer(showAfterSecond, () =>
        {
            gameObject.SetActive(true);
            Move();
            delayShowTimer = 0;
        });
    }

    void OnEnable()
    {
        if(tween!=null && !tween.IsPlaying())
        {
            tween.Play();
        }
    }

    void OnDisable()
    {
        if (tween != null && tween.IsPlaying())
        {
            tween.Pause();
        }
    }

    void Move()
    {
        // The path is built once; later shows resume the same tween.
        if(isFirstMove == false)
        {
            return;
        }
        isFirstMove = false;
        List<Vector3> vlist = new List<Vector3>();
        vlist.Add(transform.localPosition);

        for (int i = 0; i < wayPointContainer.childCount; i++)
        {
            Transform t = wayPointContainer.GetChild(i);
            if(t == null)
            {
                continue;
            }
            // Waypoints are child local positions plus the container's local position, and the
            // object's own starting position is the first point.
            vlist.Add(t.localPosition+wayPointContainer.localPosition);
        }
        var wayPointArr = vlist.ToArray();

       // SetOptions(true) closes the path back to the start, and Restart loops it forever at
       // duration seconds per lap.
       tween= transform.DOLocalPath(wayPointArr, duration, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.Linear).SetOptions(true).SetLookAt(0.01f, Vector3.forward, Vector3.up).SetLoops(-1, LoopType.Restart);
    }

    public void SetPuase(bool isPause)
    {
        if (tween == null)
        {
            return;
        }
        if (isPause)
        {
            tween.Pause();
        }
        else
        {
            tween.Play();
        }
    }

    public void Reset()
    {
        if(delayShowTimer != 0)
        {
            TimerMgr.StopTimer(delayShowTimer);
        }
        gameObject.SetActive(false);
    }
}
