// Stand-in for the DOTween package, not the package: tweens of a material's colour, a transform's
// rotation and a UI element's anchored y, advanced each frame by a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutBounce }

    public class Tweener
    {
        readonly Func<Action<float>> begin;
        readonly float duration;
        Action<float> set;
        float delay, elapsed;
        /// <summary>
        /// With no SetEase the ease stays Linear in this stub, while DOTween's default ease is
        /// OutQuad.
        /// </summary>
        Ease ease;
        Action onComplete;

        // begin reads the start value when the tween starts and returns the setter of its progress.
        internal Tweener(Func<Action<float>> begin, float duration)
        {
            this.begin = begin;
            this.duration = duration;
            // A zero duration sets the end value at once and never reaches Step, so OnComplete and
            // SetDelay have no effect in this stub. DOTween still runs such a tween after its
            // delay and calls OnComplete.
            if (duration <= 0) begin()(1);
            else DOTweenRunner.Add(this);
        }

        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
        public Tweener SetDelay(float delay) { this.delay = delay; return this; }
        public Tweener OnComplete(Action action) { onComplete = action; return this; }

        internal bool Step(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay) return false;
            if (set == null) set = begin();
            float t = Math.Min(1, (elapsed - delay) / duration);
            set(ease == Ease.OutBounce ? Bounce(t) : t);
            if (t < 1) return false;
            onComplete?.Invoke();
            return true;
        }

        static float Bounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
            if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
            return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
        }
    }

    class DOTweenRunner : MonoBehaviour
    {
        static DOTweenRunner runner;
        readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (runner == null) runner = new GameObject("[DOTween]").AddComponent<DOTweenRunner>();
            runner.tweens.Add(tween);
        }

        void Update()
        {
            foreach (var tween in tweens.ToArray()) if (tween.Step(Time.deltaTime)) tweens.Remove(tween);
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float t) => a + (b - a) * t;

        public static Tweener DOColor(this Material target, Color endValue, float duration) => new Tweener(() =>
        {
            Color from = target.color;
            return t => target.color = new Color(Lerp(from.r, endValue.r, t), Lerp(from.g, endValue.g, t), Lerp(from.b, endValue.b, t), Lerp(from.a, endValue.a, t));
        }, duration);

        // The shorter way round to the end angle.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) => new Tweener(() =>
        {
            float from = target.rotation.eulerAngles.z, turn = ((endValue.z - from) % 360 + 540) % 360 - 180;
            return t => target.rotation = Quaternion.Euler(0, 0, from + turn * t);
        }, duration);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) => new Tweener(() =>
        {
            float from = target.anchoredPosition.y;
            return t => target.anchoredPosition = new Vector2(target.anchoredPosition.x, Lerp(from, endValue, t));
        }, duration);
    }
}
