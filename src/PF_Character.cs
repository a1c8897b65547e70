using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using Rewired;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Base of every fighter. It owns the character's whole turn on the board: spawning on a cell,
/// walking the cursor one cell at a time on its own side of the line, selecting and swapping
/// blocks, attacking a block group (the animation events in PF_CallbackReceiver carry the attack
/// out), specials bought with block colour and count, the super meter and hype, hits, stun, parry
/// and immunity, and the end of a round. Humans drive it through their Rewired player; the AI
/// drives it through ReceiveInputDelegate and the queues (AttackQ, DirectionQ, SuperQ, Swap()).
/// </summary>
public abstract class PF_Character : MonoBehaviour
{
    #region Nested types

    /// <summary>
    /// One value per fighter. The names are save keys (high scores), and the values index
    /// GameManager.characters, so the order here is the order of that array (alphabetical).
    /// </summary>
    public enum CharacterType
    {
        CHAMELEON,
        ENVIRONMENT,
        GANGSTER,
        GHOST,
        GUNSLINGER,
        LUCHADOR,
        MAMA,
        MASCOT,
        MONK,
        POSSESSED,
        PSYCHIC,
        ROBOT,
        SCHOOLGIRL,
        SCIENTIST,
        SENSEI,
        SLIME,
        TEST,
        VILLAIN
    }

    /// <summary>
    /// LEFT = 0 and RIGHT = 1, so a side indexes the per-side arrays (teams, HUDs, shields).
    /// </summary>
    public enum Side
    {
        LEFT = 0,
        RIGHT = 1
    }

    public enum State
    {
        STANDING,
        MOVING,
        ATTACKING,
        SPECIAL_ATTACK,
        SPECIAL_MOVEMENT,
        HIT,
        HYPE,
        VICTORY,
        DEFEAT
    }

    /// <summary>
    /// Numbered as SquareNode.Adjacency, so a neighbour relationship casts straight to a direction
    /// and a direction straight to a neighbour index.
    /// </summary>
    public enum Direction
    {
        UP = (int)SquareNode.Adjacency.NORTH,
        RIGHT = (int)SquareNode.Adjacency.EAST,
        DOWN = (int)SquareNode.Adjacency.SOUTH,
        LEFT = (int)SquareNode.Adjacency.WEST,
        NONE = (int)SquareNode.Adjacency.NONE
    }

    #endregion

    #region Delegates

    // Plain fields rather than events: subclasses, modes and lessons invoke or assign them. All but
    // SpawnBlockDelegate start as empty delegates (Awake), so they can be invoked unchecked.
    public Action AttackCommandDelegate;
    public Action AttackFrameDelegate;
    public Action<PF_Block[]> AttackWithBlocksDelegate;
    public Action<PF_Block[]> SpecialAttackDelegate;
    public Action SpecialAttackCommandDelegate;
    public Action HypeCommandDelegate;
    public Action HypeFrameDelegate;
    public Action MeterUpdateDelegate;
    public Action MovementCompleteDelegate;
    public Action<Direction> MovementBlockedDelegate;
    public Action ReceiveInputDelegate;
    public Action SpawnDelegate;
    public Action SwapCommandDelegate;
    public Action SwapFrameDelegate;
    public Action TakeHitDelegate;
    public Action ScoreHitDelegate;
    public Action<PF_Wave[]> WavesDelegate;
    public Action BarrierFormedDelegate;
    public Action<PF_Cell> SetCellCallback;

    /// <summary>
    /// Null unless a character replaces block spawning; the playfield uses its own spawner then.
    /// </summary>
    public Func<PF_Cell, PF_Block> SpawnBlockDelegate;

    #endregion

    #region Inspector fields

    public PF_CharacterPalette[] palettes;
    public PF_AISettings aiSettings;
    public GameObject wavePrefab;
    public int minAttackSize = 3;

    [SerializeField] protected SpriteRenderer sprite;
    [SerializeField] protected Animator animator;
    [SerializeField] protected Collider myCollider;
    [SerializeField] protected PF_SwapCursor swapCursor;
    [SerializeField] protected Material invincibleMaterial;
    /// <summary>
    /// The character's specials, in order; left empty, the PF_Special components on the character.
    /// </summary>
    [SerializeField] protected PF_Special[] specials;

    /// <summary>
    /// Cells per second; hype uses superMovementSpeed.
    /// </summary>
    [SerializeField] protected float movementSpeed = 8f;
    [SerializeField] protected float superMovementSpeed = 12f;
    /// <summary>
    /// Extra multiplier on movement speed, 1 unless a character slows itself.
    /// </summary>
    protected float currentSpeedDamping = 1f;

    /// <summary>
    /// Meter for a regular attack: meterPerAttack plus meterPerBlock for each block past
    /// minAttackSize. A special gives its meterGain plus meterPerSpecialOverflow per block past its
    /// cost.
    /// </summary>
    [SerializeField] protected float meterPerBlock = 0.1f;
    [SerializeField] protected float meterPerAttack = 0.2f;
    [SerializeField] protected float meterPerSpecialOverflow = 0.02f;

    /// <summary>
    /// Seconds hype lasts, and how long of it the character cannot be hit.
    /// </summary>
    [SerializeField] protected float hypeDuration = 10f;
    [SerializeField] protected float hypeImmuneDuration = 3f;

    [SerializeField] protected float baseWildChance = 0f;
    /// <summary>
    /// Wild-block chance added for each column the line has been pushed into this side.
    /// </summary>
    [SerializeField] protected float wildChancePerLostColumn = 0.05f;

    [SerializeField] protected int spacesPerHit = 1;

    #endregion

    #region State

