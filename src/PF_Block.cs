/*
 * Models one colored block on the playfield grid. It tracks the PF_Cell it occupies, counts down a
 * fall delay, moves downward each frame while falling, and snaps back into a cell when it reaches
 * an inactive or missing cell below or a resting block. UpdateBlock is the per-frame entry point:
 * it reads the active character for this block's side to get speed multipliers and the
 * instant-drop choice, and hands landing to StopFall, which rebinds the cell through
 * SetCellImmediate. Block and cell keep a two-way link (cell.block and block.cell) that SetCell,
 * SetCellImmediate and the clear callbacks keep in step. GetBlockGroup and its wave-generating
 * variant flood-fill neighbors of matching color, where WILD on either side counts as a match.
 */
using System.Collections.Generic;
using UnityEngine;

public class PF_Block : MonoBehaviour {
	//----------------------------------------------------------------------------------------------------------------------------
	public enum BlockColor
	{
		RED,
		GREEN,
		BLUE,
		YELLOW,
		PURPLE,
		BLACK,
		GIMMICK,
		WILD,
		NONE
	}

	/// <summary>
	/// Seconds FallDelay waits before BeginFall is tried; the countdown in UpdateBlock is scaled by
	/// the character's SpeedMod.
	/// </summary>
	public float fallDelay = 0.25f;
	/// <summary>
	/// Units per second along local z, negative so FallStep moves the block toward lower z; Awake
	/// and FallDelay reset curSpeed to it.
	/// </summary>
	public float fallSpeed = -1.0f;
	public BlockColor blockColor;
	/// <summary>
	/// Changed only by SetColorInitial; when true the material comes from wildMats and StopFall
	/// recolors the block on landing.
	/// </summary>
	[SerializeField] private bool wild = false;
	public PF_Cell cell;
	public bool isFalling;
	/// <summary>
	/// Cleared on landing and on enable; while set, PF_Cell.UpdateIsBlockValid reports the block as
	/// unusable for groups.
	/// </summary>
	public bool columnSetToFall = false;
	public float fallTimer = 0.0f;
	public Transform mesh;
	/// <summary>
	/// These arrays are indexed by (int)BlockColor, so each needs an entry for every color
	/// assigned; GREEN reads index 1, for example.
	/// </summary>
	public Material[] colorMats;
	public Material[] outlineMats;
	public Material[] wildMats;
	/// <summary>
	/// UpdateOutlines pairs outlines[x] with cell.GetNeighbor(x), so this order must match the
	/// cell's neighbors array.
	/// </summary>
	public GameObject[] outlines;
	private bool inert = false;

	private int groupSize = 0;

	public TextMesh debugText;

	/// <summary>
	/// Overwritten on every UpdateBlock as the character's SpeedMod times BlockFallSpeedMod.
	/// </summary>
	public float speedMod = 1.0f;
	public float fallAccel;
	private float curSpeed;

	private bool outlineOverride = false;
	private bool instantDropQ = false;

	public bool Wild {
		get {
			return wild;
		}
	}

	public bool IsInert {
		get {
			return inert;
		}
	}

	/// <summary>
	/// The setter also writes the value to debugText, so debugText must be assigned.
	/// </summary>
	public int GroupSize {
		get {
			return groupSize;
		}
		set {
			groupSize = value;
			debugText.text = groupSize.ToString();
		}
	}

	/// <summary>
	/// Separates a block flagged to fall but still waiting out its delay from one that is actually
	/// moving.
	/// </summary>
	public bool CurrentlyFalling()
	{
		return isFalling && fallTimer <= 0.0f;
	}

	/// <summary>
	/// Looks one frame ahead: with fallTimer 0.01 and deltaTime 0.016 this is true while
	/// CurrentlyFalling is still false.
	/// </summary>
	public bool WillBeFalling()
	{
		return isFalling && fallTimer <= Time.deltaTime;
	}

	public bool OutlineOverride {
		get {
			return outlineOverride;
		}
		set {
			outlineOverride = value;
		}
	}

	public bool InstantDropQ {
		get {
			return instantDropQ;
		}
		set {
			instantDropQ = value;
		}
	}

	Animation anim;

	public Animation Anim {
		get {
			return anim;
		}
	}
	
