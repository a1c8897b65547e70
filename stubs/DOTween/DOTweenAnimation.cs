// Stand-in for DOTween Pro's DOTweenAnimation component (DG.Tweening). It is not DOTween Pro.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A tween set up on the object in the scene: one of a few kinds, played when the object
    /// starts (autoPlay) and again from the beginning on DORestart.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { None, LocalMove, Scale, PunchScale }

        public AnimationType animationType;
        public float duration = 1;
        public float delay;
        public Vector3 endValueV3;
        public bool isFrom;
        public bool autoPlay = true;

        Tween tween;
        bool saved;
        Vector3 startPosition, startScale;

        void Start()
        {
            if (autoPlay) DORestart();
        }

        /// <summary>Puts the object back where the tween began and plays it again.</summary>
        public void DORestart()
        {
            if (tween != null) tween.Kill();
            if (!saved) { saved = true; startPosition = transform.localPosition; startScale = transform.localScale; }
            transform.localPosition = startPosition;
            transform.localScale = startScale;
            Transform t = transform;
            Tweener tw;
            switch (animationType)
            {
                case AnimationType.LocalMove:
                    tw = Tweener.Lerp(t, () => t.localPosition, v => t.localPosition = v, endValueV3, duration,
                        (a, b, p) => new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p));
                    break;
                case AnimationType.Scale:
                    tw = Tweener.Lerp(t, () => t.localScale, v => t.localScale = v, endValueV3, duration,
                        (a, b, p) => new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p));
                    break;
                case AnimationType.PunchScale:
                    tw = t.DOPunchScale(endValueV3, duration);
                    break;
                default:
                    return;
            }
            if (isFrom) tw.From();
            tween = tw.SetDelay(delay);
        }
    }
}
