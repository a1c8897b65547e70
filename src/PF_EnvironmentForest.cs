/*
 * Runs the forest wind gimmick from one countdown, windTimer, which UpdateEnvironment lowers only
 * during PLAYING. The countdown alternates between calm lengths from the windDelay range and gust
 * lengths from the windDuration range. transitionDelay seconds before each switch, the leaf
 * particles and audio fade start or stop. At zero, StartWind or StopWind rescales every wave in
 * WaveList. Waves launched during a gust get the same factor through ApplySpeedMod, which Start
 * hooks onto each player's WavesDelegate. StartGame has to run to arm the first countdown.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// While the wind blows, waves owned by the side (windDirection ? LEFT : RIGHT) move faster by
/// speedMod and the other side's waves move slower, in alternating windy and calm phases.
/// </summary>
public class PF_EnvironmentForest : PF_Environment
{
    public float windDurationMin = 6f;
    public float windDurationMax = 8f;
    /// <summary>
    /// Calm phases, including the first wait set in StartGame, last a random time between
    /// windDelayMin and windDelayMax seconds.
    /// </summary>
    public float windDelayMin = 16f;
    public float windDelayMax = 20f;
    public float speedMod = 0.2f;
    /// <summary>
    /// Lead time before each phase switch at which particles and sound begin changing; it is also
    /// the DOFade duration, so the fade ends about when the speeds change.
    /// </summary>
    public float transitionDelay = 0.5f;

    private bool windBlowing;
    private bool windDirection;
    private float windTimer;
    public ParticleSystem[] leafParticles;
    private bool transition;

    private void Start()
    {
        foreach(ParticleSystem particle in leafParticles)
        {
            particle.Stop();
        }

        if (GimmickEnabled)
        {
            for (int i = 0; i < PF_GameplayManager.Players.Length; i++)
            {
                PF_GameplayManager.Players[i].WavesDelegate += ApplySpeedMod;
            }

            environmentAudio.Play();
            // The source starts silent, and StartWindEffect later fades it up for each gust.
            environmentAudio.volume = 0;
        }
    }

    protected override void SetMaterialSplits(float split)
    {
        base.SetMaterialSplits(split);

        foreach(ParticleSystem particle in leafParticles)
        {
            ParticleSystemRenderer r = particle.GetComponent<ParticleSystemRenderer>();
            Material m = r.material;
            m.SetFloat("_Split", split);
            r.material = m;
        }
    }

    public override void StartGame()
    {
        base.StartGame();
        if (GimmickEnabled)
        {
            windDirection = Random.Range(0, 2) == 0;
            // Nothing changes until this first calm countdown, 16 to 20 seconds with the defaults,
            // runs out.
            windTimer = Random.Range(windDelayMin, windDelayMax);
        }
    }

    public override void RoundEnd()
    {
        base.RoundEnd();
        // Only a blowing gust has wave speeds to restore; a calm phase just drops its pending
        // transition.
        if (windBlowing) StopWind();
        else transition = false;
        StopWindEffect();
    }

    public override void UpdateEnvironment()
    {
        base.UpdateEnvironment();
        if (GimmickEnabled && PF_GameplayManager.State == PF_GameplayManager.GameState.PLAYING)
        {
            //Timer
            if (windTimer > 0)
            {
                windTimer -= Time.deltaTime;
                // The transition flag makes the effect change fire once per phase, and StartWind
                // and StopWind clear it again. With transitionDelay 0.5, a gust's leaves and sound
                // begin half a second before wave speeds change.
                if (windTimer <= transitionDelay && !transition)
                {
                    transition = true;
                    if (windBlowing) StopWindEffect();
                    else StartWindEffect();
                }

                if (windTimer <= 0)
                {
                    if (windBlowing) StopWind();
                    else StartWind();
                }
            }
        }
    }

    private void StartWind()
    {
        environmentAudio.Play();
        windTimer = Random.Range(windDurationMin, windDurationMax);
        int index = windDirection ? PF_GameplayManager.LEFT : PF_GameplayManager.RIGHT;
        leafParticles[index].Play();

        foreach (PF_Wave wave in PF_GameplayManager.WaveList)
        {
            // Example with speedMod 0.2: a wave at speed 10 on the favored side goes to 12, and
            // one on the other side goes to 8.
            if(wave.Owner.GetIndexFromSide() == index)
                wave.curMovementSpeed *= 1 + speedMod;
            else
                wave.curMovementSpeed *= 1 - speedMod;
        }

        windBlowing = true;
        transition = false;
    }

    private void StopWind()
    {
        // Volume is forced to 0 here, after the fade that began at the transition point.
        environmentAudio.volume = 0;
        windTimer = Random.Range(windDelayMin, windDelayMax);
        windBlowing = false;
        int index = windDirection ? PF_GameplayManager.LEFT : PF_GameplayManager.RIGHT;

        foreach (PF_Wave wave in PF_GameplayManager.WaveList)
        {
            // Dividing by the same factors undoes both StartWind and ApplySpeedMod: 12 / 1.2 and 8
            // / 0.8 each give back 10. This relies on windDirection still naming the gust's side,
            // so the flip below must come after this loop.
            if (wave.Owner.GetIndexFromSide() == index)
                wave.curMovementSpeed /= 1 + speedMod;
            else
                wave.curMovementSpeed /= 1 - speedMod;
        }

        windDirection = !windDirection;
        transition = false;
    }

    private void StopWindEffect()
    {
        foreach (ParticleSystem particle in leafParticles)
        {
            particle.Stop();
        }

        environmentAudio.DOFade(0, transitionDelay);
    }

    private void StartWindEffect()
    {
        int index = windDirection ? PF_GameplayManager.LEFT : PF_GameplayManager.RIGHT;
        leafParticles[index].Play();
        environmentAudio.DOFade(1, transitionDelay);
    }

    private void ApplySpeedMod(PF_Wave[] waves)
    {
        // During calm, new waves keep their speed; StartWind scales them later if they are still
        // in WaveList when a gust begins.
        if (!windBlowing)
            return;

        int index = windDirection ? PF_GameplayManager.LEFT : PF_GameplayManager.RIGHT;
        // The whole batch gets the factor chosen from the first wave's owner, so the array is
        // treated as belonging to one side and must hold at least one wave.
        float speed = waves[0].Owner.GetIndexFromSide() == index ? 1 + speedMod : 1 - speedMod;

        foreach (var wave in waves)
        {
            wave.curMovementSpeed *= speed;
        }
    }
}
