/*
 * Any collider with a PF_Wave that enters this trigger has its wave destroyed, with true, false
 * and null passed to DestroyWave.
 */
using UnityEngine;

public class PF_Character_MamaShockwave : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        PF_Wave wave = other.GetComponent<PF_Wave>();
        if (wave != null) {
            wave.DestroyWave(true, false, null);
        }
    }
}
