// Small working replacement for DOTween (DG.Tweening): the DOTween class and the kept object that drives the tweens.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        internal static DOTweenComponent host;

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            Make(null, getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b);

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
            Alpha(null, getter, setter, endValue, duration);

        /// <summary>
        /// Matches tweens only by target, compared by reference; DOTween also kills tweens whose id
        /// equals targetOrId.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.target != targetOrId) continue;
                t.DoKill(complete);
                n++;
            }
            return n;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (host == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                host = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }

        internal static void Update(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.Dead)
                {
                    t.Remove();
                    continue;
                }
                if (!t.playing) continue;
                try { t.Step(dt); }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween was killed after an error > " + e.Message);
                    t.Remove();
                }
            }
        }

        // Start and end values are read when the tween starts (after its delay).
        internal static Tweener Make<T>(object target, DOGetter<T> get, DOSetter<T> set, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, T> fix = null)
        {
            var t = new Tweener { target = target, duration = duration };
            T a = default, b = default;
            t.startup = () =>
            {
                a = get();
                b = t.isRelative ? add(a, end) : fix != null ? fix(a, end) : end;
            };
            t.apply = k => set(lerp(a, b, k));
            return Add(t);
        }

        internal static Tweener F(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration) =>
            Make(target, get, set, end, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b);

        internal static Tweener V2(object target, DOGetter<Vector2> get, DOSetter<Vector2> set, Vector2 end, float duration) =>
            Make(target, get, set, end, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b);

        internal static Tweener V3(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration,
            Func<Vector3, Vector3, Vector3> fix = null) =>
            Make(target, get, set, end, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b, fix);

        internal static Tweener Alpha(object target, DOGetter<Color> get, DOSetter<Color> set, float end, float duration) =>
            F(target, () => get().a, a =>
            {
                var c = get();
                c.a = a;
                set(c);
            }, end, duration);

        // RotateMode.Fast: each angle takes the short way round.
        internal static Vector3 Shortest(Vector3 a, Vector3 end) =>
            new Vector3(a.x + Turn(a.x, end.x), a.y + Turn(a.y, end.y), a.z + Turn(a.z, end.z));

        static float Turn(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

        // Back and forth through vibrato*duration random offsets (alternating sides), fading out, back to the start.
        internal static Tweener Shake(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, float duration,
            Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            var t = new Tweener { target = target, duration = duration, ease = Ease.Linear };
            int n = Math.Max(2, (int)(vibrato * duration));
            var p = new Vector3[n + 1];
            Vector3 a = default;
            float r = Math.Clamp(randomness / 180f, 0, 1);
            t.startup = () =>
            {
                a = get();
                for (int i = 1; i < n; i++)
                {
                    // DOTween turns each shake point in a random direction within randomness
                    // degrees; here each point lies along strength, its sign flipped every step
                    // and each axis scaled by a random factor.
                    float f = (i % 2 == 0 ? 1 : -1) * (fadeOut ? 1 - (float)i / n : 1);
                    p[i] = new Vector3(strength.x * UnityEngine.Random.Range(1 - r, 1f), strength.y * UnityEngine.Random.Range(1 - r, 1f),
                        strength.z * UnityEngine.Random.Range(1 - r, 1f)) * f;
                }
            };
            t.apply = k =>
            {
                float x = k * n;
                int i = Math.Min((int)x, n - 1);
                set(a + p[i] + (p[i + 1] - p[i]) * (x - i));
            };
            return Add(t);
        }

        // As DOTween's DOJump: a Sequence (target = the transform, OutQuad) moving x/z linearly and y with numJumps hops.
        internal static Sequence Jump(Transform target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end,
            float jumpPower, int numJumps, float duration)
        {
            int n = Math.Max(numJumps, 1);
            var j = new Tweener { duration = duration, ease = Ease.Linear };
            Vector3 a = default, b = default;
            j.startup = () =>
            {
                a = get();
                b = j.isRelative ? a + end : end;
            };
            j.apply = k =>
            {
                float phase = k * n * 2, u = phase - (int)phase;
                float h = jumpPower * EaseManager.Evaluate(Ease.OutQuad, (int)phase % 2 == 0 ? u : 1 - u);
                set(new Vector3(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * EaseManager.Evaluate(Ease.OutQuad, k) + h, a.z + (b.z - a.z) * k));
            };
            var s = Sequence();
            s.target = target;
            s.ease = Ease.OutQuad;
            s.Add(0, j);
            return s;
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update(Time.deltaTime);

        void OnDestroy()
        {
            if (ReferenceEquals(DOTween.host, this)) DOTween.tweens.Clear();
        }
    }

    class TweenWait : CustomYieldInstruction
    {
        readonly Tween t;
        internal TweenWait(Tween t) { this.t = t; }
        public override bool keepWaiting => t.active && !t.completed;
    }
}
