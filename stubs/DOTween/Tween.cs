// Stand-in for DOTween (DG.Tweening, by Demigiant): tweens, sequences and eases, advanced by the player loop on scaled time.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityStandIn;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    // OutQuad is DOTween's default ease. The Flash eases count one flash (DOTween's flash count is
    // the overshoot, never set by the game), so they end on the end value.
    public enum Ease { Linear, OutSine, OutQuad, InOutQuad, OutExpo, InOutCirc, InFlash, OutFlash }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum PathType { CatmullRom }
    public enum PathMode { Full3D }

    public abstract class Tween
    {
        static readonly List<Tween> running = new List<Tween>();

        internal object target;
        internal float duration, delay, waited, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true, started, isComplete, nested;
        internal TweenCallback onComplete;

        internal Tween() => running.Add(this);

        [ModuleInitializer]
        internal static void Register() => Host.TweenStep += (scaled, unscaled) => Step(scaled);

        static void Step(float dt)
        {
            foreach (var t in running.ToArray())
            {
                if (!t.active || !t.playing) continue;
                // As DOTween's safe mode: a tween whose target was destroyed is killed.
                if (t.TargetGone()) { t.Kill(); continue; }
                try { t.Advance(dt); }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: an error inside a tween was caught and the tween killed: " + e);
                    t.Kill();
                }
            }
            running.RemoveAll(t => !t.active);
        }

        internal static int KillTarget(object target)
        {
            int n = 0;
            foreach (var t in running.ToArray())
                if (t.active && ReferenceEquals(t.target, target)) { t.Kill(); n++; }
            return n;
        }

        internal void Nest()
        {
            nested = true;
            running.Remove(this);
            if (loops < 0) loops = 1;
        }

        internal virtual bool TargetGone() => target is Object o && o == null;
        // Captures start values when the tween first runs; a sequence has none of its own.
        internal virtual void Startup() { }
        internal abstract void Render(int loop, float pos);
        internal virtual void Kill() => active = false;
        internal float Full => duration <= 0 ? 0 : loops < 0 ? float.PositiveInfinity : duration * loops;

        void Advance(float dt)
        {
            if (waited < delay)
            {
                waited += dt;
                if (waited < delay) return;
                dt = waited - delay;
                waited = delay;
            }
            Goto(elapsed + dt);
        }

        // Moves to a time since the start (after the delay): startup on first use, then the value of
        // the loop and position reached; OnComplete once the last loop ends.
        internal void Goto(float to)
        {
            if (!started) { started = true; Startup(); }
            bool done = to >= Full;
            elapsed = done ? Full : to;
            int loop = duration <= 0 ? 0 : (int)(elapsed / duration);
            float pos = duration <= 0 ? 0 : elapsed - loop * duration;
            if (done && loop > 0 && pos <= 1e-6f) { loop--; pos = duration; }
            Render(loop, pos);
            if (!done || isComplete) return;
            isComplete = true;
            if (onComplete != null)
            {
                try { onComplete(); }
                catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was caught: " + e); }
            }
            if (!nested) Kill();
        }

        internal void Rewind()
        {
            if (!started) return;
            elapsed = 0;
            isComplete = false;
            Render(0, 0);
        }

        internal static float Evaluate(Ease ease, float time, float duration)
        {
            if (duration <= 0) return 1;
            float x = time / duration;
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.OutSine: return MathF.Sin(x * MathF.PI / 2);
                case Ease.InOutQuad: return x < 0.5f ? 2 * x * x : -0.5f * ((2 * x - 1) * (2 * x - 3) - 1);
                case Ease.OutExpo: return x >= 1 ? 1 : 1 - MathF.Pow(2, -10 * x);
                case Ease.InOutCirc:
                    return x < 0.5f ? -0.5f * (MathF.Sqrt(1 - 4 * x * x) - 1) : 0.5f * (MathF.Sqrt(1 - (2 * x - 2) * (2 * x - 2)) + 1);
                case Ease.InFlash: return x * x;
                default: return -x * (x - 2);   // OutQuad, OutFlash
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal override void Render(int loop, float pos)
        {
            bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
            Apply(Evaluate(ease, back ? duration - pos : pos, duration), loopType == LoopType.Incremental ? loop : 0);
        }

        internal abstract void Apply(float e, int increments);
    }

    // A value tween on up to three numbers (float, position, scale, Euler angles); only the axes of
    // the mask are written, the others keep what the target has.
    sealed class VectorTweener : Tweener
    {
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        readonly Vector3 mask;
        internal Vector3 start, end, change;
        internal bool snapping, fromSet;
        internal Func<Vector3, Vector3, Vector3> changeOf = (s, e) => e - s;

        internal VectorTweener(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, Vector3 mask)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.end = end;
            this.duration = duration;
            this.mask = mask;
        }

        internal override void Startup()
        {
            if (!fromSet) start = get();
            change = changeOf(start, end);
        }

        // From(): the target jumps to the given value (or current + value) and tweens back to where it was.
        internal void SetFrom(bool relative)
        {
            Vector3 current = get();
            start = relative ? current + end : end;
            end = current;
            fromSet = true;
            change = changeOf(start, end);
            Apply(0, 0);
        }

        internal override void Apply(float e, int increments)
        {
            Vector3 v = start + change * (e + increments), cur = mask == Vector3.one ? v : get();
            if (snapping) v = new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));
            set(new Vector3(mask.x != 0 ? v.x : cur.x, mask.y != 0 ? v.y : cur.y, mask.z != 0 ? v.z : cur.z));
        }

        // RotateMode.Fast, the shortest route: end angles wrap into one turn, then any axis turning
        // more than 180 degrees is turned the other way round.
        internal static Vector3 FastRotation(Vector3 s, Vector3 e)
        {
            float Axis(float from, float to)
            {
                float c = (to % 360 + 360) % 360 - from, abs = MathF.Abs(c);
                return abs > 180 ? (c > 0 ? -(360 - abs) : 360 - abs) : c;
            }
            return new Vector3(Axis(s.x, e.x), Axis(s.y, e.y), Axis(s.z, e.z));
        }
    }

    // DOShakeRotation: local Euler angles pass through random offsets that shrink (fadeOut) and
    // return to the start.
    sealed class ShakeTweener : Tweener
    {
        readonly Transform tr;
        readonly Vector3[] tos;
        readonly float[] legs;
        Vector3 start;

        internal ShakeTweener(Transform tr, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            target = this.tr = tr;
            this.duration = duration;
            ease = Ease.Linear;
            int n = Math.Max(2, (int)(vibrato * duration));
            legs = new float[n];
            tos = new Vector3[n];
            float sum = 0;
            for (int i = 0; i < n; i++) sum += legs[i] = fadeOut ? duration * (i + 1) / n : duration / n;
            for (int i = 0; i < n; i++) legs[i] *= duration / sum;
            float ang = UnityEngine.Random.Range(0f, 360f), magnitude = strength;
            for (int i = 0; i < n - 1; i++)
            {
                if (i > 0) ang = ang - 180 + UnityEngine.Random.Range(-randomness, randomness);
                float rad = ang * Mathf.Deg2Rad;
                tos[i] = Quaternion.AngleAxis(UnityEngine.Random.Range(-randomness, randomness), Vector3.up) *
                         new Vector3(magnitude * MathF.Cos(rad), magnitude * MathF.Sin(rad), 0);
                if (fadeOut) magnitude -= strength / n;
            }
        }

        internal override void Startup() => start = tr.localEulerAngles;

        // e runs linearly over the whole shake (the ease is set to Linear); each leg eases with OutQuad.
        internal override void Apply(float e, int increments)
        {
            float pos = e * duration;
            int i = 0;
            while (i < legs.Length - 1 && pos > legs[i]) pos -= legs[i++];
            Vector3 from = i == 0 ? Vector3.zero : tos[i - 1];
            tr.localRotation = Quaternion.Euler(start + Vector3.LerpUnclamped(from, tos[i], Evaluate(Ease.OutQuad, Math.Min(pos, legs[i]), legs[i])));
        }
    }

    // DOLocalPath: a Catmull-Rom path through the waypoints from the current local position, run at
    // constant speed; SetOptions(true) closes it, SetLookAt faces the point a little ahead.
    public sealed class PathTweener : Tweener
    {
        const int Resolution = 10;
        readonly Transform tr;
        readonly Vector3[] points;
        internal bool closed;
        internal float lookAhead = -1;
        internal Quaternion forward = Quaternion.identity;
        Vector3[] wps;
        float[] lengths;

        internal PathTweener(Transform tr, Vector3[] points, float duration)
        {
            target = this.tr = tr;
            this.points = points;
            this.duration = duration;
        }

        internal override void Startup()
        {
            var list = new List<Vector3>(points);
            Vector3 cur = tr.localPosition;
            if (list.Count == 0 || (list[0] - cur).sqrMagnitude > 1e-6f) list.Insert(0, cur);
            if (closed && list[list.Count - 1] != cur) list.Add(cur);
            wps = list.ToArray();
            lengths = new float[(wps.Length - 1) * Resolution + 1];
            Vector3 prev = wps[0];
            for (int i = 1; i < lengths.Length; i++)
            {
                Vector3 p = Point((float)i / (lengths.Length - 1));
                lengths[i] = lengths[i - 1] + (p - prev).magnitude;
                prev = p;
            }
        }

        Vector3 Point(float perc)
        {
            int sections = wps.Length - 1, last = wps.Length - 1;
            if (sections < 1) return wps[0];
            int s = Math.Min((int)(perc * sections), sections - 1);
            float u = perc * sections - s;
            Vector3 b = wps[s], c = wps[s + 1];
            Vector3 a = s > 0 ? wps[s - 1] : closed ? wps[Math.Max(last - 1, 0)] : b + (b - c);
            Vector3 d = s + 2 <= last ? wps[s + 2] : closed ? wps[Math.Min(1, last)] : c + (c - b);
            return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
        }

        // The path percentage at which a share of the path's length is reached.
        float AtLength(float share)
        {
            float goal = share * lengths[lengths.Length - 1];
            int i = Array.BinarySearch(lengths, goal);
            if (i >= 0) return (float)i / (lengths.Length - 1);
            i = Math.Clamp(~i, 1, lengths.Length - 1);
            float span = lengths[i] - lengths[i - 1], k = span > 0 ? (goal - lengths[i - 1]) / span : 0;
            return (i - 1 + k) / (lengths.Length - 1);
        }

        internal override void Apply(float e, int increments)
        {
            float perc = AtLength(e);
            tr.localPosition = Point(perc);
            if (lookAhead < 0) return;
            float ahead = perc + lookAhead;
            if (ahead > 1) ahead = closed ? ahead - 1 : 1.00001f;
            Vector3 look = Point(ahead);
            if (tr.parent != null) look = tr.parent.TransformPoint(look);
            Vector3 diff = look - tr.position;
            tr.rotation = Quaternion.LookRotation(diff == Vector3.zero ? tr.forward : diff, tr.up) * forward;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(Tween t, float at)> items = new List<(Tween, float)>();
        int lastLoop;

        internal Sequence() { }

        public Sequence Append(Tween t)
        {
            float at = duration + t.delay;
            t.Nest();
            t.delay = 0;
            items.Add((t, at));
            duration = at + t.Full;
            return this;
        }

        internal override bool TargetGone() => items.Exists(x => x.t.active && x.t.TargetGone());

        internal override void Kill()
        {
            active = false;
            foreach (var x in items) x.t.Kill();
        }

        // A new loop first finishes the previous one, then rewinds the nested tweens, last first.
        internal override void Render(int loop, float pos)
        {
            if (loop != lastLoop)
            {
                Forward(duration);
                for (int i = items.Count - 1; i >= 0; i--) items[i].t.Rewind();
                lastLoop = loop;
            }
            Forward(pos);
        }

        void Forward(float pos)
        {
            foreach (var (t, at) in items)
                if (t.active && !t.isComplete && pos >= at) t.Goto(pos - at);
        }
    }

    // What WaitForCompletion hands a coroutine: it waits while the tween is alive and not complete.
    sealed class TweenCompletion : CustomYieldInstruction
    {
        readonly Tween t;
        internal TweenCompletion(Tween t) { this.t = t; }
        public override bool keepWaiting => t.active && !t.isComplete;
    }
}