	void Awake() {
		isFalling = false;
		curSpeed = fallSpeed;
		anim = GetComponentInChildren<Animation>();
	}

	// Use this for initialization
	void Start () {
		DisableOutlines();
	}

	/// <summary>
	/// Unlike SetColor, this also replaces the wild flag, so it is how a block becomes wild or
	/// normal.
	/// </summary>
	public void SetColorInitial(BlockColor c, bool w = false, bool playAnim = false)
	{
		blockColor = c;

		wild = w;

		if (w) {
			mesh.GetComponent <Renderer>().material = wildMats[(int)c];
		}
		else {
			mesh.GetComponent <Renderer>().material = colorMats[(int)c];
		}

		PF_Playfield.PlayfieldUpdated();

		if (playAnim)
		{
			anim.Play("BlockSwap");
		}
	}

	/// <summary>
	/// Keeps the current wild flag and picks wildMats or colorMats from it; StopFall uses this to
	/// recolor wild blocks.
	/// </summary>
	public void SetColor(BlockColor c, bool playAnim = false)
	{
		blockColor = c;

		if (wild) {
			mesh.GetComponent <Renderer>().material = wildMats[(int)c];
		}
		else {
			mesh.GetComponent <Renderer>().material = colorMats[(int)c];
		}

		PF_Playfield.PlayfieldUpdated();

		if (playAnim) {
			anim.Play("BlockSwap");
		}
	}

	//----------------------------------------------------------------------------------------------------------------------------
	public void UpdateBlock()
	{
		// The side is derived from the current cell's column, so the block needs a cell before its
		// first update.
		PF_Character c = PF_GameplayManager.GetActiveCharacterFromSide(GetSide());
		speedMod = c.SpeedMod * c.BlockFallSpeedMod;

		if (fallTimer > 0.0f)
		{
			// The delay shrinks by SpeedMod alone, while movement below also applies
			// BlockFallSpeedMod.
			fallTimer -= Time.deltaTime * c.SpeedMod;
			
			if (fallTimer <= 0.0f)
			{
				// Runs only on the frame the countdown crosses zero; BeginFall may still decline
				// if a resting block sits below.
				BeginFall();
			}
		}
		bool wasFalling = isFalling;
		// curSpeed is negative, so Max caps the step size at 0.5 units: curSpeed -1, deltaTime
		// 0.02 and speedMod 2 give -0.04, while a long frame that would give -0.8 is clamped to
		// -0.5.
		float moveDistance = Mathf.Max(curSpeed * Time.deltaTime * speedMod, -0.5f); // Don't allow the block to fall through the floor

		if (isFalling)
		{
			// Re-read from the character on every falling frame, so instant drop can start partway
			// through a normal fall.
			instantDropQ = c.ShouldBlocksFallInstant();
			if (instantDropQ) {
				InstantDrop();
				return;
			} else {
				// The cell is taken from the current world position, so the cell link moves down
				// as the block crosses cell boundaries.
				PF_Cell cellAtPosition = PF_GameplayManager.Playfield.GetCell(transform.position);
				SetCell( cellAtPosition );

				// The landing test runs only once the block is within one step of its cell's z
				// position, so the block is checked before it can pass that cell.
				if (transform.position.z - cell.transform.position.z <= Mathf.Abs( moveDistance ) ) {	// While falling, check to see if an obstacle is about to appear...
					PF_Cell cellBelow = null;
					if (cellAtPosition) {
						cellBelow = cellAtPosition.GetNeighbor(PF_Cell.Adjacency.SOUTH);
						// A missing or inactive cell below acts as the floor.
						if ( cellBelow == null || !cellBelow.gameObject.activeSelf ) {
							PF_Playfield.BlockDropped();
							StopFall( cellAtPosition );
							return;
						}
						// A resting or still-delayed block below stops this one; a moving block
						// below lets it keep falling.
						if (CurrentlyFalling())	{
							PF_Block blockBelow = cellBelow.block;
							if (blockBelow && !blockBelow.CurrentlyFalling() && blockBelow.gameObject.activeSelf) {
								PF_Playfield.BlockDropped();
								StopFall( cellAtPosition );
								return;
							}
						}
					}
				}
			}
		}

		// The empty branch means BlockFallStop is reported only for a block that stopped this
		// frame, outside a spawner, with no usable cell below, while the game is PLAYING.
		if (!isFalling) {
			PF_Cell cellBelow = cell.GetNeighbor(PF_Cell.Adjacency.SOUTH);
			if ( cell != null && cellBelow != null && cellBelow.gameObject.activeSelf ) {
			} else if ( wasFalling && PF_GameplayManager.State == PF_GameplayManager.GameState.PLAYING && !cell.spawner ) {
				PF_GameplayManager.BlockFallStop();
			}
		}

		if (isFalling) {
			FallStep( moveDistance );
		}
	}
	
