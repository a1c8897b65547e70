// Stand-in for DOTween's shortcut extensions (DG.Tweening): the DO* calls this game makes. It is not DOTween.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>DO* shortcuts: each starts a Tweener on a Unity object's value.</summary>
    public static class ShortcutExtensions
    {
        static readonly System.Random random = new System.Random(1);

        static float F(float a, float b, float p) { return a + (b - a) * p; }
        static Vector3 V3(Vector3 a, Vector3 b, float p) { return new Vector3(F(a.x, b.x, p), F(a.y, b.y, p), F(a.z, b.z, p)); }
        static Vector2 V2(Vector2 a, Vector2 b, float p) { return new Vector2(F(a.x, b.x, p), F(a.y, b.y, p)); }
        static Color C(Color a, Color b, float p) { return new Color(F(a.r, b.r, p), F(a.g, b.g, p), F(a.b, b.b, p), F(a.a, b.a, p)); }
        static Vector3 Add(Vector3 a, Vector3 d, float k) { return new Vector3(a.x + d.x * k, a.y + d.y * k, a.z + d.z * k); }

        /// <summary>
        /// snapping is ignored in this stub, here and in DOMoveX, unlike DOTween, which rounds the
        /// tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweener.Lerp(target, () => target.position, v => target.position = v, endValue, duration, V3);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweener.Lerp(target, () => target.position.x,
                x => { Vector3 p = target.position; target.position = new Vector3(x, p.y, p.z); }, endValue, duration, F);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Tweener.Lerp(target, () => target.localScale.y,
                y => { Vector3 s = target.localScale; target.localScale = new Vector3(s.x, y, s.z); }, endValue, duration, F);
        }

        /// <summary>localScale swings towards start + punch and back, vibrato times; elasticity scales the
        /// swing past the start (0 = none). It ends on the start scale.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 a = target.localScale;
                return p =>
                {
                    float s = p >= 1 ? 0 : MathF.Sin(p * 2 * MathF.PI * Math.Max(1, vibrato));
                    target.localScale = Add(a, punch, (s < 0 ? s * elasticity : s) * (1 - p));
                };
            }, Ease.Linear);
        }

        /// <summary>localPosition jumps to random offsets within strength, about vibrato times a second,
        /// and ends on the start position.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            // randomness and snapping are ignored in this stub, here and in DOShakeAnchorPos. Each
            // step takes an independent random offset per axis within strength, while DOTween uses
            // randomness to vary the direction of each shake.
            return Shake(target, () => target.localPosition, v => target.localPosition = v, duration, strength, vibrato, fadeOut);
        }

        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return Shake(target, () => { Vector2 a = target.anchoredPosition; return new Vector3(a.x, a.y, 0); },
                v => target.anchoredPosition = new Vector2(v.x, v.y), duration, new Vector3(strength, strength, 0), vibrato, fadeOut);
        }

        static Tweener Shake(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, float duration, Vector3 strength, int vibrato, bool fadeOut)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 a = get(), offset = Vector3.zero;
                int step = -1, steps = Math.Max(1, (int)(vibrato * duration));
                return p =>
                {
                    if (p >= 1) { set(a); return; }
                    if ((int)(p * steps) != step)
                    {
                        step = (int)(p * steps);
                        offset = new Vector3(strength.x * R(), strength.y * R(), strength.z * R());
                    }
                    set(Add(a, offset, fadeOut ? 1 - p : 1));
                };
            }, Ease.Linear);
        }

        static float R() { return (float)random.NextDouble() * 2 - 1; }

        /// <summary>Tweens mainTextureOffset.</summary>
        public static Tweener DOOffset(this Material target, Vector2 endValue, float duration)
        {
            return Tweener.Lerp(target, () => target.mainTextureOffset, v => target.mainTextureOffset = v, endValue, duration, V2);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return Tweener.Lerp(target, () => target.color, c => target.color = c, endValue, duration, C);
        }

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
        {
            return Tweener.Lerp(target, () => target.fieldOfView, v => target.fieldOfView = v, endValue, duration, F);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return Tweener.Lerp(target, () => target.volume, v => target.volume = v, endValue, duration, F);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Tweener.Lerp(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, F);
        }

        /// <summary>Kills the tweens whose target is this component; with complete they first jump to their end.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete, false);
        }
    }
}
