using UnityEngine;

/// <summary>
/// Component that PF_HowToPlayMenu looks up on its own object. The menu reads nothing from it, so
/// it holds no state.
/// </summary>
public class ActivationSelector : MonoBehaviour
{
}
