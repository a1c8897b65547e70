/*
 * Plays a shield character whose special starts a timed overclock. While it runs, the shield
 * absorbs a hit, movement uses the super speed, and the meter shows the time left as a share of
 * the maximum. SetOverclock is the only code that changes the overclock flag; the special, hits,
 * round end and the expiring timer in Update all go through it. Separately, while isCharging is
 * set, the character swaps one block of its own color one step toward its current block group:
 * first after a delay, then at a shorter interval.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class PF_Character_Robot : PF_Character 
{
    public SpriteRenderer shield;
    private Animator shieldAnimator;
    public SpriteRenderer introAnimationShield;

    private bool overclock = false;
    public float overclockDuration = 15.0f;
    public float maxOverclockDuration = 30.0f;
    /// <summary>
    /// Seconds of shield left, counted down in Update and capped at maxOverclockDuration when time
    /// is added.
    /// </summary>
    private float overclockTimer = 0.0f;

    private float chargeAmount = 0.0f;
    public float ChargeAmount
    {
        get { return chargeAmount; }
        set { chargeAmount = value; }
    }
    private const float MAX_CHARGE_SPEED = 2.0f;
    /// <summary>
    /// Charge intervals in seconds, scaled by speedMod: the first swap waits TIME_FOR_FIRST_CHARGE
    /// and each later swap waits TIME_PER_CHARGE_SWAP.
    /// </summary>
    private const float TIME_PER_CHARGE_SWAP = 0.3f;
    private const float TIME_FOR_FIRST_CHARGE = 0.6f;

    public float chargeSwapTimer = 0.0f;
    public bool isCharging = false;
    public bool inChargeMode = false;

    /// <summary>
    /// Set for one second after the shield pops; while it is set, TakeHit refuses hits.
    /// </summary>
    private bool mercyInvuln = false;

    /// <summary>
    /// Collects overclock time, which is logged as SHIELD_TIME when the shield turns off.
    /// </summary>
    private float shieldStatTimer;

    private int achievementCounter;

    /// <summary>
    /// A candidate block for a charge swap, with its distance to the nearest block of the player's
    /// group and its distance to the player; both start at int.MaxValue so any real distance
    /// replaces them.
    /// </summary>
    public class SortBlock
    {
        public PF_Block block;
        public PF_Block nearestBlock;
        public int distance;
        public int distanceToPlayer;

        public SortBlock(PF_Block b)
        {
            block = b;
            distance = int.MaxValue;
            distanceToPlayer = int.MaxValue;
        }
        /// <summary>
        /// Orders by distance to the group first and breaks ties by distance to the player, so the
        /// block nearest the group is tried first.
        /// </summary>
        public static int Compare(SortBlock a, SortBlock b)
        {
            int dist = a.distance.CompareTo(b.distance);

            if (dist != 0)
                return dist;
            else
                return a.distanceToPlayer.CompareTo(b.distanceToPlayer);
        }
    }

    public override CharacterType GetCharacterType()
    {
        return CharacterType.ROBOT;
    }

    /// <summary>
    /// Hype activations are recorded under SHIELD_TIME for this character.
    /// </summary>
    public override PF_StatsManager.StatKey GetStatKeyOverride(PF_StatsManager.StatKey key)
    {
        if (key == PF_StatsManager.StatKey.HYPE_ACTIVATED)
            return PF_StatsManager.StatKey.SHIELD_TIME;
        return base.GetStatKeyOverride(key);
    }

    public override string GetHypeText()
    {
        return LocalizationManager.GetTranslation("GENERAL_SHIELD");
    }

    public override float SuperMeter
    {
        // Example: 15 s left of a 30 s maximum gives 0.5.
        get { return overclockTimer / maxOverclockDuration; }
    }

    public override void Spawn(Vector2 vect)
    {
        base.Spawn(vect);
        // Clears any shield and timer left over from before the spawn.
        SetOverclock(0.0f);
        introAnimationShield.enabled = false;
        shield.enabled = false;
    }

    protected override void Update()
    {
        base.Update();

        // Shield time is counted only while overclock is on.
        if (overclock)
        {
            shieldStatTimer += Time.deltaTime;
        }

        //Timer stuff
        if (overclockTimer > 0.0f)
        {   
            overclockTimer -= Time.deltaTime;
            // Once the timer drops below zero the shield turns off, which also logs the shield
            // time.
            if (overclockTimer < 0.0f)
            {
                SetOverclock(0.0f);
            }

            PF_UI.UpdateSuperMeter(this);
        }


        //Charge stuff
        if (isCharging)
        {
            // Speed modifiers shorten the wait between swaps.
            chargeSwapTimer += Time.deltaTime * speedMod;

            // Example: at speedMod 1 the first swap comes after 0.6 s of charging, then one every
            // 0.3 s while inChargeMode stays set.
            float t = inChargeMode ? TIME_PER_CHARGE_SWAP : TIME_FOR_FIRST_CHARGE;
            if (chargeSwapTimer >= t)
            {
                inChargeMode = true;

                //Get all blocks that are not in our block group
                PF_Block.BlockColor myColor = curCell.block.blockColor;
                // Relies on the current cell holding a block; candidates are blocks of that
                // block's color that are outside its group.
                PF_Block[] otherBlocks = PF_Playfield.GetAllBlocksOfColor(MySide, myColor);
                List<PF_Block> myBlockGroup = curCell.block.GetBlockGroup();
                List<SortBlock> blocksToSwap = new List<SortBlock>();

                for (int i = 0; i < otherBlocks.Length; i++)
                {
                    if (!myBlockGroup.Contains(otherBlocks[i]))
                    {
                        SortBlock s = new SortBlock(otherBlocks[i]);
                        // For each candidate, the closest member of the group becomes the block it
                        // should move toward.
                        s.distanceToPlayer = otherBlocks[i].cell.GetDistance(curCell);
                        blocksToSwap.Add(s);
                        for (int j = 0; j < myBlockGroup.Count; j++)
                        {
                            int dist = otherBlocks[i].cell.GetDistance(myBlockGroup[j].cell);
                            if (dist < s.distance)
                            {
                                s.distance = dist;
                                s.nearestBlock = myBlockGroup[j];
                            }
                        }
                    }
                }

                if (blocksToSwap.Count > 0)
                {
                    blocksToSwap.Sort(SortBlock.Compare);

                    // Tries candidates nearest first and performs only the first swap that brings
                    // the block strictly closer to its group member and trades places with a block
                    // of another color, so at most one swap happens per interval.
                    for (int i = 0; i < blocksToSwap.Count; i++)
                    {
                        PF_Cell swapTarget = blocksToSwap[i].block.cell.GetClosestValidCell(blocksToSwap[i].nearestBlock.cell);
                        if (swapTarget != null && swapTarget.GetDistance(blocksToSwap[i].nearestBlock.cell) < blocksToSwap[i].block.cell.GetDistance(blocksToSwap[i].nearestBlock.cell) && swapTarget.block.blockColor != blocksToSwap[i].block.blockColor)
                        {
                            PF_Playfield.SwapBlocks(swapTarget, blocksToSwap[i].block.cell);
                            break;
                        }
                    }
                }

                // The timer restarts whether or not a swap happened.
                chargeSwapTimer = 0.0f;
            }
        }
    }

    protected override void UpdateInput()
    {
        base.UpdateInput();

        // Copies the held state of the Attack button into the animator every frame.
        animator.SetBool("AttackHeld", rewiredPlayer.GetButton("Attack"));
    }

    public override float MovementSpeed
    {
        // Overclock replaces the base speed with superMovementSpeed; the speed modifier and
        // damping apply either way.
        get
        {
            //Use the super movement speed when in overclock mode
            return overclock ? superMovementSpeed * SpeedMod * currentSpeedDamping : movementSpeed * SpeedMod * currentSpeedDamping;
        }
    }

    public override bool TakeHit()
    {
        // A hit during overclock only pops the shield and starts one second of mercy
        // invulnerability; returning false tells the caller the hit was not taken. A human
        // player's third shield pop unlocks an achievement.
        if (overclock)
        {
            SetOverclock(0.0f);
            ActivateMercyInvuln();
			if (IsHuman)
			{
				++achievementCounter;
				if (achievementCounter == 3)
				{
					PF_UnlockManager.UnlockAchievement("PHOEBE_SPECIAL");
				}
			}

            return false;
        }
        else if (mercyInvuln)
        {
            return false;
        }
        else
        {
            return base.TakeHit();
        }
    }

    //Robot only supers via her special
    public override void UpdateSuper(float amount)
    {
    }

    /// <summary>
    /// A positive amount turns overclock on and adds to any remaining time, clamped to
    /// maxOverclockDuration; zero or less turns it off. Example: 10 s left plus 15 gives 25, while
    /// 20 plus 15 is capped at 30.
    /// </summary>
    private void SetOverclock(float amount)
    {
        bool wasOn = overclock;
        overclock = amount > 0.0f;

        //Switch to to go from off to on
        if (overclock)
        {
            overclockTimer = Mathf.Clamp(overclockTimer + amount, 0f, maxOverclockDuration);
            shieldAnimator.ResetTrigger("Pop");
            shieldAnimator.SetTrigger("Activate");
            shield.enabled = true;
        }
        else
        {
            overclockTimer = 0.0f;
            PF_UI.UpdateSuperMeter(this);
            // The pop animation and the stat log happen only when the shield was actually on.
            if (wasOn)
            {
                shieldAnimator.SetTrigger("Pop");
                PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.SHIELD_TIME, shieldStatTimer, TeamSlot);
                shieldStatTimer = 0f;
            }
        }
    }

    private void ActivateMercyInvuln()
    {
        mercyInvuln = true;
        // Invoke looks the method up by its name string, so renaming DeactivateMercyInvuln would
        // leave the flag set for good.
        Invoke("DeactivateMercyInvuln", 1.0f);
    }
    private void DeactivateMercyInvuln()
    {
        mercyInvuln = false;
    }

    private void Awake()
    {
        base.Awake();
        // SetOverclock triggers this animator, so it has to be cached before any call that turns
        // the shield on or pops it.
        shieldAnimator = shield.GetComponent<Animator>();
    }

    private void Start () 
    {
        base.Start();
	}

    public override void AttackEnter()
    {
        // Charge is cleared whenever an attack begins.
        chargeAmount = 0;
        base.AttackEnter();

        //if attacked, turn off shield immediately
        if (CurState == State.SPECIAL_ATTACK)
            shieldAnimator.SetTrigger("Deactivate");
    }

    protected override void StartAttack()
    {
        chargeAmount = 0.0f;
        base.StartAttack();
    }

    protected override void DoSpecialAttack()
    {
        if(IsHype && IsImmune())
        {
            PF_UnlockManager.UnlockAchievement("PLUS_ULTRA");
        }
        //Overclock
        //Analogous to her attack, so we'll use a modified shoot function based on block group size
        List<PF_Block> group = CurCell.block.GetBlockGroup();

        //Subtract from timer if the number of block is less than the amount required for the attack
        float time = overclockDuration + (group.Count - specials[0].cost);
        // Shield time is overclockDuration shifted by how far the block group is above or below
        // the special's cost. Example: duration 15, a group of 3 and a cost of 4 give 14 s; a
        // result of zero or less turns overclock off instead.
        SetOverclock(time);
    }
	
    public override void Defeat(bool timeup = true)
    {
        base.Defeat(timeup);
        // The end of a round, won or lost, shuts the shield off and logs its time if it was on.
        SetOverclock(0);
    }

    public override void Victory()
    {
        base.Victory();
        SetOverclock(0);
    }

}