    protected PF_Cell curCell;
    protected PF_Cell swapCell;
    protected int posX;
    protected int posY;
    protected bool attackQ;
    protected bool swapQ;
    private bool inParryFrame;
    /// <summary>The parry window; each opening closes again after its step (ExitParryFrame).</summary>
    protected bool parryFrame
    {
        get { return inParryFrame; }
        set
        {
            inParryFrame = value;
            if (value)
                StartCoroutine(ExitParryFrame());
        }
    }
    protected float speedMod = 1f;
    protected Rewired.Player rewiredPlayer;

    private Side mySide;
    private State curState = State.STANDING;
    private PF_Team team;
    private int playerSlot;
    private int teamMemberIndex;
    private int controllerNumber;
    private int selectedPalette;
    private Material originalMaterial;
    private int waveLayer;
    private int explosionTriggerLayer;

    private List<Direction> directionQ;
    private List<PF_Wave> curWaves;
    private PF_Cell moveTarget;
    private float moveProgress;
    private Direction lastStep = Direction.NONE;
    private Direction blockedDirection = Direction.NONE;

    private bool inWindup;
    private PF_Special curSpecial;
    private List<PF_Block> lastAttackGroup;

    private float superMeter;
    private bool isHype;
    private float hypeTimer;
    private float hypeImmuneTimer;

    private float stunTimer;
    private GameObject stunEffect;

    private float wildChance;
    private float appliedWildBonus;

    private const float AXIS_THRESHOLD = 0.5f;

    #endregion

    #region Properties

    public SpriteRenderer Sprite { get { return sprite; } }
    public PF_Special[] Specials { get { return specials; } }
    public PF_Cell CurCell { get { return curCell; } }
    public PF_Cell SwapCell { get { return swapCell; } }
    public int PosX { get { return posX; } }
    public int PosY { get { return posY; } }
    public Side MySide { get { return mySide; } }
    public List<Direction> DirectionQ { get { return directionQ; } }
    public List<PF_Wave> CurWaves { get { return curWaves; } }
    public int WaveLayer { get { return waveLayer; } }
    public int ExplosionTriggerLayer { get { return explosionTriggerLayer; } }
    public int SpacesPerHit { get { return spacesPerHit; } }
    public bool InParryState { get { return parryFrame; } }
    public bool Stunned { get { return stunTimer > 0f; } }
    public bool IsHype { get { return isHype; } }
    public bool SuperReady { get { return superMeter >= 1f; } }
    protected Material OriginalMaterial { get { return originalMaterial; } }

    public State CurState
    {
        get { return curState; }
        set { curState = value; }
    }

    public PF_Team Team
    {
        get { return team; }
        set { team = value; }
    }

    public int TeamSlot { get { return team.TeamSlot; } }

    /// <summary>
    /// Index in PF_GameplayManager.Players. It also picks the Rewired player of the same number,
    /// which InitializeInput confirms for humans.
    /// </summary>
    public int PlayerSlot
    {
        get { return playerSlot; }
        set
        {
            playerSlot = value;
            rewiredPlayer = ReInput.players.GetPlayer(value);
        }
    }

    public int TeamMemberIndex
    {
        get { return teamMemberIndex; }
        set { teamMemberIndex = value; }
    }

    public int ControllerNumber
    {
        get { return controllerNumber; }
        set { controllerNumber = value; }
    }

    public Rewired.Player RewiredPlayer
    {
        get { return rewiredPlayer; }
        set { rewiredPlayer = value; }
    }

    /// <summary>
    /// Index into palettes; setting it dresses the sprite in that palette's material.
    /// </summary>
    public int SelectedPalette
    {
        get { return selectedPalette; }
        set
        {
            selectedPalette = value;
            originalMaterial = palettes[value].material;
            sprite.material = originalMaterial;
        }
    }

    public bool IsHuman { get; set; } = true;
    public bool AttackQ { get { return attackQ; } set { attackQ = value; } }
    public bool SwapQ { get { return swapQ; } set { swapQ = value; } }
    public bool SuperQ { get; set; }
    public Direction InputDirection { get; set; } = Direction.NONE;

    public bool MovementEnabled { get; set; } = true;
    public bool AttackEnabled { get; set; } = true;
    public bool SwapEnabled { get; set; } = true;
    public bool CancelSwapEnabled { get; set; } = true;
    public bool HypeEnabled { get; set; } = true;
    public bool BarriersEnabled { get; set; } = true;

    /// <summary>
    /// Game speed multiplier set by the mode's speed level.
    /// </summary>
    public virtual float SpeedMod
    {
        get { return speedMod; }
        set { speedMod = value; }
    }

    public virtual float MovementSpeed
    {
        get { return (IsHype ? superMovementSpeed : movementSpeed) * SpeedMod * currentSpeedDamping; }
    }

    /// <summary>
    /// Meter fill, 0 to 1.
    /// </summary>
    public virtual float SuperMeter { get { return superMeter; } }

    /// <summary>
    /// Chance, 0 to 1, that a block spawned on this side is wild.
    /// </summary>
    public float WildChance
    {
        get { return wildChance; }
        set { wildChance = value; }
    }

    public virtual float BlockFallSpeedMod { get { return 1f; } }
    public virtual int MaxBarrierHeight { get { return 3; } }
    public virtual int StartingBarrierHeight { get { return 1; } }

    #endregion

    #region Unity messages

