// Stand-in for DOTween (DG.Tweening), which cannot be had here: DOSizeDelta moves a RectTransform's
// sizeDelta over its duration in scaled time, then runs OnComplete. The engine stand-in ticks it
// every frame.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal RectTransform target;
        internal Vector2 from, to;
        internal float duration, elapsed;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            var tween = new Tweener { target = target, from = target.sizeDelta, to = endValue, duration = duration };
            DOTween.active.Add(tween);
            return tween;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        internal static void Tick(float deltaTime)
        {
            foreach (var t in active.ToList())
            {
                if (t.target == null) { active.Remove(t); continue; }
                t.elapsed += deltaTime;
                float k = t.duration <= 0 ? 1f : Mathf.Clamp01(t.elapsed / t.duration);
                t.target.sizeDelta = Vector2.Lerp(t.from, t.to, k);
                if (k < 1f) continue;
                active.Remove(t);
                Engine.Guard(() => t.onComplete?.Invoke());
            }
        }

        internal static void Clear() => active.Clear();
    }
}

namespace DG.Tweening.Core.Easing
{
    // The namespace is named by a using directive in src/; nothing in it is called.
    internal static class EaseManager { }
}
