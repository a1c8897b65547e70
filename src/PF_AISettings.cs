/*
 * Stores AI tuning values as an asset made from the editor's create menu: weights for choices such
 * as attacking, swapping and dodging, plus a wait chance and delay bounds.
 */
using UnityEngine;

[CreateAssetMenu(menuName="AI Settings")]
public class PF_AISettings : ScriptableObject
{
    public float fuzzyH = 0;
    public float attackH = 1f;
    public float swapH = 1f;
    public float dodgeH = 1f;
    public float crashH = 1f;
    public float hypeH = 100;

    public float avoidWastingSuperH = 0.8f;
    public float useSuperH = 1.1f;

    public float distanceH = -0.05f;
    public float groupSizeH = 1.5f;

    public float aimForOpponentH = 1f;

    public float waitChance = 0.5f;
    public float maxDelay = 0.75f;
    public float minDelay = 0.25f;

}
