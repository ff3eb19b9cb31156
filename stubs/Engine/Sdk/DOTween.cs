// Stand-in for DOTween (DG.Tweening): tweens advance with the frames (SdkLoop), set the real values as time passes and call OnComplete at the end.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    /// <summary>
    /// Only Restart and Yoyo exist here. DOTween's LoopType also has Incremental.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// Only these two eases exist, and Evaluate maps every ease other than Linear to the OutQuad
    /// curve 1 - (1 - t)². DOTween offers many more eases, and OutQuad is its default too.
    /// </summary>
    public enum Ease { Linear, OutQuad }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delayLeft, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true;
        internal TweenCallback onComplete;
        readonly Func<Action<float>> startup; // reads the start value when the tween starts, returns the setter for an eased 0..1
        Action<float> apply;

        internal Tween(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target; this.duration = duration; this.startup = startup;
            DOTween.s_Tweens.Add(this);
        }

        internal void Advance(float dt)
        {
            if (delayLeft > 0) { delayLeft -= dt; if (delayLeft > 0) return; dt = -delayLeft; delayLeft = 0; }
            if (apply == null) apply = startup();
            elapsed += dt;
            if (duration <= 0 || loops >= 0 && elapsed >= duration * loops) { Finish(); return; }
            int loop = (int)(elapsed / duration);
            float p = (elapsed - loop * duration) / duration;
            apply(DOTween.Evaluate(ease, loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - p : p));
        }

        internal void Finish()
        {
            if (apply == null) apply = startup();
            apply(loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0f : 1f);
            active = false;
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Func<Action<float>> startup) : base(target, duration, startup) { }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new Tweener(null, duration, () => { int from = getter(); return p => setter((int)Math.Round(from + (endValue - from) * p)); });

        internal static void Step(float dt)
        {
            foreach (var t in s_Tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.target is UnityEngine.Object o && !o) { t.active = false; continue; } // target destroyed: killed, like DOTween's safe mode
                if (!t.playing) continue;
                try { t.Advance(dt); } catch (Exception e) { t.active = false; Debug.LogException(e); }
            }
            s_Tweens.RemoveAll(t => !t.active);
        }

        internal static void Clear() => s_Tweens.Clear();

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (var t in s_Tweens.ToArray())
                if (t.active && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
            return n;
        }

        internal static float Evaluate(Ease e, float t) => e == Ease.Linear ? t : 1 - MathF.Pow(1 - t, 2);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delayLeft = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
        public static bool IsPlaying(this Tween t) => t.active && t.playing;
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.active) return;
            if (complete) t.Finish(); else t.active = false;
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float p, bool snap)
        {
            var v = a + (b - a) * p;
            return snap ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
        }

        static Tweener Move(Transform t, float duration, bool local, Func<Vector3, Vector3> end, bool snap) =>
            new Tweener(t, duration, () =>
            {
                var from = local ? t.localPosition : t.position;
                var to = end(from);
                return p => { var v = Lerp(from, to, p, snap); if (local) t.localPosition = v; else t.position = v; };
            });

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => Move(target, duration, false, _ => endValue, snapping);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => Move(target, duration, true, _ => endValue, snapping);
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) => Move(target, duration, true, v => new Vector3(endValue, v.y, v.z), snapping);
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) => Move(target, duration, true, v => new Vector3(v.x, endValue, v.z), snapping);

        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () => { var from = target.localScale; return p => target.localScale = Lerp(from, endValue, p, false); });

        static Tweener AnchorPos(RectTransform target, float duration, Func<Vector2, Vector2> end, bool snap) =>
            new Tweener(target, duration, () =>
            {
                Vector3 from = target.anchoredPosition, to = end(target.anchoredPosition);
                return p => target.anchoredPosition = Lerp(from, to, p, snap);
            });

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) => AnchorPos(target, duration, v => new Vector2(endValue, v.y), snapping);
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) => AnchorPos(target, duration, v => new Vector2(v.x, endValue), snapping);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new Tweener(target, duration, () => { float from = target.alpha; return p => target.alpha = from + (endValue - from) * p; });

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float from = target.color.a;
                return p => { var c = target.color; c.a = from + (endValue - from) * p; target.color = c; };
            });

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
