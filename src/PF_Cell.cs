/*
 * A playfield grid cell built on SquareNode. It holds the back-reference to its PF_Block, a
 * barrier state and a spawner flag, and caches whether its block can currently take part in
 * groups. Neighbor lookups cast SquareNode's neighbors to PF_Cell, and GetClosestValidCell picks
 * an adjacent valid cell one step toward a target.
 */
using UnityEngine;

public class PF_Cell : SquareNode {

	public enum BarrierState {
		CLEAR,
		BLOCKED
	}

	public PF_Playfield playfield;
	public PF_Block block;
	public bool spawner;
	public BarrierState barrierState;

	public PF_Barrier curBarrier;
	public PF_Barrier CurBarrier {
		get {
			return curBarrier;
		}
		set {
			curBarrier = value;
		}
	}

	private const float spawnDelay = 1.0f;
	private float spawnTimer = 0.0f;
	/// <summary>
	/// Cached, so it changes only when UpdateIsBlockValid runs and can lag behind the block's
	/// state.
	/// </summary>
	private bool isBlockValid;

	public bool SpawnReady {
		get {
			return (spawnTimer <= 0.0f && block == null);
		}
	}

	// Use this for initialization
	void Start ()
	{
		if (playfield == null) {
			playfield = (PF_Playfield)GameObject.FindObjectOfType(typeof(PF_Playfield));
		}
		UpdateIsBlockValid();
	}

	private void OnPress()
	{

	}

	/// <summary>
	/// Clears only the cell's side of the link; the block's cell field is untouched.
	/// </summary>
	public void ClearCell() {
		block = null;
		state = SquareNode.NodeState.EMPTY;
	}

	public void SetSpawnTimer()
	{
		spawnTimer = spawnDelay;
	}

	public void UpdateIsBlockValid()
	{
		isBlockValid = ( barrierState == BarrierState.CLEAR &&
		                 block != null &&
		                 block.gameObject.activeSelf &&
		                 !block.isFalling &&
		                 !block.columnSetToFall &&
		                 !spawner &&
		                 block.fallTimer <= 0.0f &&
		                 !block.IsInert );
	}

	public bool IsBlockValid()
	{
		return isBlockValid;
	}
	
	/// <summary>
	/// Computed on each call and ignores barriers, delays and inertness; InstantDrop uses it to
	/// find where to land.
	/// </summary>
	public bool IsCellFilled()
	{
		return (block != null && block.gameObject.activeSelf && !block.isFalling);
	}

	public PF_Cell GetNeighbor(int dir) {
		return (PF_Cell)neighbors[dir];
	}

	public PF_Cell GetNeighbor(Adjacency dir) {
		return (PF_Cell)neighbors[(int)dir];
	}

	/// <summary>
	/// Manhattan distance: (1,2) to (4,0) gives 3 + 2 = 5.
	/// </summary>
	public int GetDistance(PF_Cell c) {
		return (Mathf.Abs(c.xCoord - xCoord) + Mathf.Abs(c.yCoord - yCoord));
	}

	public PF_Character.Side GetSide()
	{
		// A column equal to LinePosition belongs to RIGHT.
		if (xCoord < PF_GameplayManager.Playfield.LinePosition) {
			return PF_Character.Side.LEFT;
		} else {
			return PF_Character.Side.RIGHT;
		}
	}

	/// <summary>
	/// Tries one step along one axis and falls back to the other, returning null if neither cell is
	/// valid. The shorter nonzero axis goes first: xDist 3 and yDist 1 check NORTH, then EAST.
	/// Equal distances pick an axis at random.
	/// </summary>
	public PF_Cell GetClosestValidCell(PF_Cell target)
	{
		int xDist = target.xCoord - xCoord;
		int yDist = target.yCoord - yCoord;
		bool xFirst = false;
		if (yDist == 0) {
			xFirst = true;
		} else if (Mathf.Abs(xDist) < Mathf.Abs(yDist) && xDist != 0) {
			xFirst = true;
		} else if (Mathf.Abs(xDist) == Mathf.Abs(yDist)) {
			xFirst = ( Random.Range(0, 2) == 0 );
		}

		PF_Cell cell = null;
		if (xFirst) {
			cell = CheckXCell(xDist);
			if (cell == null)
			{
				cell = CheckYCell(yDist);
			}
		} else {
			cell = CheckYCell(yDist);
			if (cell == null)
			{
				cell = CheckXCell(xDist);
			}			
		}
		return cell;
	}

	private PF_Cell CheckXCell(int xDist)
	{
		// A zero distance checks WEST here, and SOUTH in CheckYCell.
		PF_Cell cell = (xDist > 0) ? GetNeighbor(Adjacency.EAST) : GetNeighbor(Adjacency.WEST);
		if (cell == null) {
			return null;
		}
		if (!cell.IsBlockValid()) {
			cell = null;
		}
		return cell;
	}

	private PF_Cell CheckYCell(int yDist)
	{
		PF_Cell cell =  (yDist > 0) ? GetNeighbor(Adjacency.NORTH) : GetNeighbor(Adjacency.SOUTH);
		if (cell == null) {
			return null;
		}
		if (!cell.IsBlockValid()) {
			cell = null;
		}
		return cell;
	}
}
