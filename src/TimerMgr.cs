/*
 * Timers built as coroutines on the CoroutineManager singleton. Each timer gets a rising long id,
 * and its coroutine is stored in Timers so StopTimer can cancel it. Each coroutine removes its own
 * id when it finishes, and every callback runs through safeCall.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class TimerMgr
{
    /// <summary>
    /// Ids start at 1, and the post-increment returns the same value used as the dictionary key.
    /// </summary>
    private static long curid = 1L;
    private static Dictionary<long, Coroutine> Timers = new Dictionary<long, Coroutine>();

    public static long StartSimpletTimer(float delay, Action onTimeCall)
    {
        // With repeatTimes 0 the loop is skipped, and onTimeCall is passed as the end callback, so
        // it fires once after the delay.
        var co = MonoSingletonBase<CoroutineManager>.Instance.StartCoroutine(StartTimer(curid, delay, 0, float.MaxValue, 0, null, onTimeCall));
        Timers[curid] = co;
        return curid++;
    }

    public static long StartRepeatTimer(float delay, float interval, int repeatTimes, Action onTimeCall, Action onEndCallback)
    {
        // Duration is float.MaxValue, so only repeatTimes ends the loop. For example, delay 1,
        // interval 0.5 and 3 repeats give calls at 1, 1.5 and 2 s and the end callback at 2.5 s. A
        // count of int.MaxValue never decrements and repeats forever.
        var co = MonoSingletonBase<CoroutineManager>.Instance.StartCoroutine(StartTimer(curid, delay, interval, float.MaxValue, repeatTimes, onTimeCall, onEndCallback));
        Timers[curid] = co;
        return curid++;
    }

    public static long StartIntervalRepeatTimer(float duration, float interval, int repeatTimes, Action onTimeCall, Action onIntervalCall)
    {
        var co = MonoSingletonBase<CoroutineManager>.Instance.StartCoroutine(StartIntervalRepeatTimerCoroutine(curid, duration, interval, repeatTimes, onTimeCall, onIntervalCall));
        // Zero or negative repeats have already ended and removed their id.
        if (repeatTimes > 0)
            Timers[curid] = co;
        return curid++;
    }

    public static long StartFramesTimer(int frameOut, Action onFrameCall)
    {
        var co = MonoSingletonBase<CoroutineManager>.Instance.StartCoroutine(StartTimerByFrame(curid, frameOut, onFrameCall));
        // A frameOut of 0 or less has already called back and removed its id.
        if (frameOut > 0)
            Timers[curid] = co;
        return curid++;
    }
    #region corotine
    /// <summary>
    /// Each round calls onTimeCall, waits duration, calls onIntervalCall, then waits interval.
    /// </summary>
    static IEnumerator StartIntervalRepeatTimerCoroutine(long id, float duration, float interval, int repeatTimes, Action onTimeCall, Action onIntervalCall)
    {
        if (repeatTimes <= 0)
        {
            Timers.Remove(id);
            yield break;
        }
        while (repeatTimes > 0)
        {
            safeCall(onTimeCall);
            yield return new WaitForSeconds(duration);
            safeCall(onIntervalCall);
            yield return new WaitForSeconds(interval);
            if (repeatTimes < int.MaxValue)
            {
                repeatTimes--;
            }
        }
        Timers.Remove(id);
    }

    static IEnumerator StartTimer(long id, float start, float interval, float duration, int repeatTimes, Action onTimeCall, Action onEndCallBack)
    {
        yield return new WaitForSeconds(start);
        if (repeatTimes > 0)
        {
            if (duration < float.MaxValue)
            {
                // The finite duration becomes an absolute deadline in unscaled real time, while
                // WaitForSeconds follows scaled game time.
                duration += Time.realtimeSinceStartup;
            }

            while (repeatTimes > 0 && Time.realtimeSinceStartup < duration)
            {
                safeCall(onTimeCall);
                yield return new WaitForSeconds(interval);
                if (repeatTimes < int.MaxValue)
                {
                    repeatTimes--;
                }
            }
        }
        safeCall(onEndCallBack);

        Timers.Remove(id);
    }

    /// <summary>
    /// Each yield waits one frame, so a frame count of 3 fires the callback after three frames.
    /// </summary>
    static IEnumerator StartTimerByFrame(long id, int frame, Action onTimeCall)
    {
        while (frame > 0)
        {
            yield return 0;
            frame--;
        }
        safeCall(onTimeCall);
        Timers.Remove(id);
    }
    #endregion

    /// <summary>
    /// Ids that are unknown or already finished are ignored.
    /// </summary>
    public static void StopTimer(long timerId)
    {
        if (Timers.TryGetValue(timerId, out var coroutine))
        {
            Timers.Remove(timerId);
            MonoSingletonBase<CoroutineManager>.Instance.StopCoroutine(coroutine);
        }
    }

    /// <summary>
    /// A throwing callback is logged rather than propagated, so the coroutine still goes on to
    /// remove its id.
    /// </summary>
    private static void safeCall(Action call)
    {
        if (call == null) return;
        try
        {
            call();
        }
        catch (Exception ex)
        {
            Debug.LogError(string.Format("{0}-{1}", ex.Message, ex.StackTrace));
        }
    }
}
