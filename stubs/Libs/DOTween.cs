// Stand-in for DOTween (Demigiant, namespace DG.Tweening): the tween engine the game uses to move,
// scale, rotate and fade its objects and to run code when an animation ends. Tweens really run:
// every live tween advances by Time.deltaTime on each EngineHost.PostUpdate, reads its start value
// when it starts (after its delay), eases towards the end value and calls OnComplete once at the end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public delegate void TweenCallback();

    // The eases src names, plus OutQuad, DOTween's default.
    public enum Ease
    {
        Linear,
        OutQuad,
        OutQuint,
        OutElastic
    }

    public class Tweener
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool paused;
        internal bool killed;
        // Called when the tween starts: reads the start value and returns the setter for an eased 0..1.
        internal Func<Action<float>> begin;
        private Action<float> apply;

        // At the end the value is the end value (every ease gives 1 there), then OnComplete runs once.
        internal void Advance(float dt)
        {
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return;
                dt = -delay;
                delay = 0f;
            }
            if (apply == null) apply = begin();
            elapsed += dt;
            float p = duration > 0f ? Math.Min(1f, elapsed / duration) : 1f;
            apply(Evaluate(ease, p));
            if (p < 1f) return;
            killed = true;
            onComplete?.Invoke();
        }

        private static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return p;
                case Ease.OutQuint:
                    return 1f - (float)Math.Pow(1f - p, 5);
                case Ease.OutElastic:
                    // Period 0.3, amplitude 1 (DOTween's defaults); overshoots, then settles on 1.
                    if (p <= 0f || p >= 1f) return p;
                    return (float)(Math.Pow(2, -10 * p) * Math.Sin((p - 0.075) * 2 * Math.PI / 0.3) + 1);
                default:
                    return 1f - (1f - p) * (1f - p);
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tweener> tweens = new List<Tweener>();

        static DOTween()
        {
            EngineHost.PostUpdate += Update;
            EngineHost.OnReset += tweens.Clear;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return To(null, getter, setter, endValue, duration);
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return To(null, () => startValue, setter, endValue, duration);
        }

        // The shared tweens of a value read at the start (after the delay), kept with their target for DOKill.
        internal static Tweener To(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(target, duration, () =>
            {
                float from = getter();
                return p => setter(from + (endValue - from) * p);
            });
        }

        internal static Tweener To(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(target, duration, () =>
            {
                Vector3 from = getter();
                return p => setter(from + (endValue - from) * p);
            });
        }

        internal static Tweener Add(object target, float duration, Func<Action<float>> begin)
        {
            var tween = new Tweener { target = target, duration = duration, begin = begin };
            tweens.Add(tween);
            return tween;
        }

        // Kills the tweens of target without OnComplete.
        internal static int Kill(object target)
        {
            int count = 0;
            foreach (var tween in tweens)
            {
                if (tween.killed || tween.target != target) continue;
                tween.killed = true;
                count++;
            }
            return count;
        }

        internal static int Pause(object target)
        {
            int count = 0;
            foreach (var tween in tweens)
            {
                if (tween.killed || tween.paused || tween.target != target) continue;
                tween.paused = true;
                count++;
            }
            return count;
        }

        private static void Update()
        {
            float dt = Time.deltaTime;
            // Tweens created by a callback during this pass start on the next frame.
            foreach (var tween in tweens.ToArray())
            {
                if (tween.killed || tween.paused) continue;
                // A tween whose target was destroyed is killed silently.
                if (tween.target is UnityEngine.Object obj && obj == null)
                {
                    tween.killed = true;
                    continue;
                }
                try
                {
                    tween.Advance(dt);
                }
                catch (Exception e)
                {
                    // As in DOTween's safe mode, an error in one tween or callback spares the others;
                    // it is logged and collected like a script's exception.
                    tween.killed = true;
                    EngineHost.Report(e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Tweener SetEase(this Tweener t, Ease ease)
        {
            t.ease = ease;
            return t;
        }

        public static Tweener SetDelay(this Tweener t, float delay)
        {
            t.delay = delay;
            return t;
        }

        public static Tweener SetTarget(this Tweener t, object target)
        {
            t.target = target;
            return t;
        }

        public static Tweener OnComplete(this Tweener t, TweenCallback action)
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.localPosition.x, x =>
            {
                Vector3 v = target.localPosition;
                v.x = x;
                target.localPosition = v;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.localPosition.y, y =>
            {
                Vector3 v = target.localPosition;
                v.y = y;
                target.localPosition = v;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        // Rotates the short way round on each axis (DOTween's RotateMode.Fast).
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                Vector3 from = target.localEulerAngles;
                Vector3 delta = new Vector3(Shortest(endValue.x - from.x), Shortest(endValue.y - from.y), Shortest(endValue.z - from.z));
                return p => target.localEulerAngles = from + delta * p;
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }

        public static int DOPause(this Component target)
        {
            return DOTween.Pause(target);
        }

        private static float Shortest(float angle)
        {
            angle %= 360f;
            if (angle > 180f) angle -= 360f;
            if (angle < -180f) angle += 360f;
            return angle;
        }
    }
}