	//----------------------------------------------------------------------------------------------------------------------------
	private void OnEnable()
	{
		// Resets falling flags, group count, mesh scale and outlines on every enable; fallTimer,
		// color and cell keep their previous values.
		columnSetToFall = false;
		isFalling = false;
		groupSize = 0;
		debugText.text = groupSize.ToString();
		mesh.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		outlineOverride = false;
		DisableOutlines();
	}

	//----------------------------------------------------------------------------------------------------------------------------
	public void SetCellImmediate(PF_Cell c)
	{
		if (c.block != null && c.block != this && c.block.gameObject.activeSelf && !c.block.isFalling) {
			Debug.LogError("Block " + name + " assigned to Cell " + c.name + " that already has a block.");
			DestroyBlock();
			return;
		}
		
		cell = c;
		c.block = this;
		transform.position = cell.transform.position;
		cell.state = PF_Cell.NodeState.FILLED;
	}

	//----------------------------------------------------------------------------------------------------------------------------
	public void SetCell(PF_Cell c)
	{
		if (cell == c) {
			return;
		}
		if (c.block != null && c.block != this && c.block.gameObject.activeSelf && !c.block.isFalling) {
			Debug.LogError("Block " + name + " assigned to Cell " + c.name + " that already has a block.");
			DestroyBlock();
			return;
		}
		
		if (cell != null && cell.block == this) {
			cell.ClearCell();
		}
		cell = c;
		c.block = this;
		cell.state = PF_Cell.NodeState.FILLED;
	}

	//----------------------------------------------------------------------------------------------------------------------------
	public void FallDelay() {
		if (CurrentlyFalling())	{
			return;
		}
		// This indicates we don't want the block to fall during the next fall frame
		fallTimer = fallDelay;
		curSpeed = fallSpeed;
		DisableOutlines();
		PF_Playfield.PlayfieldUpdated();
	}
	
	//----------------------------------------------------------------------------------------------------------------------------
	private void BeginFall() {
		PF_Cell nextCell = cell.GetNeighbor(PF_Cell.Adjacency.SOUTH);
		if (nextCell != null && nextCell.block != null && !nextCell.block.isFalling) {
			// Don't fall if the next cell has a block in it and that block
			// doesn't plan on falling this turn. (fallDelay)
			return;
		}
		// On success, flags the block as falling and reports it to the playfield.
		isFalling = true;
		PF_Playfield.BlockStartedToFall(this);
	}
	
	//----------------------------------------------------------------------------------------------------------------------------
	public void FallImmediate(bool forceFall = true)
	{
		if (fallTimer > 0.0f && !forceFall) {
			return;
		}
		isFalling = true;
		fallTimer = 0.0f;
		DisableOutlines();
		PF_Playfield.PlayfieldUpdated();
	}
	
	//----------------------------------------------------------------------------------------------------------------------------
	public void FallStep()
	{
		FallStep(curSpeed * Time.deltaTime);
	}
	
	//----------------------------------------------------------------------------------------------------------------------------
	private void FallStep(float distance)
	{
		transform.Translate(new Vector3(0.0f, 0.0f, distance), Space.Self);
	}

	public void ColumnSetToFall()
	{
		columnSetToFall = true;
	}

	//----------------------------------------------------------------------------------------------------------------------------
	public void StopFall(PF_Cell c)
	{
		// A wild block takes the color of the block in the active character's CurCell, if that
		// cell holds one.
		isFalling = false;
		columnSetToFall = false;
		SetCellImmediate(c);

		if (wild) {
			PF_Character ch = PF_GameplayManager.GetActiveCharacterFromSide(GetSide());
			if (ch.CurCell.block != null) {
				SetColor(ch.CurCell.block.blockColor);
			}
		}

		PF_Playfield.PlayfieldUpdated();
	}
	
