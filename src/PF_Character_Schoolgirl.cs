/*
 * Plays a character whose blocks fall faster the more she moves. Each completed movement raises a
 * fall-speed factor, and a short idle spell drops it back to the minimum. Her special fires a
 * series of waves, one per call, at rows taken from a shuffled list of every playfield row.
 */
using UnityEngine;

public class PF_Character_Schoolgirl : PF_Character 
{
    public int numSpecialAttackWaves = 4;
    public float delayBetweenWaves = 0.25f;
    private int[] wavePositions;
    private int waveNumber = 0;
    public float currentBlocksSpeed = MIN_BLOCK_SPEED;
    private float speedDecayTimer;
    private const float BLOCK_SPEED_PER_MOVEMENT = 0.1f;
    private const float MAX_BLOCK_SPEED = 1.0f;
    private const float MIN_BLOCK_SPEED = 0.1f;
    private const float SPEED_DECAY_DELAY = 0.5f;
 
    public override CharacterType GetCharacterType()
    {
        return CharacterType.SCHOOLGIRL;
    }

    public override float BlockFallSpeedMod
    {
        get
        {
            // Outside active play the fall speed is left unchanged; in hype the factor doubles, so
            // 0.5 becomes 1.0.
            if (PF_GameplayManager.State != PF_GameplayManager.GameState.PLAYING)
                return 1.0f;
            return currentBlocksSpeed * (IsHype ? 2.0f : 1.0f);
        }
    }

    public override bool ShouldBlocksFallInstant()
    {
        return false;
    }

		private int achievementCounter = 0;

    private void Start () 
    {
        // One entry per playfield row, 0 to Height-1, shuffled later to pick the wave rows.
        wavePositions = new int[PF_GameplayManager.Playfield.Height];
        for (int i = 0; i < wavePositions.Length; i++)
        {
            wavePositions[i] = i;
        }
		
        base.Start();

        MovementCompleteDelegate += MovementAccelerateBlocks;

		// Only human players count toward the achievement.
		if(IsHuman)
      		WavesDelegate += CountAchievement;

    }

    protected override void Update()
    {
        base.Update();

        if (speedDecayTimer > 0)
        {
            speedDecayTimer -= Time.deltaTime;
            // When the idle delay runs out, the factor drops straight back to its minimum instead
            // of easing down.
            if (speedDecayTimer <= 0)
            {
                currentBlocksSpeed = MIN_BLOCK_SPEED;
            }
        }
    }

    public override string GetTraitDescription()
    {
        return "Only needs 2 blocks to attack but blocks fall slowly when standing still";
    }

    protected override void DoSpecialAttack()
    {
        if (IsHype && IsImmune() && IsHuman)
        {
            PF_UnlockManager.UnlockAchievement("PLUS_ULTRA");
        }
        // Each special starts a fresh pass through a newly shuffled row order.
        waveNumber = 0;
        ShuffleWavePositions();

        IndividualSuperWave();
    }

    /// <summary>
    /// Each call fires the next wave in the shuffled row order.
    /// </summary>
    public override void CharacterAnimationAction(int index = 0)
    {
        IndividualSuperWave();
    }

    private void IndividualSuperWave()
    {
        // waveNumber selects the next shuffled row, so no row repeats within one special.
        int pos = wavePositions[waveNumber];

        specials[0].Fire(this, posX, pos, true);

        waveNumber++;
    }

    private void ShuffleWavePositions()
    {
        //Fisher Yates shuffle from wikipedia
        for (int i = 0; i < wavePositions.Length; i++)
        {
            int temp = wavePositions[i];
            // Random.Range with ints excludes its upper bound, so the index runs from i to the
            // last entry, and an element may stay where it is.
            int randomIndex = UnityEngine.Random.Range(i, wavePositions.Length);
            wavePositions[i] = wavePositions[randomIndex];
            wavePositions[randomIndex] = temp;
        }
    }

    public void MovementAccelerateBlocks()
    {
        // Example: at 0.3, one movement raises the factor to 0.4, up to a cap of 1.0. The idle
        // window is 2 / MovementSpeed, so at speed 4 it lasts 0.5 s.
        currentBlocksSpeed = Mathf.Min(currentBlocksSpeed + BLOCK_SPEED_PER_MOVEMENT, MAX_BLOCK_SPEED);
        speedDecayTimer = 2.0f / MovementSpeed;
    }
		
		void CountAchievement (PF_Wave[] waves)
		{
			// Counts wave sets of exactly two waves and unlocks the achievement on the 25th.
			if (waves.Length == 2)
			{
			  ++achievementCounter;
			  if (achievementCounter == 25)
			  {
			    PF_UnlockManager.UnlockAchievement("HANA_TRAIT");
			  }
		  } 
		}
}
