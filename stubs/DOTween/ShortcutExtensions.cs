// Stand-in for DOTween's ShortcutExtensions: the Transform tweens the game starts.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target,
                () => new Vector3(target.localPosition.x, 0f, 0f),
                value => { Vector3 p = target.localPosition; p.x = value.x; target.localPosition = p; },
                new Vector3(endValue, 0f, 0f), duration, false);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target,
                () => new Vector3(0f, target.localPosition.y, 0f),
                value => { Vector3 p = target.localPosition; p.y = value.y; target.localPosition = p; },
                new Vector3(0f, endValue, 0f), duration, false);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localPosition, value => target.localPosition = value, endValue, duration, false);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localScale, value => target.localScale = value, endValue, duration, false);
        }

        /// <summary>
        /// Here mode is ignored, unlike DOTween; each angle of this and DOLocalRotate turns the
        /// short way.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, () => target.eulerAngles, value => target.eulerAngles = value, endValue, duration, true);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, () => target.localEulerAngles, value => target.localEulerAngles = value, endValue, duration, true);
        }
    }
}
