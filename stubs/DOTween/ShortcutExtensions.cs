// Stand-in for DOTween's shortcut extension methods (DG.Tweening; a Unity asset, not available here).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here, as in DOLocalMoveX and DONormalizedPos; in DOTween, true makes
        /// the tweened values snap to whole numbers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new TweenerCore<Vector3>(() => target.localPosition, v => target.localPosition = v, endValue, Vector3.LerpUnclamped), duration, target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new TweenerCore<float>(() => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, Mathf.LerpUnclamped), duration, target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Vector3>(() => target.localScale, v => target.localScale = v, endValue, Vector3.LerpUnclamped), duration, target);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<float>(() => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                s.y = y;
                target.localScale = s;
            }, endValue, Mathf.LerpUnclamped), duration, target);
        }

        // Fast: each Euler axis turns the short way (at most 180 degrees) from the current world rotation.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero, change = Vector3.zero;
            var tween = new TweenerCore<float>(() =>
            {
                start = target.eulerAngles;
                change = new Vector3(Mathf.DeltaAngle(start.x, endValue.x), Mathf.DeltaAngle(start.y, endValue.y), Mathf.DeltaAngle(start.z, endValue.z));
                return 0f;
            }, t => target.rotation = Quaternion.Euler(start + change * t), 1f, Mathf.LerpUnclamped);
            return DOTween.Add(tween, duration, target);
        }

        public static Tweener DONormalizedPos(this ScrollRect target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new TweenerCore<Vector2>(() => target.normalizedPosition, v => target.normalizedPosition = v, endValue, (a, b, t) => a + (b - a) * t), duration, target);
        }
    }
}
