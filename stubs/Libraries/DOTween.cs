// Stand-in for DOTween (DG.Tweening): the anchored-position tween the panels start, stepped once a
// frame by a runner object as DOTween's own component does; linear, speed-based when asked.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        internal RectTransform target;
        internal float from;
        internal float to;
        internal float duration;
        internal float elapsed = -1f;
        internal bool speedBased;

        public Tweener SetSpeedBased(bool isSpeedBased = true)
        {
            speedBased = isSpeedBased;
            return this;
        }

        /// <summary>
        /// Starts from where the target is on its first step; false once done.
        /// </summary>
        internal bool Step()
        {
            if (!target)
            {
                return false;
            }
            if (elapsed < 0f)
            {
                from = target.anchoredPosition.y;
                duration = speedBased ? System.MathF.Abs(to - from) / duration : duration;
                elapsed = 0f;
            }
            elapsed += Time.deltaTime;
            float t = duration > 0f ? elapsed / duration : 1f;
            target.anchoredPosition = new Vector2(target.anchoredPosition.x, Mathf.Lerp(from, to, t));
            return t < 1f;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();
        private static TweenRunner runner;

        public static bool IsTweening(object targetOrId) => tweens.Exists(t => (object)t.target == targetOrId);

        public static int Kill(object targetOrId) => tweens.RemoveAll(t => (object)t.target == targetOrId);

        internal static Tweener Add(Tweener tween)
        {
            if (!runner)
            {
                runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            tweens.Add(tween);
            return tween;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener { target = target, to = endValue, duration = duration });
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.tweens.RemoveAll(tween => !tween.Step());
        }
    }
}
