// Stand-in for the DOTween plug-in (not the plug-in itself): tweens that move a value over their duration in the engine's player loop (Host.OnFrame), then call OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// The plug-in has many more eases than these two; any other ease a caller needs is missing
    /// here.
    /// </summary>
    public enum Ease { InQuad, OutQuad }
    public delegate void TweenCallback();

    public class Tweener
    {
        internal UnityEngine.Object target;
        internal object id;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Action<float> apply;
        internal TweenCallback onComplete;

        public Tweener SetEase(Ease e) { ease = e; return this; }
        public Tweener SetId(object tweenId) { id = tweenId; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        internal float Eased(float t) { return ease == Ease.InQuad ? t * t : t * (2 - t); }
    }

    public static class DOTween
    {
        private static readonly List<Tweener> tweens = new List<Tweener>();

        /// <summary>
        /// The plug-in's Init sets up its global settings and returns an object for chaining
        /// further settings; here it does nothing and returns nothing, and tweens run without it.
        /// </summary>
        public static void Init() { }

        // Stops the tweens with this id or on this target, without completing them.
        public static int Kill(object targetOrId)
        {
            return tweens.RemoveAll(t => Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId));
        }

        internal static Tweener Add(UnityEngine.Object target, float duration, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(t);
            Host.OnFrame -= Tick;
            Host.OnFrame += Tick;
            return t;
        }

        private static void Tick()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!tweens.Contains(t)) continue;
                if (t.target == null) { tweens.Remove(t); continue; }
                t.elapsed += Time.deltaTime;
                float f = t.duration <= 0 ? 1 : Math.Min(1f, t.elapsed / t.duration);
                t.apply(t.Eased(f));
                if (f < 1) continue;
                tweens.Remove(t);
                if (t.onComplete == null) continue;
                try { t.onComplete(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            if (tweens.Count == 0) Host.OnFrame -= Tick;
        }

        internal static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t)); }
        // Euler angles take the shorter way round.
        internal static Vector3 LerpAngles(Vector3 a, Vector3 b, float t)
        {
            Func<float, float, float> f = (x, y) => x + ((((y - x) % 360f) + 540f) % 360f - 180f) * t;
            return new Vector3(f(a.x, b.x), f(a.y, b.y), f(a.z, b.z));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = target.alpha;
            return DOTween.Add(target, duration, t => target.alpha = DOTween.Lerp(from, endValue, t));
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            float from = target.volume;
            return DOTween.Add(target, duration, t => target.volume = DOTween.Lerp(from, endValue, t));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.position;
            return DOTween.Add(target, duration, t => target.position = DOTween.Lerp(from, endValue, t));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return DOTween.Add(target, duration, t => target.localScale = DOTween.Lerp(from, endValue, t));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.eulerAngles;
            return DOTween.Add(target, duration, t => target.eulerAngles = DOTween.LerpAngles(from, endValue, t));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localEulerAngles;
            return DOTween.Add(target, duration, t => target.localEulerAngles = DOTween.LerpAngles(from, endValue, t));
        }
    }
}
