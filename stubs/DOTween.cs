// Stand-in for DOTween (DG.Tweening): tweens that play over the engine's frame steps and call
// OnComplete at their end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal Component target;
        internal float duration;
        internal float elapsed;
        internal Action<float> apply;
        internal TweenCallback onComplete;

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        static List<Tween> tweens = new List<Tween>();

        public static Tween DOMoveY(this Transform target, float endValue, float duration)
        {
            float start = target.position.y;
            // Progress is linear here, while DOTween's default ease is OutQuad, so positions
            // partway through a tween differ.
            return Play(target, duration, t => target.position.y = start + (endValue - start) * t);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return Play(target, duration, t => target.localScale = start + (endValue - start) * t);
        }

        public static Tween DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 start = target.anchoredPosition;
            return Play(target, duration, t => target.anchoredPosition = start + (endValue - start) * t);
        }

        public static Tween DOColor(this Image target, Color endValue, float duration)
        {
            Color start = target.color;
            return Play(target, duration, t => target.color = Color.Lerp(start, endValue, t));
        }

        /// <summary>
        /// Returns nothing, whereas DOTween's DOComplete returns the number of tweens it completed.
        /// </summary>
        public static void DOComplete(this Component target)
        {
            tweens.Where(t => t.target == target).ToList().ForEach(Complete);
        }

        static Tween Play(Component target, float duration, Action<float> apply)
        {
            Tween tween = new Tween { target = target, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        static void Complete(Tween tween)
        {
            tweens.Remove(tween);
            tween.apply(1);
            tween.onComplete?.Invoke();
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in tweens.ToList())
            {
                tween.elapsed += deltaTime;
                if (!tween.target)
                {
                    tweens.Remove(tween);
                }
                else if (tween.elapsed >= tween.duration)
                {
                    Complete(tween);
                }
                else
                {
                    tween.apply(tween.elapsed / tween.duration);
                }
            }
        }
    }
}
