// Stand-in for DOTween (DG.Tweening, by Demigiant): the entry points, Transform shortcuts and tween settings the game calls.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        // A virtual tween: the setter receives the value running from startValue to endValue.
        public static Tweener To(TweenCallback<float> setter, float startValue, float endValue, float duration)
        {
            float v = startValue;
            return new VectorTweener(null, () => new Vector3(v, 0, 0), x => { v = x.x; setter(v); },
                new Vector3(endValue, 0, 0), duration, Vector3.one);
        }

        public static int Kill(object targetOrId) => Tween.KillTarget(targetOrId);
    }

    public static class DOVirtual
    {
        public static Tween Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
            DOTween.To(onVirtualUpdate, from, to, duration);
    }

    public static class ShortcutExtensions
    {
        static readonly Vector3 X = new Vector3(1, 0, 0), Y = new Vector3(0, 1, 0);

        static Tweener Vec(Transform t, System.Func<Vector3> get, System.Action<Vector3> set, Vector3 end, float duration,
            Vector3 mask, bool snapping = false) =>
            new VectorTweener(t, get, set, end, duration, mask) { snapping = snapping };

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Vec(t, () => t.position, v => t.position = v, endValue, duration, Vector3.one, snapping);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Vec(t, () => t.position, v => t.position = v, new Vector3(0, endValue, 0), duration, Y, snapping);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Vec(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, Vector3.one, snapping);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Vec(t, () => t.localPosition, v => t.localPosition = v, new Vector3(endValue, 0, 0), duration, X, snapping);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Vec(t, () => t.localPosition, v => t.localPosition = v, new Vector3(0, endValue, 0), duration, Y, snapping);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Vec(t, () => t.localScale, v => t.localScale = v, endValue, duration, Vector3.one);
        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        // FastBeyond360 takes the end value as it is, so the rotation may run over several turns.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            new VectorTweener(t, () => t.eulerAngles, v => t.rotation = Quaternion.Euler(v), endValue, duration, Vector3.one)
                { changeOf = mode == RotateMode.Fast ? VectorTweener.FastRotation : (s, e) => e - s };
        /// <summary>
        /// The mode argument is not used, so every local rotation takes the short way round.
        /// DOTween instead honours RotateMode, where FastBeyond360 or LocalAxisAdd change how the
        /// end value is reached.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            new VectorTweener(t, () => t.localEulerAngles, v => t.localRotation = Quaternion.Euler(v), endValue, duration, Vector3.one)
                { changeOf = VectorTweener.FastRotation };

        // Blendable rotations add the change since the last step, so they combine with other rotations.
        public static Tweener DOBlendableRotateBy(this Transform t, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast) =>
            BlendableRotate(t, () => t.rotation, q => t.rotation = q, byValue, duration);

        public static Tweener DOBlendableLocalRotateBy(this Transform t, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast) =>
            BlendableRotate(t, () => t.localRotation, q => t.localRotation = q, byValue, duration);

        static Tweener BlendableRotate(Transform t, System.Func<Quaternion> get, System.Action<Quaternion> set, Vector3 byValue, float duration)
        {
            Vector3 done = Vector3.zero;
            return Vec(t, () => done, v =>
            {
                set(Quaternion.Euler(v) * Quaternion.Inverse(Quaternion.Euler(done)) * get());
                done = v;
            }, byValue, duration, Vector3.one);
        }

        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90, int vibrato = 10,
            float randomness = 90, bool fadeOut = true) => new ShakeTweener(t, duration, strength, vibrato, randomness, fadeOut);

        /// <summary>
        /// pathType and pathMode are not passed on in this stub. DOTween uses them to choose linear
        /// or curved segments and how the object is oriented along the path.
        /// </summary>
        public static PathTweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode) =>
            new PathTweener(t, path, duration);

        public static int DOKill(this Component target) => DOTween.Kill(target);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        // loops -1 repeats forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T From<T>(this T t, bool isRelative = false) where T : Tweener
        {
            (t as VectorTweener)?.SetFrom(isRelative);
            return t;
        }

        public static PathTweener SetOptions(this PathTweener t, bool closePath)
        {
            t.closed = closePath;
            return t;
        }

        public static PathTweener SetLookAt(this PathTweener t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            t.lookAhead = Mathf.Max(lookAhead, 0.0001f);
            if (forwardDirection != null)
                t.forward = Quaternion.Inverse(Quaternion.LookRotation(forwardDirection.Value, up ?? Vector3.up));
            return t;
        }
    }

    // Calls on a tween that may be null or already killed do nothing, as in DOTween.
    public static class TweenExtensions
    {
        public static void Kill(this Tween t)
        {
            if (t != null && t.active) t.Kill();
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null) t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null) t.playing = true;
            return t;
        }

        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing && !t.isComplete;

        public static CustomYieldInstruction WaitForCompletion(this Tween t) => t == null ? null : new TweenCompletion(t);
    }
}
