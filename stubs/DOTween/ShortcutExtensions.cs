// Stand-in for DOTween (DG.Tweening): the DO... shortcut extensions on engine objects that the project calls.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Tweener.Lerp);
        }

        /// <summary>
        /// There is no snapping argument here; DOTween's DOLocalMoveY takes an optional one that
        /// rounds the value to whole numbers.
        /// </summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration, Tweener.Lerp);
        }

        /// <summary>Adds byValue to the local position over time, on top of whatever else moves it.</summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 applied = Vector3.zero;
            var t = new Tweener(target, duration, () => applied = Vector3.zero, f =>
            {
                Vector3 now = Tweener.Lerp(Vector3.zero, byValue, f);
                target.localPosition = target.localPosition + (now - applied);
                applied = now;
            });
            DOTween.Register(t);
            return t;
        }
    }
}
