// Small working replacement for DOTween (DG.Tweening): tweens, sequences and eases.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // DOTween's own numbers: EaseManager reads the curve family and In/Out/InOut off them.
    public enum Ease
    {
        /// <summary>
        /// Fewer members than DOTween's Ease: values 2, 8 to 10, 13 to 25 and from 28 up, such as
        /// InSine, the Cubic, Elastic and Bounce eases and InOutBack, have no name here.
        /// </summary>
        Unset, Linear, OutSine = 3, InOutSine, InQuad, OutQuad, InOutQuad,
        InQuart = 11, OutQuart, InBack = 26, OutBack
    }

    /// <summary>
    /// Only Yoyo is named; DOTween also has Restart (0), which the unset default acts as here, and
    /// Incremental, which this stub doesn't handle.
    /// </summary>
    public enum LoopType { Yoyo = 1 }

    /// <summary>
    /// DOTween also has FastBeyond360, WorldAxisAdd and LocalAxisAdd; only Fast exists here.
    /// </summary>
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        public object target;
        public bool isRelative;
        internal float duration, delay, at;
        internal double waited, elapsed;
        internal int loops = 1, loopIdx;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool active = true, playing = true, autoKill = true, started, completed, sequenced;
        internal TweenCallback onStart, onComplete;

        internal float Full => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal virtual bool Dead => target is UnityEngine.Object o && o == null;
        internal abstract void Startup();
        internal abstract void Apply(float k);

        float Eased(int idx, float pos)
        {
            float k = duration > 0 ? pos / duration : 1;
            if (loopType == LoopType.Yoyo && idx % 2 == 1) k = 1 - k;
            return curve != null ? curve.Evaluate(k * curve.keys[curve.keys.Length - 1].time) : EaseManager.Evaluate(ease, k);
        }

        // Shows the tween e seconds after its start (delay excluded); true once all loops are done.
        internal bool Goto(float e)
        {
            if (!started)
            {
                started = true;
                Startup();
                Call(onStart);
            }
            bool done = duration <= 0 || e >= Full;
            int idx = done ? Math.Max(loops, 1) - 1 : (int)(e / duration);
            float pos = done ? duration : e - idx * duration;
            if (idx > loopIdx)
            {
                Apply(Eased(loopIdx, duration));
                Apply(Eased(idx, 0));
            }
            loopIdx = idx;
            Apply(Eased(idx, pos));
            if (done && !completed)
            {
                completed = true;
                Call(onComplete);
            }
            else if (!done) completed = false;
            return done;
        }

        internal void Step(float dt)
        {
            if (waited < delay)
            {
                waited += dt;
                if (waited < delay) return;
                dt = (float)(waited - delay);
            }
            if (Goto((float)(elapsed += dt)))
            {
                if (autoKill) Remove();
                else playing = false;
            }
        }

        internal void DoKill(bool complete)
        {
            if (!active || sequenced) return;
            if (complete && loops >= 0 && !completed) Goto(Full);
            Remove();
        }

        internal void Remove()
        {
            active = false;
            DOTween.tweens.Remove(this);
        }

        internal static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was taken care of > " + e); }
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;

        internal Tweener() { }
        internal override void Startup() => startup();
        internal override void Apply(float k) => apply(k);
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();
        float last;

        internal Sequence() { ease = Ease.Linear; }

        internal override bool Dead => base.Dead || items.Exists(t => t.Dead);

        internal void Add(float at, Tween t)
        {
            DOTween.tweens.Remove(t);
            t.sequenced = true;
            t.at = at;
            items.Add(t);
            duration = Math.Max(duration, at + t.Full);
        }

        internal override void Startup()
        {
            if (isRelative) foreach (var t in items) t.isRelative = true;
        }

        // Forward: children in order; backward (a loop restarting): children in reverse, back to their start.
        internal override void Apply(float k)
        {
            float now = Math.Clamp(k, 0, 1) * duration, prev = last;
            last = now;
            if (now >= prev)
            {
                foreach (var t in items)
                    if (t.at <= now && t.at + t.Full >= prev) t.Goto(now - t.at);
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    var t = items[i];
                    if (t.started && t.at <= prev && t.at + t.Full >= now) t.Goto(Math.Max(0, now - t.at));
                }
            }
        }
    }

    static class EaseManager
    {
        internal static float Evaluate(Ease e, float t)
        {
            if (e == Ease.Unset) e = Ease.OutQuad;
            if (e == Ease.Linear) return t;
            int g = ((int)e - 2) / 3, kind = ((int)e - 2) % 3;
            if (kind == 0) return In(g, t);
            if (kind == 1) return 1 - In(g, 1 - t);
            return t < 0.5f ? In(g, 2 * t) / 2 : 1 - In(g, 2 - 2 * t) / 2;
        }

        // The "In" curve of each family; Out and InOut are derived from it.
        static float In(int g, float t)
        {
            switch (g)
            {
                case 0: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case 8: return t * t * (2.70158f * t - 1.70158f);
                default: return (float)Math.Pow(t, g + 1);
            }
        }
    }
}
