// Stand-in for DOTween (DG.Tweening, tween library): tweens advance on the simulated clock after each frame's updates and interpolate their target.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only five of DOTween's many Ease values exist here.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InQuart,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum PathType
    {
        Linear
    }

    public enum PathMode
    {
        Full3D
    }

    public class Tween : TweenBase
    {
        internal float Duration;
        internal float Elapsed;
        internal Action Begin;
        internal Action<float> Apply;
        internal Ease EaseType = Ease.OutQuad;
        internal int Loops = 1;
        internal LoopType LoopKind;
        internal bool Started;

        public Tween SetEase(Ease ease)
        {
            EaseType = ease;
            return this;
        }

        public Tween SetLoops(int loops, LoopType loopType)
        {
            Loops = loops;
            LoopKind = loopType;
            return this;
        }

        public Tween OnComplete(TweenCallback action)
        {
            Completed = action == null ? null : new Action(action);
            return this;
        }

        // Advances by dt; returns true when the tween has ended.
        internal override bool Step(float dt)
        {
            if (!Started)
            {
                Started = true;
                if (Begin != null) Begin();
            }
            // Time moves only by the dt handed in each frame; DOTween's timeScale and
            // unscaled-time settings have no counterpart here.
            Elapsed += dt;
            // Ends on the frame that reaches the duration despite float sums.
            float elapsed = Elapsed + 1e-4f;
            int loop = 0;
            float t = 1f;
            if (Duration > 0f)
            {
                loop = (int)(elapsed / Duration);
                t = Math.Min(1f, Math.Max(0f, (Elapsed - loop * Duration) / Duration));
            }
            bool done = Loops >= 0 && (Duration <= 0f || loop >= Math.Max(1, Loops));
            if (done)
            {
                loop = Math.Max(1, Loops) - 1;
                t = 1f;
            }
            if (LoopKind == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            Apply(Eval(EaseType, t));
            return done;
        }

        internal static float Eval(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutBack: return OutBack(t);
                default: return t * (2f - t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        private static Tween Add(Component target, float duration, Action begin, Action<float> apply)
        {
            return EngineLoop.AddTween(new Tween { Owner = target, Duration = duration, Begin = begin, Apply = apply });
        }

        public static Tween DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            float from = 0f;
            return Add(target, duration, () => from = target.color.a, t =>
            {
                var c = target.color;
                c.a = from + (endValue - from) * t;
                target.color = c;
            });
        }

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0f;
            return Add(target, duration, () => from = target.alpha, t => target.alpha = from + (endValue - from) * t);
        }

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return Add(target, duration, () => from = target.localPosition.y, t =>
            {
                var p = target.localPosition;
                p.y = from + (endValue - from) * t;
                target.localPosition = p;
            });
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var from = Vector3.zero;
            return Add(target, duration, () => from = target.localScale, t => target.localScale = Vector3.LerpUnclamped(from, endValue, t));
        }

        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato)
        {
            var from = Vector3.zero;
            return Add(target, duration, () => from = target.localScale, t =>
            {
                // DOTween's DOPunchScale also takes an elasticity argument, which this one lacks.
                // Here the swing is a sine that fades linearly, (1 - t)·sin(π·t·vibrato), and it
                // is back at the start scale when t reaches 1.
                float k = (1f - t) * (float)Math.Sin(t * Math.PI * Math.Max(1, vibrato));
                target.localScale = Vector3.LerpUnclamped(from, from + punch, k);
            }).SetEase(Ease.Linear);
        }

        // Moves the position along straight segments from the current position through the waypoints, at even speed.
        public static Tween DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            // pathType, pathMode and resolution are ignored, so the path is always straight
            // segments. This matches what DOTween draws for PathType.Linear.
            var points = new List<Vector3>();
            var lengths = new List<float>();
            return Add(target, duration, () =>
            {
                points.Add(target.position);
                points.AddRange(path);
                float total = 0f;
                lengths.Add(0f);
                for (int i = 1; i < points.Count; i++)
                {
                    var d = points[i] - points[i - 1];
                    total += (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
                    lengths.Add(total);
                }
            }, t =>
            {
                float total = lengths[lengths.Count - 1];
                float at = t * total;
                int i = 1;
                while (i < points.Count - 1 && lengths[i] < at) i++;
                if (points.Count == 1 || total <= 0f)
                {
                    target.position = points[points.Count - 1];
                    return;
                }
                float seg = lengths[i] - lengths[i - 1];
                target.position = Vector3.LerpUnclamped(points[i - 1], points[i], seg > 0f ? (at - lengths[i - 1]) / seg : 1f);
            });
        }

        // Kills, without completing them, the tweens whose target is this very component.
        public static int DOKill(this Component target)
        {
            // DOTween's DOKill also takes an optional complete flag that runs the tweens to their
            // end first; this one has no such flag.
            return EngineLoop.StopTweens(t => t is Tween && ReferenceEquals(t.Owner, target));
        }
    }
}
