// Stand-in for the DOTween tweening add-on: the tweens the game's scripts start. Not DOTween: each
// tween runs over game time from the value at its start to its end, stepped by Engine.Step.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        InOutQuad,
    }

    public class Tween
    {
        internal static List<Tween> Running = new List<Tween>();
        UnityEngine.Object target;
        float duration, elapsed;
        Action<float> apply;
        TweenCallback onComplete;
        Ease? ease;

        internal Tween(UnityEngine.Object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            Running.Add(this);
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>Stops the tween where it is, with no OnComplete.</summary>
        public void Kill() => Running.Remove(this);

        internal static void StepAll(float deltaTime)
        {
            foreach (var tween in Running.ToList())
            {
                if (!Running.Contains(tween)) continue;
                if (tween.target == null)
                {
                    Running.Remove(tween);
                    continue;
                }
                tween.elapsed += deltaTime;
                var t = tween.duration > 0 ? Math.Min(1, tween.elapsed / tween.duration) : 1;
                // With no SetEase the tween runs linearly here, whereas DOTween's default ease is
                // OutQuad.
                tween.apply(tween.ease == Ease.InOutQuad ? (t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t)) : t);
                if (t < 1) continue;
                Running.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 from, Vector3 to, float t) => from + (to - from) * t;

        static float ShortWay(float from, float to) => (((to - from) % 360) + 540) % 360 - 180;

        /// <summary>Turns the short way to the given world angles.</summary>
        public static Tween DORotate(this Transform transform, Vector3 endValue, float duration)
        {
            var start = transform.eulerAngles;
            var turn = new Vector3(ShortWay(start.x, endValue.x), ShortWay(start.y, endValue.y), ShortWay(start.z, endValue.z));
            return new Tween(transform, duration, t => transform.eulerAngles = start + turn * t);
        }

        public static Tween DOScale(this Transform transform, float endValue, float duration)
        {
            var start = transform.localScale;
            return new Tween(transform, duration, t => transform.localScale = Lerp(start, Vector3.one * endValue, t));
        }

        /// <summary>Moves to the end in arcs that rise by jumpPower.</summary>
        public static Tween DOLocalJump(this Transform transform, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var start = transform.localPosition;
            return new Tween(transform, duration, t => transform.localPosition = Lerp(start, endValue, t)
                + new Vector3(0, jumpPower * (float)Math.Abs(Math.Sin(Math.PI * numJumps * t)), 0));
        }

        /// <summary>Swings about z by up to strength, dying down, and comes back to the start.</summary>
        public static Tween DOShakeRotation(this Transform transform, float duration, float strength, int vibrato, float randomness)
        {
            // Randomness is ignored and only z is shaken here, whereas DOTween randomizes the
            // shake.
            var start = transform.eulerAngles;
            return new Tween(transform, duration, t => transform.eulerAngles = start
                + new Vector3(0, 0, strength * (1 - t) * (float)Math.Sin(2 * Math.PI * vibrato * t)));
        }

        public static Tween DOAnchorPos(this RectTransform transform, Vector2 endValue, float duration)
        {
            var start = transform.anchoredPosition;
            return new Tween(transform, duration, t => transform.anchoredPosition = start + (endValue - start) * t);
        }

        public static Tween DOFade(this AudioSource source, float endValue, float duration)
        {
            var start = source.volume;
            return new Tween(source, duration, t => source.volume = start + (endValue - start) * t);
        }
    }
}
