// Stand-in for the DOTween plugin (DG.Tweening): tweens ticked by the host's frame loop; a value
// moves from its start to its end over the duration after the delay, then OnComplete fires. A
// zero-duration tween sets its value at once. Only the extension methods the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum PathType { Linear }

    public enum PathMode { Full3D }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal bool started, killed, instant;
        internal Action begin;
        internal Action<float> apply;
        internal TweenCallback onComplete;
    }

    public sealed class Tweener : Tween
    {
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Init does nothing in this stub and ignores all three arguments; DOTween.Init sets up the
        /// tween engine and applies these options.
        /// </summary>
        public static void Init(object recycleAllByDefault, object useSafeMode, object logBehaviour)
        {
        }

        internal static Tweener Start(object target, float duration, Action begin, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            if (duration <= 0)
            {
                t.started = t.instant = true;
                begin?.Invoke();
                apply(1);
            }
            tweens.Add(t);
            return t;
        }

        internal static int Kill(object target)
        {
            int count = 0;
            foreach (var t in tweens.Where(t => t.target == target && !t.killed))
            {
                t.killed = true;
                count++;
            }
            return count;
        }

        internal static void Clear()
        {
            tweens.Clear();
        }

        internal static void Tick(float dt)
        {
            foreach (var t in tweens.ToList())
            {
                if (t.killed || (t.target is UnityEngine.Object o && o == null))
                {
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += dt;
                if (t.instant)
                {
                    tweens.Remove(t);
                    if (t.onComplete != null) EngineHost.Run(() => t.onComplete());
                    continue;
                }
                if (t.elapsed < t.delay) continue;
                if (!t.started)
                {
                    t.started = true;
                    EngineHost.Run(() => t.begin?.Invoke());
                }
                // Progress runs linearly from 0 to 1 here with no easing, whereas DOTween eases
                // tweens with OutQuad unless another ease is set.
                float p = t.duration <= 0 ? 1 : Math.Min(1, (t.elapsed - t.delay) / t.duration);
                EngineHost.Run(() => t.apply(p));
                if (p < 1) continue;
                tweens.Remove(t);
                if (t.onComplete != null) EngineHost.Run(() => t.onComplete());
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Kill on a null tween does nothing.
        public static void Kill(this Tween t, bool complete = false)
        {
            // The complete argument is ignored, so the tween stops where it is and OnComplete
            // never fires; DOTween's Kill(true) first jumps the tween to its end and completes it.
            if (t != null) t.killed = true;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Move(Transform target, float duration, Func<Vector3> from, Func<Vector3, float, Vector3> to)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Start(target, duration, () => start = from(), p => target.localPosition = to(start, p));
        }

        static float Lerp(float a, float b, float p)
        {
            return a + (b - a) * p;
        }

        /// <summary>
        /// snapping is ignored here, as in every shortcut in this stub; in DOTween, true rounds the
        /// tweened values to whole numbers.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, duration, () => target.localPosition, (s, p) => new Vector3(Lerp(s.x, endValue, p), s.y, s.z));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, duration, () => target.localPosition, (s, p) => new Vector3(s.x, Lerp(s.y, endValue, p), s.z));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Start(target, duration, () => start = target.position,
                p => target.position = new Vector3(Lerp(start.x, endValue.x, p), Lerp(start.y, endValue.y, p), Lerp(start.z, endValue.z, p)));
        }

        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Move(target, duration, () => target.localPosition, (s, p) => new Vector3(Lerp(s.x, endValue.x, p),
                Lerp(s.y, endValue.y, p) + jumpPower * (float)Math.Abs(Math.Sin(Math.PI * numJumps * p)), Lerp(s.z, endValue.z, p)));
        }

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            var points = new List<Vector3>();
            return DOTween.Start(target, duration, () => { points.Clear(); points.Add(target.position); points.AddRange(path); }, p =>
            {
                float at = p * (points.Count - 1);
                int i = Math.Min((int)at, points.Count - 2);
                if (i < 0) return;
                Vector3 a = points[i], b = points[i + 1];
                float f = at - i;
                target.position = new Vector3(Lerp(a.x, b.x, f), Lerp(a.y, b.y, f), Lerp(a.z, b.z, f));
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Start(target, duration, () => start = target.localScale,
                p => target.localScale = new Vector3(Lerp(start.x, endValue, p), Lerp(start.y, endValue, p), Lerp(start.z, endValue, p)));
        }

        // The scale shakes around where it was and ends there.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            // elasticity is ignored and vibrato only sets how many half-waves of a sine fit in the
            // duration, so the shake differs in shape from DOTween's punch.
            Vector3 start = Vector3.zero;
            return DOTween.Start(target, duration, () => start = target.localScale,
                p => target.localScale = start + punch * (float)(Math.Sin(Math.PI * vibrato * p) * (1 - p)));
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            // complete is ignored here as well, so killed tweens are not completed first as
            // DOTween does when it is true.
            return DOTween.Kill(target);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        public static Tweener DOFade(this TextMeshProUGUI target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        static Tweener Fade(Graphic target, float endValue, float duration)
        {
            float start = 0;
            return DOTween.Start(target, duration, () => start = target.color.a, p => target.color.a = Lerp(start, endValue, p));
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            Color start = default;
            return DOTween.Start(target, duration, () => start = target.color, p => target.color = new Color(Lerp(start.r, endValue.r, p),
                Lerp(start.g, endValue.g, p), Lerp(start.b, endValue.b, p), Lerp(start.a, endValue.a, p)));
        }
    }
}
