/*
 * Records each cell the character enters, with a timestamp, and drops old entries while no special
 * is running. The special fires one wave from each distinct cell in that trail. When movement is
 * blocked, the character searches onward in that direction, wrapping around at the board edge or
 * at spawner cells within its own half, and starts a "Teleport" animation. Animation events then
 * turn off the collider, move the character to the found cell and turn the collider back on. A
 * hit, a victory or a defeat clears the pending Teleport trigger. After-images can be built from
 * the distinct trail cells and cleared again.
 */
using System.Collections.Generic;
using UnityEngine;

public class PF_Character_Ghost : PF_Character {
    public GameObject afterImagePrefab;
    private PF_Cell teleportCell;
    private Direction teleportDirection;
    private PF_GhostAfterImage[] afterImages;

    public float trailDuration = 4.0f;
    /// <summary>
    /// Oldest step first, since AddCellToTrail appends; the same cell can appear several times.
    /// </summary>
    private List<CellTrailStep> cellTrail = new List<CellTrailStep>();

    void Start ()
    {
        base.Start();
        // Each cell change reported by the base SetCell callback adds a step to the trail.
        SetCellCallback += AddCellToTrail;
        // Replaces the normal blocked-movement response with the edge teleport.
        MovementBlockedDelegate = TeleportToOtherEdge;
    }

    public override string GetDisplayName() { return "Ji-yoon"; }
    protected override void Update () {
        base.Update();
        // Pruning is paused during the special so the trail it reads stays intact.
        if (CurState != State.SPECIAL_ATTACK) {
            // At most one stale step is removed per frame, and the newest is always kept. Example:
            // with trailDuration 4 and steps at times 1 and 6, at time 6.5 the first is 5.5
            // seconds old and is removed.
            if (cellTrail.Count > 1 && Time.time - cellTrail[0].timestamp > trailDuration) {
                cellTrail.RemoveAt(0);
            }
        }
    }

    public override CharacterType GetCharacterType() { return CharacterType.GHOST; }

    public override string GetTraitName()
    {
        return "Intangible";
    }

    public override string GetTraitDescription()
    {
        return "Can teleport through barriers and from one edge of the board to the other";
    }

    public override string GetSpecialName()
    {
        return "Echo Burn";
    }

    public override string GetSpecialDescription()
    {
        return "A wave covering the path you've walked in the past few seconds.";
    }

    // Remove the next teleport stuff when dying
    public override bool TakeHit()
    {
        // Clears a queued Teleport trigger so it cannot fire after the hit.
        animator.ResetTrigger("Teleport");
        return base.TakeHit();
    }

    public override void Victory()
    {
        animator.ResetTrigger("Teleport");
        base.Victory();
    }

    public override void Defeat(bool timeup = false)
    {
        animator.ResetTrigger("Teleport");
        base.Defeat(timeup);
    }

    public void CancelSwapSetPosition() {
        // The target is recomputed from the stored direction when the animation event fires, so
        // board changes since the block are taken into account.
        SetCell(GetTeleportCell(teleportDirection));
    }

	public void AddCellToTrail(PF_Cell c)
	{
		CellTrailStep newStep = new CellTrailStep(c);
		cellTrail.Add(newStep);
	}

    void SetupAfterImages ()
    {
        // Collects distinct cells in first-visit order, so each gets one after-image.
        List<PF_Cell> cachedCells = new List<PF_Cell>();

        for ( int i = 0; i < cellTrail.Count; ++i ) {
            if ( !cachedCells.Contains(cellTrail[i].cell) ) {
                cachedCells.Add(cellTrail[i].cell);
            }
        }

        afterImages = new PF_GhostAfterImage[cachedCells.Count];
        for ( int i = 0; i < afterImages.Length; ++i ) {
            afterImages[i] = Instantiate<GameObject>(afterImagePrefab)
                .GetComponent<PF_GhostAfterImage>();
            afterImages[i].transform.position = cachedCells[i].transform.position;
            afterImages[i].SetTarget(this);
        }
    }

    protected override void DoSpecialAttack()
    {
        // Detect if the ghost is playing by the player
        // and if that player is hyped, and if that player
        // is invulned by hyping, if so, unlock the achievement

		if ( IsHype && IsImmune() && IsHuman ) {
			PF_UnlockManager.UnlockAchievement( "PLUS_ULTRA" );
		}

        // Trigger a bunch of waves on every spot where I've been in the past 4 seconds
        // Also I have to count them so I can calculate the volume based on the number
        // of waves triggered

        List<PF_Cell> echoCells = new List<PF_Cell>();
        List<PF_Wave> echoWaves = new List<PF_Wave>();
        for (int i = 0; i < cellTrail.Count; ++i) {

			// A cell visited several times fires only one wave.
			if ( !echoCells.Contains( cellTrail[i].cell ) ) {
				var go = specials[0].Fire(this, cellTrail[i].cell.xCoord, cellTrail[i].cell.yCoord, false);
				echoWaves.Add(go.GetComponentInChildren<PF_Wave>());
				echoCells.Add(cellTrail[i].cell);
			}
        }

        var volume = AudioManager.SfxVolume;
        if (echoWaves.Count > 2) {
            // Example: 6 waves play at SfxVolume / 3 each; with 1 or 2 waves each stays at full
            // SfxVolume.
            volume = AudioManager.SfxVolume / ((float) echoWaves.Count / 2);
        }

        foreach (var wave in echoWaves) {
            wave.MyAudio.volume = volume;
        }

	    // Counts distinct cells, not raw trail steps.
	    if (IsHuman && echoCells.Count >= 13) {
		    PF_UnlockManager.UnlockAchievement( "JIYOON_SPECIAL" );
	    }
    }

