// Stand-in for DOTween: a small working replacement. A tween moves its value from where it is when
// it starts (after its delay) to the end value over the engine's frames, with an ease and loops.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum LogBehaviour { ErrorsOnly }

    public enum Ease { OutQuad, OutCirc }

    public enum RotateMode { Fast, FastBeyond360 }

    public delegate void TweenCallback();

    public class Tween
    {
        internal readonly Component target;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;
        private readonly float duration;
        private float delay, elapsed;
        private int loops = 1;
        private Ease ease = Ease.OutQuad;
        private TweenCallback onComplete;

        internal Tween(Component target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            DOTween.Add(this);
        }

        public Tween SetEase(Ease value) { ease = value; return this; }
        public Tween SetLoops(int value) { loops = value; return this; }
        public Tween SetDelay(float value) { delay = value; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        /// <summary>Moves the tween on by a frame; returns false once it has finished.</summary>
        internal bool Advance(float deltaTime)
        {
            if (delay > 0f) { delay -= deltaTime; return true; }
            if (apply == null) apply = begin();
            elapsed += deltaTime;
            float t = Math.Min(elapsed / duration, 1f);
            apply(ease == Ease.OutCirc ? (float)Math.Sqrt(1f - (t - 1f) * (t - 1f)) : t * (2f - t));
            if (t < 1f) return true;
            // In DOTween a loop count of -1 repeats forever. Here it becomes -2 after the first
            // pass, so the tween ends after one run and calls OnComplete.
            if (--loops > 0) { elapsed = 0f; return true; }
            onComplete?.Invoke();
            return false;
        }

        internal static float Lerp(float from, float to, float t) => from + (to - from) * t;
        internal static Vector3 Lerp(Vector3 from, Vector3 to, float t) => new Vector3(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t), Lerp(from.z, to.z, t));
    }

    public class DOTween : MonoBehaviour
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTween runner;

        /// <summary>
        /// All three arguments are ignored and nothing is set up, whereas DOTween's Init applies
        /// them as its default settings.
        /// </summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

        internal static void Add(Tween tween)
        {
            if (runner == null) runner = new GameObject("[DOTween]").AddComponent<DOTween>();
            tweens.Add(tween);
        }

        private void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.target == null || !tween.Advance(Time.deltaTime)) tweens.Remove(tween);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration) => new Tween(target, duration, () =>
        {
            Vector3 from = target.position;
            return t => target.position = Tween.Lerp(from, endValue, t);
        });

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) => new Tween(target, duration, () =>
        {
            Vector3 from = target.eulerAngles;
            return t => target.eulerAngles = Tween.Lerp(from, endValue, t);
        });

        public static Tween DOScale(this Transform target, float endValue, float duration) => new Tween(target, duration, () =>
        {
            Vector3 from = target.localScale;
            return t => target.localScale = Tween.Lerp(from, new Vector3(endValue, endValue, endValue), t);
        });

        public static Tween DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) => new Tween(target, duration, () =>
        {
            Vector3 from = target.anchoredPosition;
            return t => target.anchoredPosition = Tween.Lerp(from, endValue, t);
        });

        public static Tween DOAnchorPosY(this RectTransform target, float endValue, float duration) => new Tween(target, duration, () =>
        {
            Vector2 from = target.anchoredPosition;
            return t => target.anchoredPosition = new Vector2(from.x, Tween.Lerp(from.y, endValue, t));
        });

        public static Tween DOColor(this Image target, Color endValue, float duration) => new Tween(target, duration, () =>
        {
            Color from = target.color;
            return t => target.color = new Color(Tween.Lerp(from.r, endValue.r, t), Tween.Lerp(from.g, endValue.g, t),
                                                 Tween.Lerp(from.b, endValue.b, t), Tween.Lerp(from.a, endValue.a, t));
        });

        public static Tween DOFillAmount(this Image target, float endValue, float duration) => new Tween(target, duration, () =>
        {
            float from = target.fillAmount;
            return t => target.fillAmount = Tween.Lerp(from, endValue, t);
        });
    }
}
