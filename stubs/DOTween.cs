// Replacement of the DOTween tween library, written from Sealegend's callers; runs tweens on the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only these four eases exist here; DOTween itself has many more, such as Sine, Cubic, Elastic
    /// and Bounce.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad }
    public enum LoopType { Restart, Yoyo }

    public class Tween
    {
        internal object target;
        internal bool unscaled;
        readonly Action begin;
        readonly Action<float> apply;
        readonly float duration;
        Ease ease = Ease.OutQuad;
        LoopType loopType;
        int loops = 1;
        bool started;
        float delay, time;
        Action onStart, onUpdate, onComplete;

        internal Tween(float duration, Action begin, Action<float> apply) { this.duration = duration; this.begin = begin; this.apply = apply; }

        public Tween SetEase(Ease e) { ease = e; return this; }
        public Tween SetLoops(int count, LoopType type) { loops = count; loopType = type; return this; }
        public Tween SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
        public Tween SetTarget(object t) { target = t; return this; }
        public Tween SetDelay(float d) { delay = d; return this; }
        public Tween OnStart(Action a) { onStart = a; return this; }
        public Tween OnUpdate(Action a) { onUpdate = a; return this; }
        public Tween OnComplete(Action a) { onComplete = a; return this; }

        // Advances the tween; true when it is finished (or its target is gone).
        internal bool Tick(float dt)
        {
            if (target is UnityEngine.Object o && !o) return true;
            if (!started)
            {
                if ((delay -= dt) > 0) return false;
                started = true;
                dt = -delay;
                begin();
                onStart?.Invoke();
            }
            time += dt;
            int n = Math.Max(loops, 1);
            bool done = loops >= 0 && time >= duration * n;
            float c = done ? n - 1 : time / duration;
            int cycle = (int)c;
            float k = done ? 1 : c - cycle;
            if (loopType == LoopType.Yoyo && cycle % 2 == 1) k = 1 - k;
            apply(ease switch
            {
                Ease.InQuad => k * k,
                Ease.OutQuad => k * (2 - k),
                Ease.InOutQuad => k < 0.5f ? 2 * k * k : 1 - 2 * (1 - k) * (1 - k),
                _ => k
            });
            onUpdate?.Invoke();
            if (done) onComplete?.Invoke();
            return done;
        }
    }

    public static class DOTween
    {
        static TweenRunner runner;

        public static Tween To(Func<float> getter, Action<float> setter, float end, float duration)
        {
            float from = 0;
            return Add(new Tween(duration, () => from = getter(), k => setter(Mathf.LerpUnclamped(from, end, k))));
        }

        public static Tween To(Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            Vector3 from = default;
            return Add(new Tween(duration, () => from = getter(), k => setter(Vector3.LerpUnclamped(from, end, k))));
        }

        /// <summary>
        /// Returns nothing here, whereas DOTween's Kill returns how many tweens it killed.
        /// </summary>
        public static void Kill(object target) { if (runner) runner.list.RemoveAll(t => t.target == target); }

        static Tween Add(Tween t)
        {
            if (!runner)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            runner.list.Add(t);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScaleX(this Transform t, float end, float duration) =>
            DOTween.To(() => t.localScale.x, x => t.localScale = new Vector3(x, t.localScale.y, t.localScale.z), end, duration).SetTarget(t);
    }

    sealed class TweenRunner : MonoBehaviour
    {
        internal readonly List<Tween> list = new();

        void Update()
        {
            foreach (var t in list.ToArray())
            {
                bool done = true;
                try { done = !list.Contains(t) || t.Tick(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { Debug.LogError(e); }
                if (done) list.Remove(t);
            }
        }
    }
}