    protected virtual void Awake()
    {
        if (animator == null) animator = GetComponentInChildren<Animator>();
        if (sprite == null) sprite = GetComponentInChildren<SpriteRenderer>();
        if (myCollider == null) myCollider = GetComponent<Collider>();
        if (specials == null || specials.Length == 0) specials = GetComponentsInChildren<PF_Special>();
        if (sprite != null) originalMaterial = sprite.material;

        // Runtime lists and delegates are made here, so a clone never shares its prefab's.
        directionQ = new List<Direction>();
        curWaves = new List<PF_Wave>();
        lastAttackGroup = new List<PF_Block>();

        AttackCommandDelegate = delegate { };
        AttackFrameDelegate = delegate { };
        AttackWithBlocksDelegate = delegate { };
        SpecialAttackDelegate = delegate { };
        SpecialAttackCommandDelegate = delegate { };
        HypeCommandDelegate = delegate { };
        HypeFrameDelegate = delegate { };
        MeterUpdateDelegate = delegate { };
        MovementCompleteDelegate = delegate { };
        MovementBlockedDelegate = MovementBlockedCallback;
        ReceiveInputDelegate = delegate { };
        SpawnDelegate = delegate { };
        SwapCommandDelegate = delegate { };
        SwapFrameDelegate = delegate { };
        TakeHitDelegate = delegate { };
        ScoreHitDelegate = delegate { };
        WavesDelegate = delegate { };
        BarrierFormedDelegate = delegate { };
        SetCellCallback = delegate { };
        SpawnBlockDelegate = null;

        wildChance = baseWildChance;
    }

    protected virtual void Start()
    {
        // The swap cursor marks a cell of the board, so it must not follow the character around.
        if (swapCursor != null)
        {
            swapCursor.transform.parent = null;
        }
    }

