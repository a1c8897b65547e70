/*
 * Runs the two-player block playfield as a scene singleton. Create sizes the grid and its
 * decorations, Setup fills each spawner cell with a block every round, and LateUpdate drives the
 * per-frame cycle. Other code reports changes through static flag setters and DestroyBlock, which
 * only queue work. LateUpdate then destroys queued blocks, spawns replacements, updates each
 * active block by column, refreshes cell validity, and regroups blocks when the field was flagged
 * as changed. A movable dividing line splits the columns between the left and right player, cuts
 * the grid links across it and rebuilds the per-side cell lists. The remaining methods tween
 * banners, tapes, goal markers and barrier effects around the field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;

public class PF_Playfield : MonoBehaviour
{
    /// <summary>
    /// Create looks this up among the children when the inspector leaves it unassigned. SetSize
    /// writes its width and height, and cell lookups accept y up to twice its height.
    /// </summary>
    public SquareGraph grid;

    public GameObject dividingLine;
    public GameObject dividingLineMesh;
    public GameObject borders;
    public SpriteRenderer backgroundSprite;

    public GameObject[] goalMarkers;
    
    public GameObject[] boundaryWalls;

    /// <summary>
    /// Index of the first right-side column; cells with xCoord below it belong to the left player.
    /// It stays 0 until Setup calls SetDividingLine.
    /// </summary>
    private int linePosition;

    private List<PF_Barrier> allBarriers;

    /// <summary>
    /// These flags are set by the static setters below and consumed once in LateUpdate. Any number
    /// of calls in one frame therefore produce a single regroup or a single sound.
    /// </summary>
    private bool playfieldUpdated;
    private bool blockDropped;
    private bool blockInstantDropped;

    /// <summary>
    /// Indexed [side][colour value], with eight slots per side. UpdateBlockGroupings adds each
    /// group's cell count under the colour of the group's first block.
    /// </summary>
    private int[][] blockCounts;
    private List<List<PF_Cell>>[] currentCellGroups; //This always contains groups sorted from largest to smallest

    /// <summary>
    /// UpdateBlockGroupings rebuilds this for rows 0 to Height-1 from the barrier state of the
    /// column bordering the line on each side.
    /// </summary>
    private bool[][] lockedOutRow; //blocked for left player 0, right player 1

    public const float BARRIER_TICK_TIME = 1.0f;
    private float barrierTimer;

    /// <summary>
    /// Awake assigns this, and every static member reads through it, so none of them work before
    /// Awake has run.
    /// </summary>
    public static PF_Playfield instance;

    public static List<List<PF_Cell>>[] CellGroups
    {
        get { return instance.currentCellGroups; }
    }

    public static bool[][] LockedOutRow
    {
        get
        {
            return instance.lockedOutRow;
        }
    }

    public static void PlayfieldUpdated()
    {
        instance.playfieldUpdated = true;
    }

    public static void BlockDropped()
    {
        instance.blockDropped = true;
    }

    public static void BlockInstantDropped()
    {
        instance.blockInstantDropped = true;
    }

    public delegate void VoidCallback();
    /// <summary>
    /// Awake points this at PlayfieldUpdatedCallback. LateUpdate calls it after each regroup
    /// without a null check, so any replacement must be non-null.
    /// </summary>
    public VoidCallback PlayfieldUpdatedDelegate;

    /// <summary>
    /// SetupShields assigns this. Its second dimension is as long as leftShieldPositions, and slots
    /// beyond a player's shield count stay null. ShiftLine skips all shield handling while the
    /// array is null.
    /// </summary>
    public PF_HandicapShield[,] handicapShields; //(0, x) is player 0, (1, x) is player 1

    public GameObject handicapShieldRoot;

    public PF_Cell[] Cells 
    {
        get { return cells; }
    }
    
    public PF_Cell[] AvailableCells
    {
        get { return availableCells; }
    }

    public PF_Cell[] MirroredCells
    {
        get { return mirroredCells; }
    }

    /// <summary>
    /// Holds every PF_Cell child, spawners included, so ClearCell and the validity refresh reach
    /// spawner cells too.
    /// </summary>
    private PF_Cell[] cells;
    /// <summary>
    /// Holds the non-spawner cells in NodeArray order, with the first index as the outer loop.
    /// </summary>
    private PF_Cell[] availableCells;
    /// <summary>
    /// Holds the same non-spawner cells, with the first NodeArray index walked from last to first.
    /// </summary>
    private PF_Cell[] mirroredCells;
    
    /// <summary>
    /// SetDividingLine rebuilds both lists from availableCells, so spawner cells are never on
    /// either side.
    /// </summary>
    private List<PF_Cell> leftSideCells, rightSideCells;

    public static List<PF_Cell> LeftSideCells
    {
        get { return instance.leftSideCells; }
    }

    public static List<PF_Cell> RightSideCells
    {
        get { return instance.rightSideCells; }
    }

    public int Width { get { return grid.width; } }
    public int Height { get { return grid.height; } }
    public int LinePosition { get { return linePosition; } }

    public List<PF_Barrier> AllBarriers
    { 
        get { return allBarriers; }
        set { allBarriers = value; }
    }

    /// <summary>
    /// Holds one list of blocks per column, chosen by the block's cell xCoord when the block is
    /// added or removed. LateUpdate logs an error for any block whose cell has moved to another
    /// column without being re-filed.
    /// </summary>
    private List<PF_Block>[] activeBlocks; //activeBlocks[c] = # of active blocks in column c

    /// <summary>
    /// DestroyBlock fills the destroyed and cleared lists in parallel during the frame. LateUpdate
    /// consumes all three lists and empties them together.
    /// </summary>
    private List<PF_Block> blocksDestroyedThisFrame;
    private List<PF_Block> blocksSpawnedThisFrame;
    private List<PF_Cell> cellsClearedThisFrame;

    [Header("Handicap Shield")]
    public Transform[] leftShieldPositions;
    public Transform[] rightShieldPositions;
    public GameObject shieldPrefab;

    public GameObject leftSideBG;
    private TextureScroll[] leftSideScrolls;
    public GameObject rightSideBG;
    private TextureScroll[] rightSideScrolls;

    [Header("Banners")]
    public GameObject[] warningTape;
    public GameObject[] warningTapeScroll;
    /// <summary>
    /// Holds the on-screen local tape positions that Create records after SetSize has placed the
    /// tapes. Winner and loser tapes also slide to these positions.
    /// </summary>
    private Vector3[] warningTapeStartPos;
    public GameObject[] secondWindBanner;
    public GameObject[] suddenDeathTape;
    private Renderer[][] secondWindBannerRenderers;
    /// <summary>
    /// Holds a per-side shader value that grows from 0 to 1. At a speed of 2 per second it takes
    /// about half a second.
    /// </summary>
    private float[] secondWindSplit;
    private float secondWindSplitSpeed = 2.0f;
    private Image[] secondWindFill;
    public GameObject[] winnerTape;
    public GameObject[] loserTape;

    /// <summary>
    /// Allocates the per-side containers (always two sides), caches the hype-line scrolls and
    /// registers the singleton. Create and Start both depend on what is set here.
    /// </summary>
    void Awake()
    {
        blockCounts = new int[2][];
        lockedOutRow = new bool[2][];
        currentCellGroups = new List<List<PF_Cell>>[2];
        for (int i = 0; i < 2; ++i)
        {
            blockCounts[i] = new int[8];
            currentCellGroups[i] = new List<List<PF_Cell>>();
        }

        leftSideCells = new List<PF_Cell>();
        rightSideCells = new List<PF_Cell>();
        allBarriers = new List<PF_Barrier>();
        instance = this;
        blocksDestroyedThisFrame = new List<PF_Block>();
        blocksSpawnedThisFrame = new List<PF_Block>();
        cellsClearedThisFrame = new List<PF_Cell>();

        leftSideScrolls = leftSideBG.GetComponentsInChildren<TextureScroll>();
        rightSideScrolls = rightSideBG.GetComponentsInChildren<TextureScroll>();

        warningTapeStartPos = new Vector3[warningTape.Length];
        secondWindBannerRenderers = new Renderer[2][];
        secondWindFill = new Image[2];
        secondWindSplit = new float[2];

        PlayfieldUpdatedDelegate = PlayfieldUpdatedCallback;
    }

    /// <summary>
    /// Hides the hype lines on both sides until gameplay turns them on. This relies on the scroll
    /// arrays that Awake cached.
    /// </summary>
    void Start()
    {
        EnableHypeLines(0, false);
        EnableHypeLines(1, false);
    }

    //This gets called by PF_Gameplaymanager to setup the playfield for a new round.
    public static void Create(int width = 12, int height = 6, int hitsToWin = 3, bool invert = false)
    {
        if (instance.grid == null)
            instance.grid = instance.GetComponentInChildren<SquareGraph>();

        //Set size should be called before instance.grid.Setup. That function will call GetNode and there will be null reference exceptions.
        instance.SetSize(width, height);

        // Runs after SetSize, so the recorded start positions match the tape placement for the
        // current width.
        for (int i = 0; i < 2; ++i)
        {
            instance.warningTapeStartPos[i] = instance.warningTape[i].transform.localPosition;

            instance.secondWindBannerRenderers[i] = instance.secondWindBanner[i].GetComponentsInChildren<Renderer>();
            instance.secondWindFill[i] = instance.secondWindBanner[i].GetComponentInChildren<Image>();

            instance.secondWindBanner[i].SetActive(false);
            instance.warningTape[i].SetActive(false);
        }

        instance.SetupGoalMarkers(hitsToWin, invert);

        instance.grid.Setup();
        instance.cells = instance.GetComponentsInChildren<PF_Cell>();

        List<PF_Cell> tempCells = new List<PF_Cell>();
        // Collects the non-spawner cells; the first index is the outer loop.
        for (int i = 0; i < instance.grid.NodeArray.GetLength(0); ++i)
        {
            for (int j = 0; j < instance.grid.NodeArray.GetLength(1); ++j)
            {
                PF_Cell cell = (PF_Cell)instance.grid.NodeArray[i, j];
                if (!cell.spawner)
                    tempCells.Add(cell);
            }
        }
        instance.availableCells = tempCells.ToArray();
        tempCells.Clear();

        // Collects the same cells again, but walks the first index in reverse to build the
        // mirrored order.
        for (int i = instance.grid.NodeArray.GetLength(0) - 1; i >= 0; --i)
        {
            for (int j = 0; j < instance.grid.NodeArray.GetLength(1); ++j)
            {
                PF_Cell cell = (PF_Cell)instance.grid.NodeArray[i, j];
                if (!cell.spawner)
                    tempCells.Add(cell);
            }
        }
        instance.mirroredCells = tempCells.ToArray();

        foreach (PF_Cell cell in instance.cells)
            cell.ClearCell();

        //Setting warning tape positions
        instance.warningTape[0].transform.localPosition = instance.warningTapeStartPos[0] + Vector3.right;
        instance.warningTape[1].transform.localPosition = instance.warningTapeStartPos[1] - Vector3.right;

        // Both warning tapes now sit one unit off their start along x, +1 for index 0 and -1 for
        // index 1. EnableWarning's hide tween uses the same offset. Winner and loser tapes start
        // at that hidden spot and slide in from there.
        instance.winnerTape[0].transform.localPosition = instance.loserTape[0].transform.localPosition = instance.warningTape[0].transform.localPosition;
        instance.winnerTape[1].transform.localPosition = instance.loserTape[1].transform.localPosition = instance.warningTape[1].transform.localPosition;

        for (int i = 0; i < 2; ++i)
        {
            instance.winnerTape[i].SetActive(false);
            instance.loserTape[i].SetActive(false);
        }
    }

    //This gets called by PF_Gameplaymanager every round to put in place new blocks and clear all old ones.
    public static void Setup(int width = 12, int height = 6)
    {
        // The per-column lists exist only after SetSize has run inside Create, so Setup must
        // follow Create.
        for (int i = 0; i < instance.activeBlocks.Length; i++)
            instance.activeBlocks[i].Clear();

        instance.blocksDestroyedThisFrame.Clear();
        instance.cellsClearedThisFrame.Clear();

        // With width 12 the line goes to column 6, which puts columns 0-5 on the left and 6-11 on
        // the right. If the line is already there, SetDividingLine returns early and the existing
        // side lists stay.
        instance.SetDividingLine(instance.grid.width / 2);

        for (int x = 0; x < instance.Width; ++x)
        {
            for (int y = 0; y < (instance.Height * 2); ++y)
            {
                // Every spawner cell in the doubled height range gets a block. Only a block whose
                // south neighbour is not a spawner, the lowest of a spawner stack, gets FallDelay.
                if(instance.GetCell(x, y).spawner)
                {
                    PF_Block block = PF_GameplayManager.SpawnBlock(instance.GetCell(x, y));
                    if (!block.cell.GetNeighbor(SquareNode.Adjacency.SOUTH).spawner)
                        block.FallDelay();
                }
            }
        }

        // Reads the value from TransferData and falls back to 3 when the key is absent.
        int hitsToWin = GameManager.TransferData.ContainsKey("HitsToWin") ? (int)GameManager.TransferData["HitsToWin"] : 3;

        instance.SetupGoalMarkers(hitsToWin, GameManager.Inverted);
    }

    private void SetupGoalMarkers(int hitsToWin, bool invert)
    {
        //Put the goal markers in place
        for (int i = 0; i < 2; ++i)
        {
            // Only x changes. Marker 0 gets +hitsToWin and marker 1 gets -hitsToWin, with both
            // signs flipped when inverted. For example, hitsToWin 3 without inversion puts the
            // markers at local x 3 and -3.
            instance.goalMarkers[i].transform.localPosition = new Vector3((hitsToWin * (i == 0 ? 1 : -1) * (invert ? -1 : 1)), instance.goalMarkers[i].transform.localPosition.y, instance.goalMarkers[i].transform.localPosition.z);
        }
    }

    /// <summary>
    /// Scales and places the borders, background, tapes, walls, shield root and divider mesh from
    /// the width and height. It also allocates lockedOutRow and the per-column block lists.
    /// </summary>
    private void SetSize(int width, int height)
    {
        grid.width = width;
        grid.height = height;

        for (int i = 0; i < 2; ++i)
            lockedOutRow[i] = new bool[Height];

        activeBlocks = new List<PF_Block>[Width];

        for (int i = 0; i < activeBlocks.Length; i++)
            activeBlocks[i] = new List<PF_Block>();

        // For height 6, heightOffset is 6.5 and newYForOffset is (6-7)/2 = -0.5.
        float heightOffset = height + 0.5f;
        float newYForOffset = (height - 7.0f) / 2.0f; //The initial playfield height is 7. We are moving that point down to be centered based on the new height
        borders.transform.localScale = new Vector3(width + 0.5f, heightOffset, 0.5f);
        Vector3 bordersPos = borders.transform.localPosition;
        bordersPos.y = newYForOffset;
        borders.transform.localPosition = bordersPos;
        backgroundSprite.size = new Vector2(width, height);
        backgroundSprite.transform.localPosition = new Vector3(0.0f, newYForOffset, backgroundSprite.transform.localPosition.z); //center on playfield
        // For width 12 the grid sits at x = -5.5, so columns 0 to 11 span -5.5 to 5.5 around the
        // centre.
        grid.transform.localPosition = new Vector3((width / -2.0f + 0.5f), grid.transform.localPosition.y, grid.transform.localPosition.z); //Put grid node positions in center of the playfield

        for (int i = 0; i < winnerTape.Length; ++i)
        {
            winnerTape[i].GetComponentInChildren<MeshRenderer>().transform.localScale = new Vector3(1.0f, heightOffset, 1.0f);
            winnerTape[i].GetComponentInChildren<SpriteRenderer>().size = new Vector3(1.0f, heightOffset);
            loserTape[i].GetComponentInChildren<MeshRenderer>().transform.localScale = new Vector3(1.0f, heightOffset, 1.0f);
            loserTape[i].GetComponentInChildren<SpriteRenderer>().size = new Vector3(1.0f, heightOffset);

            warningTape[i].GetComponentInChildren<MeshRenderer>().transform.localScale = new Vector3(1.0f, heightOffset, 1.0f);
            // For width 12 the tapes sit at x = ±6.75, just outside the boundary walls at ±6.5.
            warningTape[i].transform.localPosition = new Vector3((width / 2.0f + 0.75f) * (i == 0 ? -1f : 1f), newYForOffset, warningTape[i].transform.localPosition.z);
            foreach (SpriteRenderer sprite in warningTape[i].GetComponentsInChildren<SpriteRenderer>())
                sprite.size = new Vector3(heightOffset, 1.0f);

            secondWindBanner[i].GetComponentInChildren<SpriteRenderer>().size = new Vector2(heightOffset, 1.0f);
            boundaryWalls[i].transform.localPosition = new Vector3((width / 2.0f + 0.5f) * (i == 0 ? -1f : 1f), boundaryWalls[i].transform.localPosition.y, boundaryWalls[i].transform.localPosition.z);
        }

        // For the default height 6 the shield root sits at y = 0, and each extra row raises it by
        // one.
        handicapShieldRoot.transform.localPosition = new Vector3(0, height - 6);

        dividingLineMesh.transform.localScale = new Vector3(dividingLineMesh.transform.localScale.x, height + 1, dividingLineMesh.transform.localScale.z);
        dividingLineMesh.transform.localPosition = new Vector3(dividingLineMesh.transform.localPosition.x, newYForOffset, dividingLineMesh.transform.localPosition.z);


        //Zoom camera out if the width is greater than default
        if (width > 12)
            Camera.main.transform.position -= Camera.main.transform.forward * 0.75f;
    }

    /// <summary>
    /// Runs in this order: queued destructions, replacement spawns, fall delays, spawn callbacks,
    /// per-block updates, cell validity, regroup, then sounds. Grouping reads IsBlockValid, so the
    /// validity refresh has to come before it.
    /// </summary>
    void LateUpdate()
    {
        if (blocksDestroyedThisFrame.Count > 0)
        {
            for (int i = 0; i < blocksDestroyedThisFrame.Count; ++i)
            {
                // Each queued block is destroyed and also removed from the gameplay manager.
                DestroyBlockCallback(blocksDestroyedThisFrame[i]);
                PF_GameplayManager.RemoveBlock(blocksDestroyedThisFrame[i]);
            }

            // Replacements are spawned only after every queued block is gone, one per cleared cell
            // and in queue order.
            for (int i = 0; i < cellsClearedThisFrame.Count; ++i)
            {
                blocksSpawnedThisFrame.Add(SpawnReplacementBlock(cellsClearedThisFrame[i]));
            }

            List<int> columnsToDelay = new List<int>();
            List<PF_Block> blocksToDelay = new List<PF_Block>();
            for (int i = 0; i < cellsClearedThisFrame.Count; ++i)
            {
                // The column is the cleared cell's own, so a cleared top cell with no neighbour
                // above is counted too.
                PF_Cell aboveNeighbor = cellsClearedThisFrame[i].GetNeighbor(SquareNode.Adjacency.NORTH);

                if (!columnsToDelay.Contains(cellsClearedThisFrame[i].xCoord))
                    columnsToDelay.Add(cellsClearedThisFrame[i].xCoord);

                // Only the block directly above each cleared cell gets FallDelay.
                if (aboveNeighbor != null && aboveNeighbor.block != null)
                {
                    aboveNeighbor.block.FallDelay();
                    blocksToDelay.Add(aboveNeighbor.block);
                }
            }

            // SpawnCallback runs only once every replacement exists and the fall delays are set.
            foreach (PF_Block newBlock in blocksSpawnedThisFrame)
            {
                newBlock.SpawnCallback();
            }

            // All three queues are emptied together, so DestroyBlock calls made during this
            // processing are discarded.
            blocksDestroyedThisFrame.Clear();
            cellsClearedThisFrame.Clear();
            blocksSpawnedThisFrame.Clear();
        }

        // Each block updates from its column's list, and the check confirms its cell is still in
        // that column.
        for (int i = 0; i < activeBlocks.Length; i++)
        {
            for (int j = 0; j < activeBlocks[i].Count; j++)
            {
                if (activeBlocks[i][j].cell.xCoord != i)
                    Debug.LogError("Block " + activeBlocks[i][j].gameObject.name + " is in column " + i + " but it's cell is in column " + activeBlocks[i][j].cell.xCoord);

                activeBlocks[i][j].UpdateBlock();
            }
        }

        foreach (PF_Cell cell in cells)
            cell.UpdateIsBlockValid();

        //note: This has to go before block dropping because otherwise the playfield will be updated a frame late
        //It also has to stay in lateupdate to account for all the other playfield updates
        if (playfieldUpdated)
        {
            UpdateBlockGroupings();
            playfieldUpdated = false;

            PlayfieldUpdatedDelegate();
        }

        // Plays at most one landing sound per frame, however many blocks landed.
        if (blockDropped)
        {
            AudioManager.PlayOneShot2D(PF_SoundBank.instance.blockLanding, true);
            blockDropped = false;
        }

        if (blockInstantDropped)
        {
            AudioManager.PlayOneShot2D(PF_SoundBank.instance.blockInstantDrop, true);
            blockInstantDropped = false;
        }
    }

    /// <summary>
    /// Does nothing by default. A subclass can override it to react after each regroup.
    /// </summary>
    protected virtual void PlayfieldUpdatedCallback()
    {

    }

    /// <summary>
    /// Converts a world position to a cell from its offset to the grid origin, with x and z
    /// rounded. For example, an offset x of 3.4 picks column 3. An out-of-range x is clamped with a
    /// log message, so only an out-of-range z makes this return null.
    /// </summary>
    public PF_Cell GetCell(Vector3 pos)
    {
        Vector3 diff = pos - grid.transform.position;
        int x = Mathf.RoundToInt(diff.x);
        int z = Mathf.RoundToInt(diff.z);

        if (x < 0)
        {
            Debug.Log("Wave tried to escape but I stopped it!");
            x = 0;
        }

        if(x >= grid.width)
        {
            Debug.Log("Wave tried to escape but I stopped it!");
            x = grid.width - 1;
        }

        if(x < 0 || x >= grid.width || z < 0 || z >= (grid.height * 2))
            return null;
        
        return (PF_Cell)grid.GetNode(x, z);
    }

    /// <summary>
    /// y may reach twice the grid height, which covers spawner cells as well. Any coordinate
    /// outside that range returns null.
    /// </summary>
    public PF_Cell GetCell(int x, int y)
    {
        if (x < 0 || y < 0 || x >= grid.width || y >= (grid.height * 2))
            return null;

        return (PF_Cell)grid.GetNode(x, y);
    }

    /// <summary>
    /// Any side other than LEFT gets the right-side list.
    /// </summary>
    public static List<PF_Cell> GetCellsForSide(PF_Character.Side side)
    {
        if (side == PF_Character.Side.LEFT)
            return LeftSideCells;

        return RightSideCells;
    }


    //Get the number of rows a block group occupies
    public static int GetHeightOfBlockGroup(List<PF_Block> blocks)
    {
        // Example: yCoords 2, 3 and 5 give 5 - 2 + 1 = 4 rows. An empty list leaves the sentinels
        // untouched and returns -1999.
        int minY = 1000;
        int maxY = -1000;

        for (int i = 0; i < blocks.Count; i++)
        {
            if (blocks[i].cell.yCoord > maxY)
                maxY = blocks[i].cell.yCoord;

            if (blocks[i].cell.yCoord < minY)
                minY = blocks[i].cell.yCoord;
        }

        return maxY - minY + 1;
    }

    /// <summary>
    /// Works like GetHeightOfBlockGroup but reads wave yCoords, and an empty array also gives
    /// -1999.
    /// </summary>
    public static int GetHeightOfWaveGroup(PF_Wave[] waves)
    {
        int minY = 1000;
        int maxY = -1000;

        for (int i = 0; i < waves.Length; i++)
        {
            if (waves[i].yCoord > maxY)
                maxY = waves[i].yCoord;

            if (waves[i].yCoord < minY)
                minY = waves[i].yCoord;
        }

        return maxY - minY + 1;
    }

    /// <summary>
    /// A negative direction moves the line left; zero or any positive value takes the rightward
    /// branch.
    /// </summary>
    public void ShiftLine(int direction)
    {
        int destroyCoord = 0;
        if (direction < 0)
        {
            // destroyCoord is the column that changes sides. Moving left hands column line-1 to
            // the right player, and moving right hands column line to the left player. Barriers in
            // that column are destroyed in rows 0 to height-1.
            destroyCoord = linePosition - 1;
            if (handicapShields != null)
            {
                for (int i = 0; i < handicapShields.GetLength(1); ++i)
                {
                    // Example: with the line at 6 and a move left, left shields at position 4
                    // activate and every right shield with HP deactivates. The rightward branch
                    // mirrors this with position line+2.
                    if (handicapShields[0, i] != null && handicapShields[0, i].HP > 0 && handicapShields[0, i].Position == linePosition - 2)
                    {
                        handicapShields[0, i].Activate();
                    }
                    if (handicapShields[1, i] != null && handicapShields[1, i].HP > 0)
                    {
                        handicapShields[1, i].Deactivate();
                    }
                }
            }
        }
        else
        {
            destroyCoord = linePosition;
            if (handicapShields != null)
            {
                for (int i = 0; i < handicapShields.GetLength(1); ++i)
                {
                    if (handicapShields[1, i] != null && handicapShields[1, i].HP > 0 && handicapShields[1, i].Position == linePosition + 2)
                    {
                        handicapShields[1, i].Activate();
                    }
                    if (handicapShields[0, i] != null && handicapShields[0, i].HP > 0)
                    {
                        handicapShields[0, i].Deactivate();
                    }
                }
            }
        }
        

        for (int i = 0; i < grid.height; ++i)
        {
            if (GetCell(destroyCoord, i).CurBarrier != null)
                GetCell(destroyCoord, i).CurBarrier.DestroyBarrier();
        }

        // The new position is clamped to 0..width-1, so the line can reach column 0 but never
        // width.
        SetDividingLine(Mathf.Clamp(linePosition + direction, 0, grid.width - 1));
        // Both sides' cells have changed, so wild blocks take new colours for every active player.
        UpdateWildBlocksForAllActivePlayers();
    }

    /// <summary>
    /// Moves the divider, restores the east links across the old position and cuts them at the new
    /// one. It rebuilds the side lists, tells players and flags a regroup.
    /// </summary>
    public void SetDividingLine(int place)
    {
        if (place == linePosition)
            return;

        //reconnect the cells across the old divider
        if (linePosition > 0 && linePosition < grid.width)
        {
            for (int i = 0; i < grid.height; ++i)
                grid.GetNode(linePosition - 1, i).ConnectNode(grid.GetNode(linePosition, i), SquareNode.Adjacency.EAST);
        }

        linePosition = place;
        Vector3 pos = dividingLine.transform.position;
        // Uses integer division: with width 12, place 6 gives x = 0 and place 5 gives x = -1.
        pos.x = place - grid.width / 2;
        dividingLine.transform.position = pos;

        // At either edge nothing is disconnected. In that case the side lists, player
        // notifications and regroup flag are also skipped.
        if (linePosition <= 0 || linePosition >= grid.width)
            return;

        //Disconnect the cells across the divider
        for (int i = 0; i < grid.height; ++i)
            grid.GetNode(linePosition - 1, i).ConnectNode(null, SquareNode.Adjacency.EAST);

        leftSideCells.Clear();
        rightSideCells.Clear();

        for (int i = 0; i < availableCells.Length; ++i)
        {
            if (availableCells[i].xCoord < instance.linePosition)
                leftSideCells.Add(availableCells[i]);
            else
                rightSideCells.Add(availableCells[i]);
        }

        // Players hear about the move before the regroup flag is set, and the regroup itself only
        // happens in the next LateUpdate.
        foreach (PF_Character player in PF_GameplayManager.Players)
            if (player != null)
                player.LinePositionUpdated();

        PlayfieldUpdated();
    }

    /// <summary>
    /// Splits the valid blocks into connected groups, sets each block's GroupSize and outline, and
    /// files each group's cells per side from largest to smallest. It then recomputes lockedOutRow.
    /// </summary>
    public void UpdateBlockGroupings()
    {
        List<PF_Block> blockGroupChecker = new List<PF_Block>();

        // Only blocks whose cells report valid take part, and their GroupSize resets to 0 first.
        for (int i = 0; i < availableCells.Length; i++)
        {
            if (availableCells[i].IsBlockValid())
            {
                availableCells[i].block.GroupSize = 0;
                blockGroupChecker.Add(availableCells[i].block);
            }
        }

        currentCellGroups[0].Clear();
        currentCellGroups[1].Clear();
        
        while(blockGroupChecker.Count > 0)
        {
            List<PF_Block> currentBlockGroup = blockGroupChecker[0].GetBlockGroup();

            List<PF_Cell> currentCellGroup = new List<PF_Cell>(); //convert the block group to a cell group

            for (int i = 0; i < currentBlockGroup.Count; ++i)
            {
                currentBlockGroup[i].GroupSize = currentBlockGroup.Count;

                bool enableOutline = false;

                PF_Block.BlockColor color = PF_Block.BlockColor.NONE;

                // Blocks without OutlineOverride are outlined in their own colour when the side's
                // active character can pay its special with that block.
                if (!currentBlockGroup[i].OutlineOverride)
                {

                    PF_Character playerChar = null;
                    if (currentBlockGroup[i].GetSide() == PF_Character.Side.LEFT)
                    {
                        playerChar = PF_GameplayManager.GetActiveCharacterFromTeam(PF_GameplayManager.LEFT);
                    }
                    else
                    {
                        // The right side is tested only when Players[1] has a non-empty Specials
                        // array; otherwise its blocks get no cost outline.
                        if(PF_GameplayManager.Players[1] != null && PF_GameplayManager.Players[1].Specials != null && PF_GameplayManager.Players[1].Specials.Length > 0)
                            playerChar = PF_GameplayManager.GetActiveCharacterFromTeam(PF_GameplayManager.RIGHT);
                    }

                    if (playerChar != null && playerChar.IsSpecialCostMet(currentBlockGroup[i]))
                    {
                        enableOutline = true;
                    }
                    color = currentBlockGroup[i].blockColor;
                }

                
                // Blocks with OutlineOverride always get an outline, and since color stays NONE it
                // is drawn with NONE.
                if (enableOutline || currentBlockGroup[i].OutlineOverride)
                {
                    currentBlockGroup[i].UpdateOutlines(color);
                }
                else
                {
                    currentBlockGroup[i].DisableOutlines();
                }

                currentCellGroup.Add(currentBlockGroup[i].cell);
                // Taking each grouped block out of the checker stops it from starting a second
                // group.
                blockGroupChecker.Remove(currentBlockGroup[i]);
            }

            int side = currentBlockGroup[0].GetSide() == PF_Character.Side.LEFT ? PF_GameplayManager.LEFT : PF_GameplayManager.RIGHT;

            // insertIndex ends one past the last group strictly larger than this one. With
            // existing sizes [5,3,3], a new group of 3 goes to index 1, ahead of the equal groups,
            // which keeps the list sorted.
            int insertIndex = 0;
            for (int i = 0; i < currentCellGroups[side].Count; ++i)
            {
                if (currentBlockGroup.Count < currentCellGroups[side][i].Count)
                    insertIndex = i + 1;
            }

            if (insertIndex >= currentCellGroups[side].Count)
                currentCellGroups[side].Add(currentCellGroup);
            else
                currentCellGroups[side].Insert(insertIndex, currentCellGroup);

            // The whole group's cell count goes under the first block's colour.
            blockCounts[side][(int)currentBlockGroup[0].blockColor] += currentCellGroup.Count;
        }

        // A row is locked for a side when the cell next to the line on that side has BLOCKED
        // barrier state.
        for(int i = 0; i < Height; ++i)
        {
            lockedOutRow[0][i] = GetCell(LinePosition - 1, i).barrierState == PF_Cell.BarrierState.BLOCKED;
            lockedOutRow[1][i] = GetCell(LinePosition, i).barrierState == PF_Cell.BarrierState.BLOCKED;
        }
    }

    /// <summary>
    /// The loop only ends once each DestroyBarrier call leaves its barrier out of allBarriers.
    /// </summary>
    public void ClearBarriers()
    {
        while (allBarriers.Count > 0)
        {
            allBarriers[0].DestroyBarrier();
        }
    }

    /// <summary>
    /// Both AddBlock and RemoveBlock use the block's current column. A block must therefore be
    /// removed before its cell changes column, or the wrong list is searched.
    /// </summary>
    public void AddBlock(PF_Block block)
    {
        activeBlocks[block.cell.xCoord].Add(block);
    }

    public void RemoveBlock(PF_Block block)
    {
        activeBlocks[block.cell.xCoord].Remove(block);
    }

    /// <summary>
    /// shieldsPerSide gives the shield count per player and must not exceed the number of shield
    /// positions. Shields sit one to shieldsPerSide columns from the centre, on the side that
    /// matches inversion.
    /// </summary>
    public PF_HandicapShield[,] SetupShields(int[] shieldsPerSide)
    {
        // Each entry in shieldsPerSide must be at most leftShieldPositions.Length, since that
        // length sizes both rows of the array.
        PF_HandicapShield[,] shields = new PF_HandicapShield[2,leftShieldPositions.Length];  

        for (int i = 0; i < shieldsPerSide[0]; i++)
        {
            // Inversion swaps both the parent transforms and the column direction. With width 12
            // and no inversion, left shields take columns 5, 4, … and right shields take 7, 8, ….
            GameObject curShield = Instantiate<GameObject>(shieldPrefab, GameManager.Inverted ? rightShieldPositions[i] : leftShieldPositions[i], false);
            shields[0, i] = curShield.GetComponent<PF_HandicapShield>();
            if(GameManager.Inverted)
                shields[0, i].Setup(PF_Character.Side.LEFT, grid.width / 2 + (i + 1));
            else
                shields[0, i].Setup(PF_Character.Side.LEFT, grid.width / 2 - (i + 1));
        }
        for (int i = 0; i < shieldsPerSide[1]; i++)
        {
            GameObject curShield = Instantiate<GameObject>(shieldPrefab, GameManager.Inverted ? leftShieldPositions[i] : rightShieldPositions[i], false);
            shields[1, i] = curShield.GetComponent<PF_HandicapShield>();
            if (GameManager.Inverted)
                shields[1, i].Setup(PF_Character.Side.RIGHT, grid.width / 2 - (i + 1));
            else
                shields[1, i].Setup(PF_Character.Side.RIGHT, grid.width / 2 + (i + 1));
        }

        handicapShields = shields;

        return shields;
    }

    /// <summary>
    /// preventInterrupt is passed through as checkOutlineOverride. Random.Range with ints excludes
    /// its upper bound, so every match is equally likely, and the method returns null when nothing
    /// matches.
    /// </summary>
    public static PF_Block GetRandomBlockOfColor(PF_Character.Side side, List<PF_Block.BlockColor> colors, bool preventInterrupt = true)
    {
        PF_Block[] blocks = GetAllBlocksOfColor(side, colors, preventInterrupt);

        if (blocks == null || blocks.Length == 0)
            return null;

        return blocks[Random.Range(0, blocks.Length)];
    }

    public static PF_Block[] GetAllBlocksOfColor(PF_Character.Side side, PF_Block.BlockColor color, bool checkOutlineOverride = true, bool onlyValid = false)
    {
        List<PF_Block.BlockColor> singleton = new List<PF_Block.BlockColor>();
        singleton.Add(color);
        return GetAllBlocksOfColor(side, singleton, checkOutlineOverride, onlyValid);
    }

    /// <summary>
    /// Scans only the side's columns, split at LinePosition. It skips OutlineOverride blocks unless
    /// checkOutlineOverride is false, and returns null instead of an empty array when nothing
    /// matches.
    /// </summary>
    public static PF_Block[] GetAllBlocksOfColor(PF_Character.Side side, List<PF_Block.BlockColor> colors, bool checkOutlineOverride = true, bool onlyValid = false)
    {
        List<PF_Block> matchingBlocks = new List<PF_Block>();

        int minX = 0;
        int maxX = instance.grid.width;

        if (side == PF_Character.Side.LEFT)
            maxX = instance.LinePosition;
        else
            minX = instance.LinePosition;

        for (int i = minX; i < maxX; i++)
            foreach (PF_Block block in instance.activeBlocks[i])
                if (colors.Contains(block.blockColor))
                    if ((!checkOutlineOverride || !block.OutlineOverride) && (block.cell.IsBlockValid() || !onlyValid))
                        matchingBlocks.Add(block);

        if (matchingBlocks.Count == 0)
            return null;

        return matchingBlocks.ToArray();
    }

    /// <summary>
    /// Only colour and wild flag are exchanged; both blocks stay in their cells. Nothing happens
    /// unless both cells hold valid blocks.
    /// </summary>
    public static void SwapBlocks(PF_Cell c1, PF_Cell c2)
    {
        if (c1.IsBlockValid() && c2.IsBlockValid())
        {
            PF_Block.BlockColor cachedColor = c1.block.blockColor;
            bool cachedWild = c1.block.Wild;

            c1.block.SetColorInitial(c2.block.blockColor, c2.block.Wild, true);
            c2.block.SetColorInitial(cachedColor, cachedWild, true);
        }
    }

    /// <summary>
    /// colors is indexed [row, column] with row 0 at the top. For example, with 6 rows a cell at y
    /// = 0 reads colors[5, x].
    /// </summary>
    public void AssignAllBlockColors(int[,] colors)
    {
        for (int i = 0; i < availableCells.Length; i++)
        {
            if (availableCells[i].block != null)
                availableCells[i].block.SetColor((PF_Block.BlockColor)colors[colors.GetLength(0) - availableCells[i].yCoord - 1, availableCells[i].xCoord], true);
        }
    }

    /// <summary>
    /// Gathers each neighbour that holds a valid block and is not part of the group, once per cell.
    /// Links cut at the divider are absent from neighbors and are not followed.
    /// </summary>
    public static List<PF_Cell> GetCellsAdjacentToGroup(List<PF_Cell> cellGroup)
    {
        List<PF_Cell> adjacentCells = new List<PF_Cell>();
        for (int i = 0; i < cellGroup.Count; ++i)
        {
            for (int j = 0; j < cellGroup[i].neighbors.Length; ++j)
            {
                PF_Cell testCell = (PF_Cell)cellGroup[i].neighbors[j];
                if (testCell != null && testCell.IsBlockValid() && !adjacentCells.Contains(testCell) && !cellGroup.Contains(testCell))
                    adjacentCells.Add(testCell);
            }
        }

        return adjacentCells;
    }

    /// <summary>
    /// Walks north from the block's cell to the top of the column and makes every block found fall
    /// immediately, spawner cells included.
    /// </summary>
    public static void BlockStartedToFall(PF_Block b)
    {
        PF_Cell aboveCell = b.cell.GetNeighbor(SquareNode.Adjacency.NORTH);

        while (aboveCell != null)
        {
            if (aboveCell.block != null)
                aboveCell.block.FallImmediate(true);

            aboveCell = aboveCell.GetNeighbor(SquareNode.Adjacency.NORTH);
        }
    }

    /// <summary>
    /// Destruction is only queued here; LateUpdate destroys the block and spawns a replacement for
    /// its cell.
    /// </summary>
    public static void DestroyBlock(PF_Block b)
    {
        instance.blocksDestroyedThisFrame.Add(b);
        instance.cellsClearedThisFrame.Add(b.cell);
    }

    private void DestroyBlockCallback(PF_Block b)
    {
        Factory.Destroy(b.gameObject);
    }

    //Uses the active character's spawn function if it has one.
    //Otherwise spawns a new block in the first empty spawner from the cell up, so a cleared
    //spawner under a full stack of spawners takes its own replacement.
    private PF_Block SpawnReplacementBlock(PF_Cell c)
    {
        if (PF_GameplayManager.GetActiveCharacterFromSide(c.GetSide()).SpawnBlockDelegate != null)
            return PF_GameplayManager.GetActiveCharacterFromSide(c.GetSide()).SpawnBlockDelegate(c);
        
        PF_Cell spawn = c;
        while (spawn.block != null || !spawn.spawner)
        {
            spawn = spawn.GetNeighbor(PF_Cell.Adjacency.NORTH);
        }
        return PF_GameplayManager.SpawnBlock(spawn);
    }

    /// <summary>
    /// Random.Range(0, 5) with ints yields colour values 0 to 4. A null filter recolours every
    /// active block, and the regroup is flagged afterwards.
    /// </summary>
    public static void RandomizeBlocks(PF_Block.BlockColor[] blockColors = null)
    {
        foreach (List<PF_Block> blockList in instance.activeBlocks)
        {
            foreach (PF_Block block in blockList)
            {
                if (blockColors == null || blockColors.Contains(block.blockColor))
                    block.SetColor((PF_Block.BlockColor)Random.Range(0, 5), true);
            }
        }

        PlayfieldUpdated();
    }

    public static void UpdateWildBlocksForAllActivePlayers()
    {
        foreach (PF_Character character in PF_GameplayManager.Players)
        {
            if (character != null && character.IsActivePlayer())
                UpdateWildBlocks(character);
        }
    }

    /// <summary>
    /// Each wild block on the character's side takes the colour of the block under the character.
    /// Nothing changes when that cell is empty.
    /// </summary>
    public static void UpdateWildBlocks(PF_Character character)
    {
        foreach (PF_Cell cell in GetCellsForSide(character.MySide))
            if (cell.block != null && cell.block.Wild && character.CurCell.block != null)
                cell.block.SetColor(character.CurCell.block.blockColor, false);
    }

    /// <summary>
    /// Collects the barriers in the source's row across its side, ordered from the outer wall
    /// toward the line, and starts them with staggered delays.
    /// </summary>
    public static void BarrierShineEffect(PF_Barrier source)
    {
        List<PF_Barrier> barriers = new List<PF_Barrier>();
        float interval = 0.1f;

        if (source.MySide == PF_Character.Side.LEFT)
        {
            for (int i = 0; i <= PF_GameplayManager.Playfield.LinePosition - 1; ++i)
                barriers.Add(PF_GameplayManager.Playfield.GetCell(i, source.MyCell.yCoord).CurBarrier);
        }
        else
        {
            for (int i = PF_GameplayManager.Playfield.Width - 1; i >= PF_GameplayManager.Playfield.LinePosition; --i)
                barriers.Add(PF_GameplayManager.Playfield.GetCell(i, source.MyCell.yCoord).CurBarrier);
        }

        PF_Character.Side side = source.MySide;
        // Each barrier starts half an interval after the previous one. For example, six barriers
        // give 0.1 + 5 × 0.05 = 0.35 seconds.
        float totalDuration = interval + (barriers.Count - 1) * (interval / 2); //duration of longest dotween

        for (int i = 0; i < barriers.Count; ++i)
            barriers[i].ShineEffect(i * (interval / 2), interval, totalDuration, (int)side);

        // The popup goes to the opposite player's team slot, since that team is the one locked
        // out.
        if (side == PF_Character.Side.LEFT) //shakes popups for whichever team is locked out
            PF_UI.AddPopup(PF_GameplayManager.Players[1].TeamSlot, PF_PopupGroup.PopupEvents.LOCKDOWN);
        else
            PF_UI.AddPopup(PF_GameplayManager.Players[0].TeamSlot, PF_PopupGroup.PopupEvents.LOCKDOWN);
    }

    /// <summary>
    /// DOMoveX moves the markers to world x = ±1 over 0.75 seconds, marker 0 to +1 unless inverted,
    /// while Setup places them in local space.
    /// </summary>
    public static void SuddenDeathAnimation(bool moveGoals)
    {
        if(moveGoals)
        for (int i = 0; i < instance.goalMarkers.Length; ++i)
            instance.goalMarkers[i].transform.DOMoveX(((i == 0 ? 1 : -1) * (GameManager.Inverted ? -1 : 1)), 0.75f);
        
        EnableSuddenDeathBanner(true);
    }

    //Enable/disable hype lines on back of the screen
    public static void EnableHypeLines(int characterSlot, bool enable)
    {
        // Slot 0 controls the left scrolls and any other slot controls the right ones.
        if (characterSlot == 0)
        {
            for (int i = 0; i < instance.leftSideScrolls.Length; ++i)
                instance.leftSideScrolls[i].gameObject.SetActive(enable);
        }
        else
        {
            for (int i = 0; i < instance.rightSideScrolls.Length; ++i)
                instance.rightSideScrolls[i].gameObject.SetActive(enable);
        }
    }

    public static void EnableWarning(int index, bool enable, bool warning = true)
    {
        float moveDir;

        //Move the warning tape onto the screen
        if (enable)
        {
            // Showing the tape activates it and picks either the scrolling warning or the
            // sudden-death tape. It hides the second-wind banner and slides the tape to its start
            // position in 0.5 seconds.
            moveDir = index == 0 ? -1f : 1f;
            instance.warningTape[index].SetActive(true);
            instance.warningTapeScroll[index].SetActive(warning);
            instance.suddenDeathTape[index].SetActive(!warning);
            instance.secondWindBanner[index].SetActive(false);
            iTween.MoveTo(instance.warningTape[index], iTween.Hash("position", instance.warningTapeStartPos[index], "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo, "islocal", true));
        }
        else if (instance.warningTape[index].activeSelf) //Move the warning tape off the screen
        {
            // Hiding happens only while the tape is active: the tape slides to its hidden offset
            // and then iTween calls DeactivateWarning.
            moveDir = index == 0 ? 1f : -1f;
            iTween.MoveTo(instance.warningTape[index], iTween.Hash("position", instance.warningTapeStartPos[index] + Vector3.right * moveDir, "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo, "islocal", true, "oncompletetarget", instance.gameObject, "oncomplete", "DeactivateWarning"));
        }
    }

    /// <summary>
    /// Applies to every tape, using the sudden-death variant rather than the scrolling warning.
    /// </summary>
    public static void EnableSuddenDeathBanner(bool enable)
    {
        for (int i = 0; i < instance.warningTape.Length; ++i)
            EnableWarning(i, enable, false);
    }

    /// <summary>
    /// iTween calls this by name when a hide tween completes, so renaming it breaks the hide. It
    /// deactivates the tapes and banners of both sides at once.
    /// </summary>
    private void DeactivateWarning()
    {
        for (int i = 0; i < warningTape.Length; ++i)
        {
            warningTape[i].SetActive(false);
            secondWindBanner[i].SetActive(false);
        }
    }

    /// <summary>
    /// The winner tape slides from its hidden spot to the warning tape's start position in 0.3
    /// seconds.
    /// </summary>
    public static void EnableWinnerTape(int index)
    {
        instance.winnerTape[index].SetActive(true);
        iTween.MoveTo(instance.winnerTape[index], iTween.Hash("position", instance.warningTapeStartPos[index], "time", 0.3f, "easetype", iTween.EaseType.easeOutExpo, "islocal", true));
    }

    /// <summary>
    /// Works like EnableWinnerTape, but for the loser tape.
    /// </summary>
    public static void EnableLoserTape(int index)
    {
        instance.loserTape[index].SetActive(true);
        iTween.MoveTo(instance.loserTape[index], iTween.Hash("position", instance.warningTapeStartPos[index], "time", 0.3f, "easetype", iTween.EaseType.easeOutExpo, "islocal", true));
    }

    public static void EnableSecondWindBanner(int index)
    {
        // Each index keeps its own split, so a second banner starting while one is running leaves
        // the first one's progress alone.
        instance.secondWindSplit[index] = 0.0f;
        instance.secondWindBanner[index].SetActive(true);
        // The fill stays hidden until UpdateSecondWindSplit reaches 1.
        instance.secondWindFill[index].gameObject.SetActive(false);
        for (int j = 0; j < instance.secondWindBannerRenderers[index].Length; ++j)
            instance.secondWindBannerRenderers[index][j].material.SetFloat("_Split", instance.secondWindSplit[index]);
        instance.StartCoroutine(instance.UpdateSecondWindSplit(index));
    }

    /// <summary>
    /// Advances the split by deltaTime × 2 each frame, so it finishes in about half a second, and
    /// then shows the fill. Reading Renderer.material gives each renderer its own material instance
    /// to write "_Split" to.
    /// </summary>
    public IEnumerator UpdateSecondWindSplit(int index)
    {
        while (secondWindSplit[index] < 1.0f)
        {
            secondWindSplit[index] += Time.deltaTime * secondWindSplitSpeed;
            for (int j = 0; j < secondWindBannerRenderers[index].Length; ++j)
                secondWindBannerRenderers[index][j].material.SetFloat("_Split", secondWindSplit[index]);
            yield return new WaitForEndOfFrame();
        }
        instance.secondWindFill[index].gameObject.SetActive(true);
    }

    /// <summary>
    /// Writes the fill amount straight to the cached Image for that side.
    /// </summary>
    public static void UpdateSecondWindFill(int index, float amount)
    {
        instance.secondWindFill[index].fillAmount = amount;
    }
}