	//----------------------------------------------------------------------------------------------------------------------------
	private void InstantDrop() {
		PF_Cell startCell = cell;
		PF_Cell endCell = cell;
		// Clearing first lets the block above drop into this cell during the recursion, unless
		// this block lands back in it.
		startCell.ClearCell();

		// The scan walks down until it reaches a filled cell or the edge.
		while (endCell.GetNeighbor(PF_Cell.Adjacency.SOUTH) != null && !endCell.GetNeighbor(PF_Cell.Adjacency.SOUTH).IsCellFilled())
		{
			endCell = endCell.GetNeighbor(PF_Cell.Adjacency.SOUTH);
		}
				
		PF_Playfield.BlockInstantDropped();
		StopFall(endCell);
		
		// The block stacked above drops next, so a column collapses from the bottom up in one frame.
		if (startCell.GetNeighbor(PF_Cell.Adjacency.NORTH) != null && startCell.GetNeighbor(PF_Cell.Adjacency.NORTH).IsCellFilled()) {
			// IsCellFilled excludes falling blocks, so only resting blocks above are pulled down.
			startCell.GetNeighbor(PF_Cell.Adjacency.NORTH).block.InstantDrop();
		}
	}
	
	//----------------------------------------------------------------------------------------------------------------------------
	public void SpawnCallback()
	{
		PF_Cell nextCell = cell.GetNeighbor(PF_Cell.Adjacency.SOUTH);
		if (nextCell != null) {
			if (nextCell.block == null || nextCell.block.CurrentlyFalling())
			{
				FallImmediate(false);
			}
		}
	}

	//----------------------------------------------------------------------------------------------------------------------------
	public void DestroyBlockCallback()
	{
		// Only logs when no cell was set, so nothing is unlinked.
		if (cell == null) {
			Debug.Log("Block is being destroyed without having a cell! This is a problem!");
			return;
		}

		cell.ClearCell();
	}
	
	//----------------------------------------------------------------------------------------------------------------------------
	private void OnDrawGizmosSelected()
	{
		if (cell != null) {
			Gizmos.DrawWireCube(cell.transform.position, new Vector3(1.0f, 1.0f, 1.0f));
		}
	}
	
	//----------------------------------------------------------------------------------------------------------------------------
	// This destroys the block (really!)
	public void DestroyBlock()
	{
		// Removal itself is handed to PF_Playfield.DestroyBlock; a playfield update follows.
		PF_Playfield.DestroyBlock(this);
		PF_Playfield.PlayfieldUpdated();
	}

	//----------------------------------------------------------------------------------------------------------------------------
	void OnFactoryDestroy()
	{
		cell.ClearCell();
		cell.UpdateIsBlockValid();
	}
	
	//----------------------------------------------------------------------------------------------------------------------------
	public List <PF_Block> GetBlockGroup()
	{
		if (!gameObject.activeSelf) return null; // Error
		if (isFalling) return null;
		
		List <PF_Block> group = new List <PF_Block>();
		// group doubles as the visited set; its linear Contains checks make the cost grow with the
		// square of the group size.
		group.Add(this);
		
		List <PF_Block> neighborsToTest = new List <PF_Block>();
		
		neighborsToTest.Add(this);
		
		while (neighborsToTest.Count > 0) {
			for (int x = 0; x < neighborsToTest[0].cell.neighbors.Length; x++) {
				PF_Cell neighborCell = neighborsToTest[0].cell.GetNeighbor(x);
				if (neighborCell != null && neighborCell.IsBlockValid()) {
					PF_Block potentiallyNewBlock = neighborCell.block;
					
					if (potentiallyNewBlock.ColorEquals(blockColor)) {
						if (!group.Contains(potentiallyNewBlock) && !neighborsToTest.Contains(potentiallyNewBlock)) {
							neighborsToTest.Add(potentiallyNewBlock);
							group.Add(potentiallyNewBlock);
						}
					}
				}
			}
			// The head is removed only after all its neighbors are queued, which gives
			// breadth-first order.
			neighborsToTest.RemoveAt(0);
		}
		
		return group;
	}