    /// <summary>
    /// One frame of the turn, only while the game is PLAYING: timers, input (the Rewired player
    /// for humans, the AI's callback otherwise), the attack wind-up check, then the queued attack,
    /// hype and movement.
    /// </summary>
    protected virtual void Update()
    {
        if (curCell == null || PF_GameplayManager.State != PF_GameplayManager.GameState.PLAYING)
        {
            return;
        }

        UpdateTimers();

        if (IsHuman)
        {
            UpdateInput();
        }
        else
        {
            ReceiveInputDelegate();
            UpdateInputAI();
        }

        if (inWindup && AttackInterruptCheck())
        {
            PF_GameplayManager.CharacterAttackInterrupt(this);
        }

        UpdateStep();
        UpdateAttackQueue();
        UpdateHypeQueue();
        UpdateMovement();

        if (CurState == State.STANDING && moveTarget == null)
        {
            PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.TIME_STANDING_STILL, Time.deltaTime, TeamSlot);
        }
    }

    #endregion

    #region Identity and display text

    public abstract CharacterType GetCharacterType();

    public virtual string GetDisplayName()
    {
        return GetCharacterType().ToString();
    }

    public virtual string GetTraitName()
    {
        switch (GetCharacterType())
        {
            case CharacterType.GANGSTER: return "Special Delivery";
            case CharacterType.LUCHADOR: return "Ring Edge";
            case CharacterType.MAMA: return "Wind Up";
            case CharacterType.MASCOT: return "Crowd Pleaser";
            case CharacterType.ROBOT: return "Shield Core";
            case CharacterType.SCHOOLGIRL: return "Quick Steps";
            case CharacterType.SENSEI: return "Stone Wall";
            case CharacterType.VILLAIN: return "Blight";
        }
        return "";
    }

    public virtual string GetTraitDescription()
    {
        switch (GetCharacterType())
        {
            case CharacterType.GANGSTER: return "New blocks appear right where the old ones were cleared.";
            case CharacterType.LUCHADOR: return "Attacks from next to the line are faster and start one column closer.";
            case CharacterType.MAMA: return "Hold attack to charge a stronger wave.";
            case CharacterType.MASCOT: return "Fills the hype meter a quarter faster.";
            case CharacterType.ROBOT: return "No hype; a shield absorbs one hit instead.";
            case CharacterType.SENSEI: return "Barriers start 2 high and grow to 4.";
            case CharacterType.VILLAIN: return "Big attacks turn an opposing block black.";
        }
        return "";
    }

    public virtual string GetSpecialName()
    {
        switch (GetCharacterType())
        {
            case CharacterType.GANGSTER: return "Double Tap";
            case CharacterType.LUCHADOR: return "Flying Leap";
            case CharacterType.MAMA: return "Shockwave";
            case CharacterType.MASCOT: return "Big Cheer";
            case CharacterType.PSYCHIC: return "Mind Wave";
            case CharacterType.ROBOT: return "Overclock";
            case CharacterType.SCHOOLGIRL: return "Flurry";
            case CharacterType.SENSEI: return "Rising Wall";
            case CharacterType.VILLAIN: return "Harvest";
        }
        return "";
    }

    public virtual string GetSpecialDescription()
    {
        switch (GetCharacterType())
        {
            case CharacterType.GANGSTER: return "Fires two special waves at once.";
            case CharacterType.LUCHADOR: return "Leaps toward the line before striking.";
            case CharacterType.MAMA: return "Clears nearby waves and stuns the opponent.";
            case CharacterType.MASCOT: return "A large wave in the special's colour.";
            case CharacterType.PSYCHIC: return "A wave that covers several rows.";
            case CharacterType.ROBOT: return "Raises the shield; bigger groups keep it up longer.";
            case CharacterType.SCHOOLGIRL: return "A quick series of waves on random rows.";
            case CharacterType.SENSEI: return "A wave that builds barriers on the other side.";
            case CharacterType.VILLAIN: return "Destroys every black block on the other side.";
        }
        return "";
    }

    /// <summary>
    /// The text on the hype meter.
    /// </summary>
    public virtual string GetHypeText()
    {
        return LocalizationManager.GetTranslation("GENERAL_HYPE");
    }

    /// <summary>
    /// What the winner says at the end of a match; every winner says the same plain line.
    /// </summary>
    public string GetWinQuote(CharacterType opponent)
    {
        return "Good match.";
    }

    /// <summary>
    /// Lets a character show one of its own stats in place of a general one.
    /// </summary>
    public virtual PF_StatsManager.StatKey GetStatKeyOverride(PF_StatsManager.StatKey key)
    {
        return key;
    }

    #endregion

    #region Side, team and layers

    /// <summary>
    /// Stores the side, picks the wave and explosion-trigger layers for it and faces the other
    /// side. Needs no cell, so it also serves characters that are never spawned.
    /// </summary>
    public void SetSide(Side side)
    {
        mySide = side;
        waveLayer = LayerMask.NameToLayer(side == Side.LEFT ? "WaveLeft" : "WaveRight");
        // A trigger on this layer crushes the barriers of the other side.
        explosionTriggerLayer = LayerMask.NameToLayer(side == Side.LEFT ? "ExplosionTriggerLeft" : "ExplosionTriggerRight");
        UpdateFacing();
    }

    protected Side OppositeSide()
    {
        return MySide == Side.LEFT ? Side.RIGHT : Side.LEFT;
    }

    public int GetIndexFromSide()
    {
        return MySide == Side.LEFT ? PF_GameplayManager.LEFT : PF_GameplayManager.RIGHT;
    }

    /// <summary>
    /// In a team only the active member drives the HUD and the wild blocks.
    /// </summary>
    public bool IsActivePlayer()
    {
        return team != null && team.GetActiveCharacter() == this;
    }

    /// <summary>
    /// True on the column touching the dividing line.
    /// </summary>
    protected bool NextToLine()
    {
        int line = PF_GameplayManager.Playfield.LinePosition;
        return MySide == Side.LEFT ? posX == line - 1 : posX == line;
    }

    /// <summary>
    /// Called after every move of the dividing line: a character (or its swap selection) left on
    /// the other side is brought back, and the wild chance follows the line.
    /// </summary>
    public void LinePositionUpdated()
    {
        if (curCell == null)
        {
            return;
        }

        PF_Playfield playfield = PF_GameplayManager.Playfield;
        if (moveTarget != null && moveTarget.GetSide() != MySide)
        {
            StopMovement();
        }
        if (curCell.GetSide() != MySide)
        {
            int x = MySide == Side.LEFT ? playfield.LinePosition - 1 : playfield.LinePosition;
            SetCell(playfield.GetCell(Mathf.Clamp(x, 0, playfield.Width - 1), posY));
        }
        if (swapCell != null && swapCell.GetSide() != MySide)
        {
            ForceCancelSwap();
        }

        UpdateWildChance();
    }

    /// <summary>
    /// Adds wildChancePerLostColumn for each column this side has lost from its starting half. Only
    /// the change since the last call is applied, so other changes to WildChance are kept.
    /// </summary>
    public virtual void UpdateWildChance()
    {
        PF_Playfield playfield = PF_GameplayManager.Playfield;
        int ownColumns = MySide == Side.LEFT ? playfield.LinePosition : playfield.Width - playfield.LinePosition;
        float bonus = wildChancePerLostColumn * Mathf.Max(0, playfield.Width / 2 - ownColumns);
        WildChance += bonus - appliedWildBonus;
        appliedWildBonus = bonus;
    }

    #endregion

    #region Input

    /// <summary>
    /// Picks the Rewired player of this slot (player 0 for every slot in debug) and turns its
    /// gameplay map on.
    /// </summary>
    public void InitializeInput(bool debug = false)
    {
        rewiredPlayer = ReInput.players.GetPlayer(debug ? 0 : PlayerSlot);
        PF_InputManager.EnableGameplayInput(rewiredPlayer);
    }

    /// <summary>
    /// Online each machine drives its own character with its local Rewired player 0.
    /// </summary>
    public void InitializeInputNetworked()
    {
        rewiredPlayer = ReInput.players.GetPlayer(0);
        PF_InputManager.EnableGameplayInput(rewiredPlayer);
    }

    /// <summary>
    /// Human input from the Rewired player's "Default" map: the stick or keys give InputDirection,
    /// and the buttons queue an attack, press swap, cancel the swap or queue hype.
    /// </summary>
    protected virtual void UpdateInput()
    {
        float h = rewiredPlayer.GetAxis("Horizontal");
        float v = rewiredPlayer.GetAxis("Vertical");
        Direction d = Direction.NONE;
        if (Mathf.Abs(h) >= Mathf.Abs(v))
        {
            if (h > AXIS_THRESHOLD) d = Direction.RIGHT;
            else if (h < -AXIS_THRESHOLD) d = Direction.LEFT;
        }
        else
        {
            if (v > AXIS_THRESHOLD) d = Direction.UP;
            else if (v < -AXIS_THRESHOLD) d = Direction.DOWN;
        }

        // A fresh press during a step is kept for the next one, so a quick tap is never lost.
        if (d != Direction.NONE && d != InputDirection && moveTarget != null && DirectionQ.Count == 0)
        {
            DirectionQ.Add(d);
        }
        InputDirection = d;

        if (rewiredPlayer.GetButtonDown("Attack"))
        {
            AttackQ = true;
        }

        if (SwapEnabled && rewiredPlayer.GetButtonDown("Swap"))
        {
            swapQ = true;
            Swap();
        }

        if (CancelSwapEnabled && swapCell != null && rewiredPlayer.GetButtonDown("CancelSwap"))
        {
            ForceCancelSwap();
            AudioManager.PlayOneShot(PF_SoundBank.instance.cancelSwap);
        }

        if (rewiredPlayer.GetButtonDown("Hype"))
        {
            SuperQ = true;
        }
    }

    /// <summary>
    /// Extra per-frame input for computer players, after the AI's ReceiveInputDelegate.
    /// </summary>
    public virtual void UpdateInputAI()
    {
    }

    #endregion

    #region Spawning, cells and movement

    /// <summary>
    /// Puts the character on grid cell (x, y) for a new round, with every queue, selection, stun
    /// and hype cleared. The meter carries over.
    /// </summary>
    public virtual void Spawn(Vector2 vect)
    {
        ClearActions();
        EndHype();
        EndStun();
        parryFrame = false;
        CurState = State.STANDING;

        animator.ResetTrigger("Attack");
        animator.ResetTrigger("Special");
        animator.ResetTrigger("Hype");
        animator.ResetTrigger("Hit");
        animator.SetBool("Victory", false);
        animator.SetBool("Defeat", false);
        animator.SetBool("Danger", false);

        SetCell(PF_GameplayManager.Playfield.GetCell((int)vect.x, (int)vect.y));
        UpdateWildChance();
        UpdateFacing();
        PF_UI.UpdateSuperMeter(this);

        SpawnDelegate();
    }

    /// <summary>
    /// Places the cursor on a cell at once: position, coordinates, callbacks, and the wild blocks
    /// of this side take the colour under the cursor. A step in progress is dropped.
    /// </summary>
    public void SetCell(PF_Cell cell)
    {
        curCell = cell;
        posX = cell.xCoord;
        posY = cell.yCoord;
        transform.position = cell.transform.position;

        moveTarget = null;
        blockedDirection = Direction.NONE;
        if (CurState == State.MOVING)
        {
            CurState = State.STANDING;
        }

        SetCellCallback(cell);

        if (IsActivePlayer())
        {
            PF_Playfield.UpdateWildBlocks(this);
        }
    }

    /// <summary>
    /// A cell the cursor may step on: on the board (not a spawner), on this side of the line and
    /// not shut by a barrier. Null is not walkable.
    /// </summary>
    protected bool CanWalkOnCell(PF_Cell cell)
    {
        return cell != null && !cell.spawner && cell.GetSide() == MySide && cell.barrierState != PF_Cell.BarrierState.BLOCKED;
    }

    protected virtual bool CanIMove()
    {
        return CurState == State.STANDING || CurState == State.MOVING || CurState == State.SPECIAL_MOVEMENT;
    }

    /// <summary>
    /// The next step: the AI's (or a buffered) queued direction first, else the held input.
    /// </summary>
    public virtual Direction GetNextQueuedDirection()
    {
        if (DirectionQ.Count > 0)
        {
            Direction d = DirectionQ[0];
            DirectionQ.RemoveAt(0);
            return d;
        }

        return InputDirection;
    }

    /// <summary>
    /// Ends the step in progress (back on the current cell) and drops the queued steps.
    /// </summary>
    protected void StopMovement()
    {
        DirectionQ.Clear();
        if (moveTarget != null)
        {
            moveTarget = null;
            transform.position = curCell.transform.position;
        }
        if (CurState == State.MOVING)
        {
            CurState = State.STANDING;
        }
    }

    /// <summary>
    /// Default answer to a blocked step: the character stops.
    /// </summary>
    protected void MovementBlockedCallback(Direction dir)
    {
        StopMovement();
    }

    /// <summary>
    /// Advances a step in progress at MovementSpeed cells per second; on arrival the cursor takes
    /// the new cell.
    /// </summary>
    private void UpdateStep()
    {
        if (moveTarget == null)
        {
            return;
        }

        moveProgress += Time.deltaTime * MovementSpeed;
        Vector3 from = curCell.transform.position;
        Vector3 to = moveTarget.transform.position;
        if (moveProgress < 1f)
        {
            transform.position = from + (to - from) * moveProgress;
            return;
        }

        SetCell(moveTarget);
        MovementCompleteDelegate();
        if (PF_SoundBank.instance.footsteps.Length > 0)
        {
            AudioManager.PlayOneShot(PF_SoundBank.instance.footsteps[Random.Range(0, PF_SoundBank.instance.footsteps.Length)], true, transform.position, true);
        }
    }

    /// <summary>
    /// Starts the next step when the character may move. A blocked direction is reported once,
    /// and again only after it has been let go.
    /// </summary>
    private void UpdateMovement()
    {
        if (moveTarget != null || !MovementEnabled || Stunned || !CanIMove())
        {
            return;
        }

        Direction d = GetNextQueuedDirection();
        if (d == Direction.NONE)
        {
            blockedDirection = Direction.NONE;
            return;
        }
        if (d == blockedDirection)
        {
            return;
        }

        PF_Cell target = curCell.GetNeighbor((SquareNode.Adjacency)d);
        if (!CanWalkOnCell(target))
        {
            blockedDirection = d;
            MovementBlockedDelegate(d);
            return;
        }

        moveTarget = target;
        moveProgress = 0f;
        lastStep = d;
        CurState = State.MOVING;
    }

    #endregion

    #region Swap

    /// <summary>
    /// Swap press (human button, or the AI directly). The first press selects the block under the
    /// cursor; a press on another cell swaps the two blocks; a press on the selected cell drops the
    /// selection. A SwapCommandDelegate handler may veto by clearing SwapQ.
    /// </summary>
    public virtual void Swap()
    {
        SwapCommandDelegate();

        if (!swapQ)
        {
            return;
        }

        swapQ = false;

        if (!SwapEnabled || Stunned || !(CurState == State.STANDING || CurState == State.MOVING) || !curCell.IsBlockValid())
        {
            return;
        }

        if (swapCell == null || !swapCell.IsBlockValid())
        {
            swapCell = curCell;
            swapCursor.SetCell(swapCell);
            AudioManager.PlayOneShot(PF_SoundBank.instance.blockSelect);
        }
        else if (swapCell == curCell)
        {
            ForceCancelSwap();
            AudioManager.PlayOneShot(PF_SoundBank.instance.cancelSwap);
        }
        else
        {
            PF_Playfield.SwapBlocks(swapCell, curCell);
            SwapFrameDelegate();
            AudioManager.PlayOneShot(PF_SoundBank.instance.blockSwap);
            swapCursor.SetCell(null);
            swapCell = null;
        }
    }

    /// <summary>
    /// Drops the swap selection and hides the swap cursor.
    /// </summary>
    public void ForceCancelSwap()
    {
        swapCell = null;
        if (swapCursor != null)
        {
            swapCursor.SetCell(null);
        }
    }

    #endregion

    #region Attack and specials

    /// <summary>
    /// Starts a queued attack once the character stands still: the group under the cursor must be
    /// valid and at least minAttackSize, and an AttackCommandDelegate handler may veto it.
    /// </summary>
    private void UpdateAttackQueue()
    {
        if (!attackQ || CurState == State.MOVING || inWindup)
        {
            return;
        }

        if (!AttackEnabled || Stunned || CurState != State.STANDING || !curCell.IsBlockValid() || curCell.block.GroupSize < minAttackSize)
        {
            attackQ = false;
            return;
        }

        AttackCommandDelegate();
        if (attackQ)
        {
            StartAttack();
        }
    }

    /// <summary>
    /// Begins the wind-up: a group that pays for a special starts the special ("Special" trigger),
    /// any other the regular attack ("Attack" trigger). The animation's events do the rest.
    /// </summary>
    protected virtual void StartAttack()
    {
        inWindup = true;
        if (IsSpecialCostMet(curCell.block))
        {
            CurState = State.SPECIAL_ATTACK;
            SpecialAttackCommandDelegate();
            animator.SetTrigger("Special");
        }
        else
        {
            CurState = State.ATTACKING;
            animator.SetTrigger("Attack");
        }
    }

    /// <summary>
    /// Animation event at the start of an attack or special.
    /// </summary>
    public virtual void AttackEnter()
    {
        UpdateFacing();
    }

    /// <summary>
    /// During the wind-up: true when the group under the cursor is gone or too small.
    /// </summary>
    protected virtual bool AttackInterruptCheck()
    {
        return !curCell.IsBlockValid() || curCell.block.GroupSize < minAttackSize;
    }

    /// <summary>
    /// Cancels the attack in progress; the character stands again.
    /// </summary>
    public virtual void AttackInterrupt()
    {
        inWindup = false;
        attackQ = false;
        curSpecial = null;
        CurState = State.STANDING;
        animator.ResetTrigger("Attack");
        animator.ResetTrigger("Special");
        animator.SetTrigger("Interrupt");
    }

    /// <summary>
    /// The attack frame (animation event "AttackFrame"). The group under the cursor is spent: as a
    /// special if the attack began as one, otherwise as waves. Opens the parry window.
    /// </summary>
    public virtual void Attack()
    {
        attackQ = false;
        inWindup = false;
        parryFrame = true;

        if (!CurCell.IsBlockValid() || CurCell.block.GroupSize < minAttackSize)
        {
            CurState = State.STANDING;
            return;
        }

        if (PF_GameplayManager.State != PF_GameplayManager.GameState.PLAYING)
        {
            return;
        }

        if (CurState == State.SPECIAL_ATTACK)
        {
            PF_Special special = GetSpecialFor(CurCell.block);
            if (special == null)
            {
                PF_GameplayManager.CharacterAttackInterrupt(this);
                return;
            }

            List<PF_Block> group = CurCell.block.GetBlockGroup();
            SpecialAttackDelegate(group.ToArray());
            for (int i = 0; i < group.Count; i++)
            {
                group[i].DestroyBlock();
            }

            curSpecial = special;
            DoSpecialAttack();
            // For example, gain 0.1, cost 5, 8 blocks and overflow 0.02 give 0.16.
            UpdateSuper(special.meterGain + (group.Count - special.cost) * meterPerSpecialOverflow);
            PF_InputManager.VibeTween(rewiredPlayer, 0.5f, 0, 0.5f);
            PF_UI.AddPopup(TeamSlot, PF_PopupGroup.PopupEvents.SPECIAL_ATTACK);
        }
        else if (CurState == State.ATTACKING)
        {
            DoRegularAttack();
            for (int i = 0; i < lastAttackGroup.Count; i++)
            {
                lastAttackGroup[i].DestroyBlock();
            }
            // For example, meterPerBlock 0.1, minAttackSize 4, 7 blocks and meterPerAttack 0.2 give 0.5.
            UpdateSuper(meterPerBlock * (lastAttackGroup.Count - minAttackSize) + meterPerAttack);
        }
        else
        {
            // An attack that was interrupted or cut short by a hit does nothing at its frame.
            return;
        }

        AttackFrameDelegate();
        AudioManager.PlayOneShot(PF_SoundBank.instance.attack, true, transform.position, true);
    }

    /// <summary>
    /// Animation event at the end of an attack ("AttackExit").
    /// </summary>
    public void AttackCallback()
    {
        if (CurState == State.ATTACKING || CurState == State.SPECIAL_ATTACK)
        {
            CurState = State.STANDING;
        }
    }

    /// <summary>
    /// Animation event at the end of a special ("SpecialExit").
    /// </summary>
    public void SpecialCallback()
    {
        if (CurState == State.SPECIAL_ATTACK || CurState == State.ATTACKING)
        {
            CurState = State.STANDING;
        }
    }

    /// <summary>
    /// Turns the group under the cursor into waves and fires them; the blocks themselves are
    /// destroyed by the caller. Works outside the attack state too.
    /// </summary>
    protected virtual void DoRegularAttack()
    {
        List<PF_Wave> waves;
        lastAttackGroup = CurCell.block.GetBlockGroupGenerateWaves(out waves, GetWavePrefab());
        float speed = AttackSpeed(PF_Playfield.GetHeightOfBlockGroup(lastAttackGroup));

        // The waves come out in the same order as the blocks of the group.
        for (int i = 0; i < waves.Count; i++)
        {
            waves[i].FireWave(this, lastAttackGroup[i].cell, speed, waves.Count);
        }

        AttackWithBlocksDelegate(lastAttackGroup.ToArray());
        WavesDelegate(waves.ToArray());
    }

    /// <summary>
    /// Fires the special the attack matched, or the first special when none was matched.
    /// </summary>
    protected virtual void DoSpecialAttack()
    {
        PF_Special special = curSpecial != null ? curSpecial : (specials.Length > 0 ? specials[0] : null);
        curSpecial = null;
        // Overrides of Attack that spend the group themselves end the wind-up here.
        inWindup = false;
        if (special != null)
        {
            special.Fire(this);
        }
    }

    /// <summary>
    /// Wave speed for a group of the given height, from the wave prefab's range: a group of
    /// maxSpeedSize rows or fewer gets maxMovementSpeed, one of minSpeedSize rows or more gets
    /// minMovementSpeed. Scaled by SpeedMod.
    /// </summary>
    public virtual float AttackSpeed(int groupHeight)
    {
        PF_Wave w = GetWavePrefab().GetComponent<PF_Wave>();
        float t = Mathf.Clamp01((float)(groupHeight - w.maxSpeedSize) / Mathf.Max(1, w.minSpeedSize - w.maxSpeedSize));
        return Mathf.Lerp(w.maxMovementSpeed, w.minMovementSpeed, t) * SpeedMod;
    }

    public virtual GameObject GetWavePrefab()
    {
        return wavePrefab;
    }

    /// <summary>
    /// True when the block's group pays for one of the specials (matching colour, at least its
    /// cost in blocks).
    /// </summary>
    public bool IsSpecialCostMet(PF_Block b)
    {
        return GetSpecialFor(b) != null;
    }

    private PF_Special GetSpecialFor(PF_Block b)
    {
        if (specials == null)
        {
            return null;
        }

        for (int i = 0; i < specials.Length; i++)
        {
            if (b.ColorEquals(specials[i].color) && b.GroupSize >= specials[i].cost)
            {
                return specials[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The parry window opened at the attack frame lasts one physics step, as a wave's does.
    /// </summary>
    private IEnumerator ExitParryFrame()
    {
        yield return new WaitForSeconds(Time.fixedDeltaTime);
        parryFrame = false;
    }

    /// <summary>
    /// A wave broke on this character's parry (or its own wave parried one).
    /// </summary>
    public void WaveParried()
    {
        PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.WAVES_PARRIED, 1, TeamSlot);
        PF_UI.AddPopup(TeamSlot, PF_PopupGroup.PopupEvents.PARRY);
        Instantiate(PF_GameplayManager.instance.parryEffect, transform.position, Quaternion.identity);
        Instantiate(PF_GameplayManager.instance.parryHighlight).GetComponent<PF_ParryHighlight>().Setup(this);
    }

    /// <summary>
    /// Generic animation-event hook ("CharacterAction"); characters give the index a meaning.
    /// </summary>
    public virtual void CharacterAnimationAction(int index = 0)
    {
    }

    /// <summary>
    /// Instantiates an effect on the character's sprite and returns it.
    /// </summary>
    public GameObject AddEffect(GameObject prefab)
    {
        GameObject effect = Instantiate(prefab, sprite.transform);
        effect.transform.localPosition = Vector3.zero;
        return effect;
    }

    #endregion

    #region Meter and hype

    /// <summary>
    /// Adds to the meter (0 to 1). Gains while hyped are ignored. Reaching full announces hype.
    /// </summary>
    public virtual void UpdateSuper(float amount)
    {
        if (isHype)
        {
            return;
        }

        SetSuper(superMeter + amount);
    }

    public void SetSuper(float value)
    {
        bool wasReady = SuperReady;
        superMeter = Mathf.Clamp01(value);

        PF_UI.UpdateSuperMeter(this);
        MeterUpdateDelegate();

        if (!wasReady && SuperReady)
        {
            PF_GameplayManager.CharacterHypeReady(this);
        }
    }

    /// <summary>
    /// Hype time left over its length, 0 when not hyped.
    /// </summary>
    public float SuperTimerNorm()
    {
        return isHype ? Mathf.Clamp01(hypeTimer / hypeDuration) : 0f;
    }

    /// <summary>
    /// Starts a queued hype (human "Hype" button or the AI's SuperQ) when the meter is full and the
    /// character stands.
    /// </summary>
    private void UpdateHypeQueue()
    {
        if (!SuperQ)
        {
            return;
        }

        if (!HypeEnabled || !SuperReady || isHype)
        {
            SuperQ = false;
            return;
        }

        if (CurState != State.STANDING || Stunned)
        {
            return;
        }

        SuperQ = false;
        CurState = State.HYPE;
        HypeCommandDelegate();
        animator.SetTrigger("Hype");
    }

    /// <summary>
    /// Animation event at the start of the hype animation.
    /// </summary>
    public void SuperEnter()
    {
        CurState = State.HYPE;
    }

    /// <summary>
    /// Animation event where hype switches on: the timer and the hype immunity start, and the
    /// hype lines, popup and HypeFrameDelegate go out.
    /// </summary>
    public virtual void SuperFrame()
    {
        isHype = true;
        hypeTimer = hypeDuration;
        hypeImmuneTimer = hypeImmuneDuration;

        PF_Playfield.EnableHypeLines(TeamSlot, true);
        PF_UI.AddPopup(TeamSlot, PF_PopupGroup.PopupEvents.HYPE);
        HypeFrameDelegate();
        PF_UI.UpdateSuperMeter(this);
    }

    /// <summary>
    /// Animation event at the end of the hype animation.
    /// </summary>
    public void SuperCallback()
    {
        if (CurState == State.HYPE)
        {
            CurState = State.STANDING;
        }
    }

    /// <summary>
    /// Hype runs out: the meter empties and the team may turn its hype lines off.
    /// </summary>
    private void EndHype()
    {
        hypeImmuneTimer = 0f;
        if (!isHype)
        {
            return;
        }

        isHype = false;
        hypeTimer = 0f;
        superMeter = 0f;
        Team.PlayerHypeEnded(PlayerSlot);
        PF_UI.UpdateSuperMeter(this);
        MeterUpdateDelegate();
    }

    #endregion

    #region Hits, stun, immunity and the end of a round

    /// <summary>
    /// A wave reached the character. Returns false when the hit does not land (immune).
    /// </summary>
    public virtual bool TakeHit()
    {
        if (IsImmune())
        {
            return false;
        }

        inWindup = false;
        attackQ = false;
        SuperQ = false;
        StopMovement();
        CurState = State.HIT;
        animator.SetTrigger("Hit");
        AudioManager.PlayOneShot(PF_SoundBank.instance.takeHit, true, transform.position, true);
        TakeHitDelegate();
        return true;
    }

    /// <summary>
    /// Animation event at the start of the hit animation.
    /// </summary>
    public void HitEnter()
    {
        CurState = State.HIT;
    }

    /// <summary>
    /// Animation event at the end of the hit animation ("HitExit").
    /// </summary>
    public void HitCallback()
    {
        if (CurState == State.HIT)
        {
            CurState = State.STANDING;
        }
    }

    /// <summary>
    /// Played on every member of a team that was hit: a rumble.
    /// </summary>
    public void HitEffect()
    {
        PF_InputManager.VibeTween(rewiredPlayer, 0.6f, 0f, 0.4f);
    }

    /// <summary>
    /// This character's wave landed a hit.
    /// </summary>
    public void ScoreHit()
    {
        ScoreHitDelegate();
    }

    /// <summary>
    /// Second wind, the second after a hit, and the start of hype keep hits from landing.
    /// </summary>
    public virtual bool IsImmune()
    {
        return Team.IsImmune() || Team.InMercyState() || hypeImmuneTimer > 0f;
    }

    /// <summary>
    /// No moving, attacking, swapping or hype for the duration; a longer stun wins.
    /// </summary>
    public virtual void Stun(float duration)
    {
        stunTimer = Mathf.Max(stunTimer, duration);
        StopMovement();
        if (stunEffect == null)
        {
            stunEffect = AddEffect(PF_GameplayManager.instance.stunEffectPrefab);
        }
    }

    private void EndStun()
    {
        stunTimer = 0f;
        if (stunEffect != null)
        {
            Destroy(stunEffect);
            stunEffect = null;
        }
    }

    private void UpdateTimers()
    {
        if (stunTimer > 0f)
        {
            stunTimer -= Time.deltaTime;
            if (stunTimer <= 0f)
            {
                EndStun();
            }
        }

        if (hypeImmuneTimer > 0f)
        {
            hypeImmuneTimer -= Time.deltaTime;
        }

        if (isHype)
        {
            hypeTimer -= Time.deltaTime;
            if (hypeTimer <= 0f)
            {
                EndHype();
            }
            else
            {
                PF_UI.UpdateSuperMeter(this);
            }
        }
    }

    public virtual void Victory()
    {
        ClearActions();
        EndHype();
        EndStun();
        CurState = State.VICTORY;
        animator.SetBool("Victory", true);
    }

    public virtual void Defeat(bool timeup = false)
    {
        ClearActions();
        EndHype();
        EndStun();
        CurState = State.DEFEAT;
        animator.SetBool("Defeat", true);
    }

    /// <summary>
    /// End of the game: the character stops until a mode enables it again.
    /// </summary>
    public void Deactivate()
    {
        ClearActions();
        EndHype();
        EndStun();
        enabled = false;
    }

    public void EnterDangerZone()
    {
        animator.SetBool("Danger", true);
    }

    public void ExitDangerZone()
    {
        animator.SetBool("Danger", false);
    }

    /// <summary>
    /// The team's second wind makes it immune; the sprite shows it.
    /// </summary>
    public void EnterSecondWind()
    {
        sprite.material = invincibleMaterial;
    }

    public void ExitSecondWind()
    {
        sprite.material = OriginalMaterial;
    }

    private void ClearActions()
    {
        attackQ = false;
        swapQ = false;
        SuperQ = false;
        inWindup = false;
        curSpecial = null;
        InputDirection = Direction.NONE;
        blockedDirection = Direction.NONE;
        StopMovement();
        ForceCancelSwap();
    }

    #endregion

    #region Blocks, facing and stats

    /// <summary>
    /// Blocks on this side drop into place at once unless a character slows them.
    /// </summary>
    public virtual bool ShouldBlocksFallInstant()
    {
        return true;
    }

    /// <summary>
    /// Faces the other side. The art faces left, so facing right flips it.
    /// </summary>
    public void UpdateFacing()
    {
        if (MySide == Side.LEFT)
        {
            SetFacingRight();
        }
        else
        {
            SetFacingLeft();
        }
    }

    public void SetFacingLeft()
    {
        sprite.flipX = false;
    }

    public void SetFacingRight()
    {
        sprite.flipX = true;
    }

    /// <summary>
    /// Called once per game by PF_StatsManager.Setup: attacks, specials, hype, swaps and sideways
    /// steps are counted under this team's slot.
    /// </summary>
    public void RegisterStatsHandlers()
    {
        AttackWithBlocksDelegate += delegate (PF_Block[] b) { PF_StatsManager.AttackWithBlocks(b, TeamSlot); };
        SpecialAttackDelegate += delegate (PF_Block[] b) { PF_StatsManager.SpecialAttackWithBlocks(b, TeamSlot); };
        HypeFrameDelegate += delegate { PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.HYPE_ACTIVATED, 1, TeamSlot); };
        SwapFrameDelegate += delegate { PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.SWAPS, 1, TeamSlot); };
        MovementCompleteDelegate += delegate
        {
            if (lastStep == Direction.LEFT || lastStep == Direction.RIGHT)
            {
                PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.GROUND_COVERED, 1, TeamSlot);
            }
        };
    }

    #endregion
}