    public override void CharacterAnimationAction(int index)
    {
        // Indices come from animation events: 0 disables the collider, 1 moves to the teleport
        // cell and 2 re-enables the collider.
        switch (index) {
            case 0:
                myCollider.enabled = false;

                break;

            case 1:
                CancelSwapSetPosition();

                break;

            case 2:
                myCollider.enabled = true;

                break;
        }
    }

    public void ClearAllAfterImages ()
    {
        if ( afterImages == null ) {
            return;
        }

        for ( int i = 0; i < afterImages.Length; ++i ) {
            Destroy( afterImages[i].gameObject );
        }
        afterImages = null;
    }

    void TeleportToOtherEdge (Direction dir)
    {
        // A search that wraps back to the current cell finds nowhere to go, so the normal blocked
        // callback runs instead.
        if( GetTeleportCell(dir) == curCell) {
            MovementBlockedCallback(dir);
            return;
        }

        teleportDirection = dir;
        AudioManager.PlayOneShot(PF_SoundBank.instance.cancelSwap);
        Debug.Log("Teleport Now!");
        animator.SetTrigger("Teleport");

        StopMovement();
    }

    PF_Cell GetTeleportCell (Direction dir)
    {
        // Find the next unblocked cell from my targetDirection
        PF_Cell teleportCell = curCell;
        if (dir == Direction.UP) {

            teleportCell = curCell.GetNeighbor(SquareNode.Adjacency.NORTH);
            // Stops at a walkable cell or on coming back round to the current cell; a null or
            // spawner cell marks the edge and restarts the search from the other end of the
            // column.
            while(teleportCell != curCell && !CanWalkOnCell(teleportCell)) {
                // Whether it was an outer grid cell or one that was blocked
                if (teleportCell == null || teleportCell.spawner) {
                    // Going up wraps to row 0 of the same column.
                    teleportCell = PF_Playfield.instance.GetCell(posX, 0);
                }
                else {
                    teleportCell = teleportCell.GetNeighbor(SquareNode.Adjacency.NORTH);
                }
            }
        }

        else if (dir == Direction.DOWN) {
            teleportCell = curCell.GetNeighbor(SquareNode.Adjacency.SOUTH);
            while(teleportCell != curCell && !CanWalkOnCell(teleportCell)) {
                // Whether it was an outer grid cell or one that was blocked
                if (teleportCell == null || teleportCell.spawner) {
                    // Going down wraps to the last row of the same column.
                    teleportCell = PF_Playfield.instance.GetCell(posX, PF_Playfield.instance.Height-1);
                }
                else {
                    teleportCell = teleportCell.GetNeighbor(SquareNode.Adjacency.SOUTH);
                }
            }
        }
        else if (dir == Direction.RIGHT) {
            teleportCell = curCell.GetNeighbor(SquareNode.Adjacency.EAST);
            while(teleportCell != curCell && !CanWalkOnCell(teleportCell)) {
                // Whether it was an outer grid cell or one that was blocked
                if (teleportCell == null || teleportCell.spawner) {
                    // The left half is columns 0 to LinePosition-1 and the right half is
                    // LinePosition to Width-1, so each side wraps to the first column of its own
                    // half.
                    if(MySide == Side.LEFT) {
                        teleportCell = PF_Playfield.instance.GetCell(0, posY);
                    }
                    else {
                        teleportCell = PF_Playfield.instance.GetCell(PF_Playfield.instance.LinePosition, posY);
                    }
                }
                else {
                    teleportCell = teleportCell.GetNeighbor(SquareNode.Adjacency.EAST);
                }
            }
        }
        else if (dir == Direction.LEFT) {
            teleportCell = curCell.GetNeighbor(SquareNode.Adjacency.WEST);
            while(teleportCell != curCell && !CanWalkOnCell(teleportCell)) {
                // Whether it was an outer grid cell or one that was blocked
                if (teleportCell == null || teleportCell.spawner) {
                    if(MySide == Side.LEFT) {
                        // Going left wraps to the last column of the character's own half.
                        teleportCell = PF_Playfield.instance.GetCell((PF_Playfield.instance.LinePosition-1), posY);
                    }
                    else {
                        teleportCell = PF_Playfield.instance.GetCell((PF_Playfield.instance.Width-1), posY);
                    }
                }
                else {
                    teleportCell = teleportCell.GetNeighbor(SquareNode.Adjacency.WEST);
                }
            }
        }

        // For any other direction the current cell is returned unchanged.
        return teleportCell;
    }
}

/// <summary>
/// Pairs a cell with Time.time at creation; the Ghost uses the timestamp to age out trail steps.
/// </summary>
class CellTrailStep
{
	public PF_Cell cell;
	public float timestamp;

	public CellTrailStep(PF_Cell cell)
    {
		this.cell = cell;
		timestamp = Time.time;
	}
}