	//----------------------------------------------------------------------------------------------------------------------------
	public List <PF_Block> GetBlockGroupGenerateWaves(out List <PF_Wave> outList, GameObject wavePrefab)
	{
		outList = new List <PF_Wave>();
		if (!gameObject.activeSelf) return null; // Error
		if (isFalling) return null;
		
		List <PF_Block> group = new List <PF_Block>();
		BlockColor testColor = blockColor;
		group.Add(this);
		
		List <PF_Block> neighborsToTest = new List <PF_Block>();
		
		neighborsToTest.Add(this);

		PF_Wave nWave = PF_GameplayManager.SpawnWave(wavePrefab).GetComponent <PF_Wave>();
		nWave.SetCell(cell);
		List <PF_Wave> nextWaves = new List <PF_Wave>();

		outList.Add(nWave);
		nextWaves.Add(nWave);
		
		while (neighborsToTest.Count > 0) {
			for (int x = 0; x < neighborsToTest[0].cell.neighbors.Length; x++) {
				PF_Cell neighborCell = neighborsToTest[0].cell.GetNeighbor(x);
				if (neighborCell != null && neighborCell.IsBlockValid() && !neighborCell.spawner) {
					PF_Block potentiallyNewBlock = neighborCell.block;
					
					if (potentiallyNewBlock.ColorEquals(testColor)) {
						if (!group.Contains(potentiallyNewBlock) && !neighborsToTest.Contains(potentiallyNewBlock)) {
							nWave = Factory.Instantiate(wavePrefab).GetComponent <PF_Wave>();
							nWave.SetCell(neighborCell);

							// nextWaves is added to and removed from in step with neighborsToTest,
							// so nextWaves[0] is the wave on the block being expanded; linking
							// each new wave to it forms a tree that follows discovery order.
							PF_Cell.Adjacency relationship = nWave.GetNeighborRelationship(nextWaves[0]);

							if (relationship != PF_Cell.Adjacency.NONE) {
								nWave.ConnectNode(nextWaves[0], relationship);
							}
							
							outList.Add(nWave);
							nextWaves.Add(nWave);
							
							neighborsToTest.Add(potentiallyNewBlock);
							group.Add(potentiallyNewBlock);
						}
					}
				}
			}
			neighborsToTest.RemoveAt(0);
			nextWaves.RemoveAt(0);
		}
		
		return group;
	}
	
	//----------------------------------------------------------------------------------------------------------------------------
	public PF_Character.Side GetSide()
	{
		return cell.GetSide();
	}
	
	//----------------------------------------------------------------------------------------------------------------------------
	public void SetInert(bool i)
	{
		inert = i;
		mesh.gameObject.SetActive(!i);
		if (i) {
			DisableOutlines();
		}
	}
	
	//----------------------------------------------------------------------------------------------------------------------------
	public void DisableOutlines()
	{
		for (int x = 0; x < outlines.Length; x++) {
			outlines[x].SetActive(false);
		}
		OutlineOverride = false;
	}
	
	////----------------------------------------------------------------------------------------------------------------------------
	public void UpdateOutlines(BlockColor groupColor = BlockColor.NONE) {
		if (isFalling) {
			DisableOutlines();
			return;
		}
		bool setActive = true;
		PF_Cell neighbor;
		BlockColor colorToTest = ( groupColor == BlockColor.NONE ? blockColor : groupColor );
		for (int x = 0; x < outlines.Length; x++) {
			setActive = true;
			neighbor = cell.GetNeighbor(x);
			if (neighbor != null && neighbor.IsBlockValid() && neighbor.block.ColorEquals(colorToTest)) {
				setActive = false;
			}
			outlines[x].SetActive(setActive);
			Renderer m = outlines[x].GetComponent <Renderer>();
			if (m.material != null) {
				m.material = outlineMats[(int)blockColor];
			}
		}
	}
	
	////----------------------------------------------------------------------------------------------------------------------------
	public void OutlineBlock() {
		for (int x = 0; x < outlines.Length; x++) {
			outlines[x].SetActive(true);
			Renderer m = outlines[x].GetComponent <Renderer>();
			if (m.material != null) {
				m.material = outlineMats[(int)blockColor];
			}
		}
	}
	
	//----------------------------------------------------------------------------------------------------------------------------
	public bool ColorEquals(BlockColor color)
	{
		return (blockColor == BlockColor.WILD || color == BlockColor.WILD || blockColor == color);
	}
}
