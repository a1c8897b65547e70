/*
 * Next to the line, attacks are 1.5 times faster and each launched wave group is shifted one
 * column toward the opposite side; for human players these shifts count toward an achievement. The
 * special command starts a leap animation. While leaping, queued input is forced toward the
 * opposite side, movement is allowed in any state and speed is 1.5 times higher.
 * UpdateLeapPosition moves the transform each frame until LeapComplete sets the cell to
 * leapTargetCell. Attack outside an ongoing attack takes the special path, and animation events
 * test the group under the character against each special and toggle an immunity flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class PF_Character_Luchador : PF_Character {
    public GameObject strongWavePrefab;

    private Direction leapDirection;

    public Direction LeapDirection
    {
        get { return leapDirection; }
        set { leapDirection = value; }
    }

    PF_Cell leapStartCell;
    PF_Cell leapTargetCell;

    int achievementCounter = 0;

    List<PF_Block> cachedSpecialBlocks = new List<PF_Block>();

    float LEAP_DURATION = 1f;
    bool invuln = false;

    bool leaping = false;

    public bool Leaping {
        get { return leaping; }
        set { leaping = value; }
    }

    public override float MovementSpeed
    {
        // Example: a base speed of 4 becomes 6 while leaping.
        get { return (Leaping)
                ? base.MovementSpeed * LEAPING_SPEED_MOD
                : base.MovementSpeed; }
    }

    const float LEAPING_SPEED_MOD = 1.5f;
    const float ON_LINE_SPEED_MOD = 1.5f;
    const int LEAP_DISTANCE = 3;

    public override string GetDisplayName() { return "HAWK JUSTICE"; }
    public override CharacterType GetCharacterType() { return CharacterType.LUCHADOR; }

    void Start ()
    {
        base.Start();

        WavesDelegate += ShiftWaves;

        SpecialAttackCommandDelegate += SpecialAttackCommand;
    }

    void Update () {
        // Refreshed every frame, before the base update, from the character's position next to the
        // line.
        animator.SetBool( "OnTheLine", NextToLine() );
        base.Update();
    }

    protected override void UpdateInput()
    {
        base.UpdateInput();
        // The raw Attack button state is mirrored into the animator on every input update.
        animator.SetBool( "AttackHeld", rewiredPlayer.GetButton("Attack") );
    }

    public override Direction GetNextQueuedDirection()
    {
        // While leaping, any queued input is replaced by the direction toward the opposite side.
        if ( Leaping ) {
            return (MySide == Side.LEFT)
                ? Direction.RIGHT
                : Direction.LEFT;
        }

        return base.GetNextQueuedDirection();
    }

    public override float AttackSpeed(int groupHeight) {
        // Example: a base attack speed of 2 becomes 3 next to the line.
        return ( NextToLine() ) ? base.AttackSpeed(groupHeight) * ON_LINE_SPEED_MOD : base.AttackSpeed(groupHeight);
    }

    protected override bool CanIMove()
    {
        // Leaping comes first so movement keeps going during a leap whatever CurState is.
        return Leaping || CurState == State.STANDING || CurState == State.MOVING || CurState == State.SPECIAL_MOVEMENT ;
    }

    public override void Victory()
    {
        base.Victory();
        // Clears the leap flag so the leap speed and forced direction stop at round end.
        leaping = false;
    }

    public override void Defeat(bool timeup = false)
    {
        base.Defeat(timeup);

        leaping = false;
    }

    void ShiftWaves(PF_Wave[] waves)
    {
        if (NextToLine()) {
            foreach (PF_Wave wave in waves) {
                // The step is one column toward the opposite side (-1 for LEFT, +1 for RIGHT).
                PF_Cell shiftTarget = PF_Playfield.instance.GetCell( wave.xCoord + (OppositeSide() == Side.LEFT ? -1 : 1), wave.yCoord );

                // A null target at the board edge ends the loop, so the remaining waves stay put
                // and this group is not counted toward the achievement.
                if (shiftTarget == null) {
                    return;
                }

                wave.SetCell(shiftTarget);
            }

			// Counts shifted groups; the 10th unlocks the achievement.
			if ( IsHuman ) {
				achievementCounter++;

				if ( achievementCounter == 10 ) {
					PF_UnlockManager.UnlockAchievement( "HAWK_TRAIT" );
				}
			}
        }
    }

    public void UpdateLeapPosition ()
    {
        // With LEAP_DISTANCE 3 and LEAP_DURATION 1 this is 3 units per second, further scaled by
        // speedMod and frame time.
        float leapSpeed = LEAP_DISTANCE / LEAP_DURATION;

        // The side sets the sign along x: -1 for LEFT, +1 for RIGHT.
        transform.position += (Vector3.right * (MySide == Side.LEFT ? -1 : 1) * Time.deltaTime * leapSpeed * speedMod);
    }

    public void LeapComplete () // called by animation event or right after the coroutine
    {
        SetCell(leapTargetCell);
        animator.SetBool("Leaping", false);
    }

    void SpecialAttackCommand()
    {
        animator.SetBool("Leaping", true);
        leapStartCell = curCell;
        // Both the start cell and the target cell are the current cell at the moment of the
        // command.
        leapTargetCell = curCell;
    }

    public override void Attack()
    {
        // A press during an ongoing attack goes to the base handling; any other press takes the
        // special path.
        if(CurState == State.ATTACKING){
            base.Attack();
            return;
        }
        DoSpecialAttack();
        // Example: with a cost of 5 and 8 blocks cached by the last animation event, the gain is
        // meterGain + 3 * meterPerSpecialOverflow.
        UpdateSuper(specials[0].meterGain + (cachedSpecialBlocks.Count-specials[0].cost) * meterPerSpecialOverflow);

        PF_InputManager.VibeTween( rewiredPlayer, 0.5f, 0, 0.5f );
    }

    public override void AttackInterrupt()
    {
        base.AttackInterrupt();
        animator.SetBool("Leaping", false);
    }

    public override void CharacterAnimationAction(int index = 0) {
        switch ( index ) {
        // Char attack
            case 0:
                // A missing block or a group below minAttackSize interrupts the attack.
                if ( !curCell.IsBlockValid() || curCell.block.GroupSize < minAttackSize ) {
                    PF_GameplayManager.CharacterAttackInterrupt( this );
                }
                else if ( CurState == State.SPECIAL_ATTACK ) {
                    // See which special we intersect with

                    for ( int i = 0; i < specials.Length; ++i ) {
                        // The first special whose colour and cost the group satisfies wins: its
                        // group is passed to SpecialAttackDelegate and then destroyed, and if none
                        // matches the attack is interrupted.
                        if ( curCell.block.ColorEquals( specials[i].color ) && curCell.block.GroupSize >= specials[i].cost ) {
                            cachedSpecialBlocks = curCell.block.GetBlockGroup();
                            SpecialAttackDelegate( cachedSpecialBlocks.ToArray() );

                            if ( cachedSpecialBlocks != null && cachedSpecialBlocks.Count > 0 ) {
                                for ( int b = 0; b < cachedSpecialBlocks.Count; ++b ) {
                                    cachedSpecialBlocks[b].DestroyBlock();
                                }
                            }

                            return;
                        }
                    }

                    PF_GameplayManager.CharacterAttackInterrupt( this );
                }

                break;

            // Start Immune
            case 1:
                EnterImmuneState();
                break;

            // End Immune
            case 2:
                ExitImmuneState();
                break;
        }
    }

    public void EnterImmuneState()
    {
        invuln = true;
        sprite.material = invincibleMaterial;
    }

    public void ExitImmuneState()
    {
        invuln = false;

        // While the team's second wind timer runs, the invincible material is kept.
        if( Team.SecondWindTimer > 0)
            return;
        sprite.material = OriginalMaterial;
    }

    public override bool IsImmune()
    {
        // The flag set by animation events adds to the base immunity rather than replacing it.
        return base.IsImmune() || invuln;
    }
}
