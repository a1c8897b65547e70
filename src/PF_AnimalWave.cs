/*
 * Plays one randomly chosen spawn clip when the wave starts. Setup points the wave away from its
 * owner's side and registers it with the owner and the gameplay manager. It then opens a parry
 * window and loops a movement sound whose volume is reduced for waves sent in groups.
 */
using FMODUnity;
using UnityEngine;

public class PF_AnimalWave : PF_Wave
{
    public AudioClip[] spawnSounds;

    protected void Start()
    {
        if (spawnSounds != null && spawnSounds.Length > 0)
        {
            AudioManager.PlayOneShot(spawnSounds[Random.Range(0, spawnSounds.Length)], true, transform.position);
        }
        base.Start();
    }

    /// <summary>
    /// Initialize all necessary data and effects for wave movement. Adds it to the global PF_wave array, and assigns propper
    /// </summary>
    public override void Setup(PF_Character c)
    {
        //Set up essential wave stuff
        owner = c;
        if (Owner.MySide == PF_Character.Side.LEFT)
        {
            direction = PF_Wave.Direction.RIGHT;
        }
        if (Owner.MySide == PF_Character.Side.RIGHT)
        {
            direction = PF_Wave.Direction.LEFT;
        }
        meshRoot.localRotation = Quaternion.Euler(0, 180, 0);
        PhysicsUtility.SetLayerRecursively(gameObject, Owner.WaveLayer);
        Owner.CurWaves.Add(this);
        PF_GameplayManager.AddWave(this);

        ParryFrame = true;
        StartCoroutine(ExitParryFrame());
        distanceTravelled = 0;

        //Play Movement Sound
        if (waveMovementSound == null)
        {
            waveMovementSound = PF_SoundBank.instance.waveMovementSound;
        }
        GetComponent<AudioSource>().volume = AudioManager.SfxVolume;
        if (waveGroupSize > 0)
        {
            // Divides the volume by half the group size. A group of 4 divides by 2, halving the
            // volume, while a group of 1 divides by 0.5, doubling it.
            GetComponent<AudioSource>().volume /= waveGroupSize / 2f;
        }           
        GetComponent<AudioSource>().clip = waveMovementSound;
        GetComponent<AudioSource>().Play();
    }
}
