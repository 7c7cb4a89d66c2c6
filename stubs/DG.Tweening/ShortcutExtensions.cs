// Stand-in for DOTween's shortcut extensions on Transform (DOLocalMoveY, DOScale).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Tweens the local y position to <paramref name="endValue"/> over <paramref name="duration"/> seconds.</summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            // DOTween's DOLocalMoveY also takes a snapping flag; this stub has none.
            float start = 0f;
            return new Tweener(duration,
                () => target != null,
                () => start = target.localPosition.y,
                t =>
                {
                    var p = target.localPosition;
                    p.y = Mathf.LerpUnclamped(start, endValue, t);
                    target.localPosition = p;
                });
        }

        /// <summary>Tweens the local scale to (<paramref name="endValue"/>, endValue, endValue) over <paramref name="duration"/> seconds.</summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            var start = Vector3.one;
            var end = new Vector3(endValue, endValue, endValue);
            return new Tweener(duration,
                () => target != null,
                () => start = target.localScale,
                t => target.localScale = Vector3.LerpUnclamped(start, end, t));
        }
    }
}
