/*
 * Reacts to colliders entering this trigger. A wave is destroyed with the flag set and nothing
 * else is checked. A barrier is crushed only if it belongs to the side this trigger's layer points
 * to.
 */
using UnityEngine;

public class PF_ExplosionTrigger : MonoBehaviour
{
    public float innerScale = 0f;
    public float innerScaleSpeed = 0.2f;
    public float innerScaleDelay = 0.5f;
    private float innerScaleTimer;

    private MeshRenderer r;

    // Use this for initialization
    void Awake()
    {
        r = GetComponentInChildren<MeshRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        PF_Wave w = other.GetComponent<PF_Wave>();
        if (w != null)
        {
            w.DestroyWave(true);
            return;
        }

        PF_Barrier b = other.GetComponent<PF_Barrier>();
        if (b != null)
        {
            // the explosion layer corresponds to the side the other character is on
            if (LayerMask.LayerToName(gameObject.layer).Equals("ExplosionTriggerLeft"))
            {
                if (b.MySide == PF_Character.Side.RIGHT)
                {
                    b.StartCrushAnimation();
                }
            }
            else
            {
                // This branch covers any layer other than ExplosionTriggerLeft, and here only
                // left-side barriers are crushed.
                if (b.MySide == PF_Character.Side.LEFT)
                {
                    b.StartCrushAnimation();
                }
            }


        }
    }
}
