// Stand-in for DOTween Pro's DOTweenAnimation component (DG.Tweening). It is not DOTween Pro.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A tween set up on the object in the scene. No object here has one set up (nothing sets
    /// its kind, values or duration), so DORestart has nothing to play.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public void DORestart() { }
    }
}
