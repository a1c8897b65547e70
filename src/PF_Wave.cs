/*
 * A wave that travels across a grid playfield along x, one cell at a time, and settles what
 * happens when it meets characters, barriers, walls or other waves. FireWave stores the group size
 * and calls Setup, which picks a direction from the owner's side, registers the wave with its
 * owner and PF_GameplayManager, and opens a one-step parry window. UpdateWave is not a Unity
 * message, so a caller must drive it each frame; it moves the wave and flags any crash for
 * recomputation. OnTriggerEnter chooses the outcome by layer, and crashing pairs shrink each
 * other's meshRoot by relative power until a scale of zero destroys one. DestroyWave hands the
 * object to Factory, and OnFactoryDestroy and OnDestroy clear its links and registrations.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PF_Wave : SquareNode
{

    #region Inspector Fields

    /// <summary>
    /// Units per second along x, multiplied by Time.deltaTime in UpdateWave; a wave boost
    /// overwrites it across a linked group.
    /// </summary>
    public float curMovementSpeed;
    public float maxMovementSpeed = 6f;
    public float minMovementSpeed = 2f;
    /// <summary>
    /// Speed given at fire time, set together with curMovementSpeed; a boost changes only
    /// curMovementSpeed.
    /// </summary>
    protected float setMovementSpeed;
    protected float accelerationDelay = 0.5f;
    public int maxSpeedSize = 1;
    public int minSpeedSize = 6;
    public Transform[] meshes;
    /// <summary>
    /// Its localScale.x is the wave's remaining size during a crash, and Setup rotates it to face
    /// the direction of travel.
    /// </summary>
    public Transform meshRoot;
    public GameObject barrierPrefab;

    #endregion

    #region Private/Protected Fields

    //Size of the group of waves that this wave is traveling with
    protected int waveGroupSize;

    /// <summary>
    /// The character that fired the wave; its side, team, layer and barrier settings drive every
    /// collision branch.
    /// </summary>
    protected PF_Character owner;
    protected Direction direction;

    /// <summary>
    /// Opposing wave this one is crashing with; SetCrashWave keeps the link mutual.
    /// </summary>
    private PF_Wave crashingWave;
    /// <summary>
    /// Set by each UpdateWave and cleared in UpdateCrashing, so a pair's crash is computed once per
    /// pass even though each side can recurse into the other.
    /// </summary>
    public bool crashNeedsUpdating = false;

    /// <summary>
    /// Barrier layers this wave adds in GrowBarrier.
    /// </summary>
    private int waveSize = 1;

    //For Effects
    public GameObject destructionPrefab;
    public GameObject crashPrefab;
    public GameObject parryPrefab;

    //Sounds
    public AudioClip crashSound;
    private AudioSource myAudio;

    /// <summary>
    /// Mesh x scale at the start of the current crash; UpdateCrashing lerps between this and
    /// endingCrashScale.
    /// </summary>
    private float startingCrashScale;
    private float endingCrashScale;
    /// <summary>
    /// Forward gap at which the crash lerp starts, 1 minus the difference between the two waves'
    /// starting scales.
    /// </summary>
    private float startingCrashDist;

    //Used for figuring out if we need to move to another cell
    protected float distanceTravelled;

    /// <summary>
    /// A negative power never shrinks in a crash; otherwise the partner's power over this power
    /// sets how much mesh is lost.
    /// </summary>
    public float power = 1f;
    /// <summary>
    /// True for one fixed timestep after Setup; an opposing wave in this state can parry this one.
    /// </summary>
    private bool parryFrame;
    private bool canBeParried = true;

    //A delegate that will get called upon starting a crash, containing the wave 
    public WaveDelegate StartCrashCallback;
    /// <summary>
    /// Invoked with this wave and the character after PF_GameplayManager.CharacterHit; cleared when
    /// the wave is destroyed.
    /// </summary>
    public CharacterDelegate HitCharacterCallback;

    private GameObject crashEffect;
    #endregion

    #region Accessors

    public PF_Character Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    public Direction GetDirection
    {
        get { return direction; }
    }

    public PF_Wave CrashingWave
    {
        get { return crashingWave; }
    }

    public AudioSource MyAudio
    {
        get { return myAudio; }
    }

    public bool ParryFrame
    {
        get { return parryFrame; }
        set { parryFrame = value; }
    }

    public bool CanBeParried
    {
        get { return canBeParried; }
        set { canBeParried = value; }
    }

    /// <summary>
    /// True only while a partner exists and UpdateWave has moved this wave since its crash was last
    /// computed.
    /// </summary>
    public bool NeedsToUpdateCrash()
    {
        return crashingWave != null && crashNeedsUpdating;
    }

    public int WaveSize
    {
        get { return waveSize; }
        set { waveSize = value; }
    }

    #endregion

    #region Unity Functions

    private float acceleration;

    /// <summary>
    /// Runs the SquareNode setup first, then caches the AudioSource that Setup and DestroyWave
    /// need.
    /// </summary>
    private void Awake()
    {
        base.Awake();

        myAudio = GetComponent<AudioSource>();
    }

    protected void Start()
    {
        // Falls back to the sound bank clip when none was assigned in the inspector.
        if (explosionSound == null)
        {
            explosionSound = PF_SoundBank.instance.waveExplosion;
        }
    }

    /// <summary>
    /// Cells are one unit wide. Example: speed 4 and deltaTime 0.02 give a step of 0.08; after 13
    /// calls distanceTravelled is 1.04, so xCoord moves one cell and 0.04 carries over.
    /// </summary>
    virtual public void UpdateWave()
    {
        //Moving the wave down the field
        Vector3 newPosition = transform.position;
        float step = curMovementSpeed * Time.deltaTime;

        // Direction values are -1 and +1, so the cast gives the signed step.
        newPosition.x += step * (int)direction;
        distanceTravelled += step;

        //If we've moved to another cell, set the appropriate pointers
        if (distanceTravelled >= 1)
        {
            // Subtracting instead of zeroing keeps the overshoot; a step over one cell is caught
            // up over later calls, one cell per call.
            distanceTravelled--;
            xCoord += (int)direction;
        }

        transform.position = newPosition;

        // Tells UpdateCrashing this wave's position changed.
        crashNeedsUpdating = true;
    }


    /// <summary>
    /// Closes the parry window one fixed timestep after Setup opens it.
    /// </summary>
    protected IEnumerator ExitParryFrame()
    {
        yield return new WaitForSeconds(Time.fixedDeltaTime);
        ParryFrame = false;
    }

    /// <summary>
    /// Passing null only drops the partner and leaves the scale range as it was. A chained crash
    /// starts from the previous ending scale instead of the current mesh scale.
    /// </summary>
    public void SetCrashWave(PF_Wave wave)
    {
        PF_Wave oldCrashing = crashingWave;
        crashingWave = wave;
        if (wave != null)
        {
            if (oldCrashing != null)
            {
                startingCrashScale = endingCrashScale;
            }
            else
            {
                startingCrashScale = meshRoot.localScale.x;
            }

            if (power < 0)
            {
                endingCrashScale = startingCrashScale;
            }
            //If we have finite power, and they are strictly larger
            else if (power > wave.power && wave.power >= 0)
            {
                // Example: power 3 against 1, starting at scale 1, ends at 1 - 1/3, about 0.67.
                endingCrashScale = startingCrashScale - (wave.power / power);
            }
            else
            {
                // An equal or stronger partner, or one with negative power, drives the scale to 0,
                // which destroys the wave through SetMeshScale.
                endingCrashScale = 0;
            }

            StartCrashEffect();
            // The partner links back only if it isn't already linked to this wave, which stops the
            // mutual recursion after one step.
            if (crashingWave.crashingWave != this)
            {
                crashingWave.SetCrashWave(this);
            }

            // Read after the partner's SetCrashWave has set its starting scale; two fresh waves at
            // scale 1 give a distance of 1.
            startingCrashDist = 1 - Mathf.Abs(startingCrashScale - crashingWave.startingCrashScale);
        }
    }

    /// <summary>
    /// dist is the signed gap to the partner along this wave's travel. t maps a gap of -1 to 0 and
    /// a gap of startingCrashDist to 1; with startingCrashDist 1, a gap of 0 gives t 0.5, halfway
    /// between the ending and starting scales. Mathf.Lerp clamps t.
    /// </summary>
    public void UpdateCrashing()
    {
        float dist = (crashingWave.transform.position - transform.position).x;
        if (direction == Direction.LEFT)
        {
            dist *= -1;
        }

        float t = (dist + 1) / (startingCrashDist + 1);
        float newScale = Mathf.Lerp(endingCrashScale, startingCrashScale, t);

        // Cleared before recursing, so the partner's call does not recurse back into this one.
        crashNeedsUpdating = false;
        if (crashingWave.NeedsToUpdateCrash())
        {
            crashingWave.UpdateCrashing();
        }

        // A deactivated partner has been returned to Factory, so the link is released.
        if (!crashingWave.gameObject.activeSelf)
        {
            SetCrashWave(null);
        }

        // The mesh only ever shrinks during a crash; a new scale of 0 or less destroys the wave as
        // crashed.
        if (newScale < meshRoot.localScale.x)
        {
            SetMeshScale(newScale);
        }
    }

    #endregion

    /// <summary>
    /// Snaps to the cell at ground height and copies its grid coordinates.
    /// </summary>
    public void SetCell(PF_Cell cell)
    {
        Vector3 newPos = cell.transform.position;

        newPos.y = 0;

        transform.position = newPos;
        xCoord = cell.xCoord;
        yCoord = cell.yCoord;
    }

    /// <summary>
    /// Squashes the mesh to 0.1 in y, rises to 1.3 over 75% of duration, then settles to 1.
    /// Example: duration 0.4 gives 0.3 and 0.1 seconds after the delay.
    /// </summary>
    public void DoScaleAnimation(float duration, float delay)
    {
        meshRoot.localScale = new Vector3(1, .1f, 1);

        Sequence s = DOTween.Sequence();
        s.AppendInterval(delay);
        s.Append(meshRoot.DOScaleY(1.3f, duration * .75f).SetEase(Ease.OutQuad));
        s.Append(meshRoot.DOScaleY(1, duration * .25f));
        s.Play();
    }

    /// <summary>
    /// Places the wave on the cell at ground height. Unlike SetCell, it does not change xCoord and
    /// yCoord.
    /// </summary>
    virtual public void FireWave(PF_Character c, PF_Cell cell, float speed, int groupSize = 0)
    {
        waveGroupSize = groupSize;
        // waveGroupSize must be stored first, because Setup reads it to scale volume.
        Setup(c);

        Vector3 newPos = cell.transform.position;
        newPos.y = 0;

        //Positioning
        transform.position = newPos;
        curMovementSpeed = setMovementSpeed = speed;

    }

    /// <summary>
    /// Same as the other FireWave but keeps the current position.
    /// </summary>
    virtual public void FireWave(PF_Character c, float speed, int groupSize = 0)
    {
        waveGroupSize = groupSize;
        Setup(c);

        curMovementSpeed = setMovementSpeed = speed;
    }

    /// <summary>
    /// A LEFT-side owner sends waves right with the mesh turned 180 degrees; a RIGHT-side owner
    /// sends them left.
    /// </summary>
    virtual public void Setup(PF_Character c)
    {
        owner = c;
        if (owner.MySide == PF_Character.Side.LEFT)
        {
            direction = Direction.RIGHT;
            meshRoot.localRotation = Quaternion.Euler(0, 180f, 0);
        }
        if (owner.MySide == PF_Character.Side.RIGHT)
        {
            direction = Direction.LEFT;
            meshRoot.localRotation = Quaternion.identity;
        }

        // The owner's wave layer is what OnTriggerEnter compares to tell teammates from opposing
        // waves.
        PhysicsUtility.SetLayerRecursively(gameObject, owner.WaveLayer);

        owner.CurWaves.Add(this);
        PF_GameplayManager.AddWave(this);
        ParryFrame = true;
        StartCoroutine(ExitParryFrame());


        distanceTravelled = 0;

        if (waveMovementSound == null)
        {
            waveMovementSound = PF_SoundBank.instance.waveMovementSound;
        }

        myAudio.volume = AudioManager.SfxVolume;

        // Large groups are quieter: a group of 6 plays at a third of the SFX volume, while groups
        // of 2 or fewer play at full volume.
        if (waveGroupSize > 2)
        {
            myAudio.volume /= waveGroupSize / 2f;
        }

        myAudio.clip = waveMovementSound;
        myAudio.Play();

        // Only waves fired by a human owner count toward the stat.
        if (owner.IsHuman) PF_UnlockManager.AddToStat("WAVES_SENT", 1);
    }

    #region Crashing

    /// <summary>
    /// The effect instance comes from Factory, so its particles are cleared before playing to drop
    /// any left over. The bank's waveCrash clip plays when no crashSound is set.
    /// </summary>
    private void StartCrashEffect()
    {
        if (crashPrefab != null)
        {
            crashEffect = Factory.Instantiate(crashPrefab, transform.position, meshRoot.rotation);

            crashEffect.GetComponent<TimedActivation>().enabled = true;

            ParticleSystem[] effects = crashEffect.GetComponentsInChildren<ParticleSystem>();

            for (int i = 0; i < effects.Length; i++)
            {
                effects[i].Clear();
                effects[i].Play();
            }
        }

        if (crashSound != null)
        {
            AudioManager.PlayOneShot(crashSound, true, transform.position, true);
        }
        else
        {
            AudioManager.PlayOneShot(PF_SoundBank.instance.waveCrash, true, transform.position, true);
        }
    }

    /// <summary>
    /// Parents the effect under the Factory cache for its prefab and stops its particles.
    /// </summary>
    private void StopCrashEffect()
    {
        if (crashEffect == null) return;
        crashEffect.transform.parent = Factory.GetCacheFromPrefab(crashPrefab).transform;
       ParticleSystem[] effects = crashEffect.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem effect in effects)
        {
            effect.Stop();
        }

    }

    #endregion


    #region Collisions

    /// <summary>
    /// Only logs; gameplay outcomes are handled in OnTriggerEnter.
    /// </summary>
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.layer == gameObject.layer)
        {
            Debug.Log("WAVE CRASH!!!");
        }
    }

    /// <summary>
    /// Links the pair before notifying the callback, so the callback sees an active crash.
    /// </summary>
    private void StartCrash(PF_Wave otherWave)
    {
        SetCrashWave(otherWave);
        if (StartCrashCallback != null)
        {
            StartCrashCallback(otherWave);
        }
    }

    /// <summary>
    /// Branches in order: characters, then barriers and walls, then opposing waves, then same-team
    /// waves.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        int layer = other.gameObject.layer;

        //If we hit a character
        if (layer == LayerMask.NameToLayer("Character"))
        {
            PF_Character c = other.GetComponent<PF_Character>();

            //Make sure we don't hit our teammates
            if (c.Team != owner.Team)
            {
                // A character already HIT or in its parry state parries instead. Either way an
                // enemy contact explodes the wave.
                if (c.CurState != PF_Character.State.HIT && !c.InParryState)
                {
                    PF_GameplayManager.CharacterHit(c, owner);
                    if (HitCharacterCallback != null)
                    {
                        HitCharacterCallback(this, c);
                    }
                }
                else
                {
                    Debug.Log("Perfect parry!");
                    c.WaveParried();
                }

                DestroyWave(true);
            }
        }

        //Barriers
        else if (layer == LayerMask.NameToLayer("Barrier")
        || (layer == LayerMask.NameToLayer("WallLeft") && owner.MySide == PF_Character.Side.RIGHT)
        || (layer == LayerMask.NameToLayer("WallRight") && owner.MySide == PF_Character.Side.LEFT))
        {
            //If we have a barrier_maker
            if (owner.BarriersEnabled)
            {
                //Grow or create barrier
                PF_Barrier barrier = other.gameObject.GetComponent<PF_Barrier>();
                // A full barrier falls through to CreateBarrier, which searches back for space.
                if (barrier != null)
                {
                    if (barrier.Height < barrier.maxHeight)
                    {
                        GrowBarrier( barrier );
                        return;
                    }
                }

                // Walls only count for the wall behind the opposing side, chosen by the owner's
                // side in the condition above.
                CreateBarrier();
            }
            else //We destroy the wave without affecting the barrier
            {
                DestroyWave();
            }
        }

        //Oppositional Waves
        else if (layer == PF_GameplayManager.GetOppositeWavelayer(gameObject.layer))
        {
            PF_Wave w = other.gameObject.GetComponent<PF_Wave>();

            // If the other wave is still in its parry frame and this one isn't, this wave is
            // parried when allowed; otherwise the other wave is destroyed.
            if (w.parryFrame && !parryFrame)
            {
                if (canBeParried)
                {
                    PF_GameplayManager.Mode.WaveParried(this);

                    w.owner.WaveParried();
                    DestroyWave(true, true, parryPrefab);
                }
                else
                {
                    w.DestroyWave(true, true);
                }
            }

            //If we are neither destroying w, nor it is destroying us
            else if (w.parryFrame == parryFrame && crashingWave == null && w.crashingWave != this)
            {
                // Both triggers fire. The first starts a mutual crash, and the second then finds
                // crashingWave set and skips.
                StartCrash(w);
            }
        }
        else if (layer == gameObject.layer)
        {
            // Same layer means a teammate wave.
            PF_Wave w = other.gameObject.GetComponent<PF_Wave>();

            //If we're not neighbors yet and our speeds are different
            if (!IsNeighbor(w) && (Mathf.Abs(curMovementSpeed - w.curMovementSpeed) > 0.05f))
            {
                // The new speed is the average, so speeds 4 and 2 become 3.
                Debug.Log("WAVE BOOST!");

                //Save new speed
                float newSpeed = (w.curMovementSpeed + curMovementSpeed) / 2;

                Vector3 diffDir = w.transform.position - transform.position;

                // Only the wave behind, with the other ahead in its travel direction, makes the
                // link; the wave ahead returns without changing speed.
                if (diffDir.x > 0 && direction == Direction.RIGHT)
                {
                    //Congratulations, we're now neighbors
                    ConnectNode(w, Adjacency.EAST);
                }
                else if (diffDir.x < 0 && direction == Direction.LEFT)
                {
                    ConnectNode(w, Adjacency.WEST);
                }
                //Don't alter speed if nothing happens
                else
                {
                    return;
                }

                //Alter our speed as long as it's not already the same
                if (curMovementSpeed != w.curMovementSpeed)
                {
                    // The spread starts at w and reaches waves through its neighbor links.
                    w.SetSpeedForWaveGroup(newSpeed);
                }
            }
        }
    }
    #endregion

    #region Formation

    /// <summary>
    /// Adds waveSize layers when there is room and logs them for the owner's team. The wave is
    /// destroyed either way.
    /// </summary>
    public void GrowBarrier( PF_Barrier b )
    {
        if ( b.Height < b.maxHeight )
        {
            b.SetSize( b.Height + waveSize );
            PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.BARRIER_LAYERS_FORMED, waveSize, owner.TeamSlot);
        }

        DestroyWave();
    }

    /// <summary>
    /// Same as GrowBarrier, but grows by PF_Barrier's tick step while logging waveSize layers.
    /// </summary>
    public void GrowBarrierTicks(PF_Barrier b)
    {
        if (b.Height < b.maxHeight)
        {
            b.GrowByTicks();
            PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.BARRIER_LAYERS_FORMED, waveSize, owner.TeamSlot);
        }

        DestroyWave();
    }

    /// <summary>
    /// Outside the playfield there is no cell, so it returns without building and without
    /// destroying the wave.
    /// </summary>
    private void CreateBarrier()
    {
        PF_Cell targetCell = PF_GameplayManager.Playfield.GetCell(transform.position);

        if (targetCell == null)
        {
            Debug.Log("Wave escaped the field!");
            return;
        }

        CreateBarrierRecursor( targetCell );
    }

    /// <summary>
    /// Right-moving waves build only at or past the line and left-moving ones only before it.
    /// Example: with LinePosition 5, right-movers build at x 5 and up and left-movers at x 4 and
    /// below; a wave on the wrong side is destroyed.
    /// </summary>
    private void CreateBarrierRecursor(PF_Cell targetCell)
    {
        //Spawn a barrier (We've arrived at an open cell)
        if (targetCell.curBarrier == null)
        {
            if (direction == Direction.RIGHT)
            {
                if (targetCell.xCoord - PF_GameplayManager.Playfield.LinePosition < 0)
                {
                    DestroyWave();
                    return;
                }
            }
            else if (targetCell.xCoord - PF_GameplayManager.Playfield.LinePosition >= 0)
            {
                DestroyWave();
                return;
            }

            // The barrier starts at the owner's starting height, which is also the layer count
            // logged.
            PF_Barrier barrier = Factory.Instantiate(barrierPrefab).GetComponent<PF_Barrier>();
            barrier.CreateBarrier(targetCell, owner.StartingBarrierHeight);
            PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.BARRIER_LAYERS_FORMED, owner.StartingBarrierHeight, owner.TeamSlot);

            // The cap comes from the owner and is set after the barrier is created.
            barrier.maxHeight = owner.MaxBarrierHeight;

            DestroyWave();
            owner.BarrierFormedDelegate?.Invoke();
        }
        else //This cell is already walled
        {
            if (targetCell.curBarrier.Height < targetCell.curBarrier.maxHeight)
            {
                GrowBarrier( targetCell.curBarrier );
            }
            else
            {
                // A full barrier sends the search one cell back against travel; a right-mover
                // blocked at x 8 tries x 7.
                CreateBarrierRecursor(PF_GameplayManager.Playfield.GetCell(targetCell.xCoord - (int)direction, targetCell.yCoord));
            }
        }
    }

    /// <summary>
    /// Breadth-first walk that uses the list as a queue. A wave is queued only when its speed
    /// actually changes, so each wave is visited at most once per call and the loop ends.
    /// </summary>
    private void SetSpeedForWaveGroup(float speed)
    {
        List<PF_Wave> waves = new List<PF_Wave>();

        waves.Add(this);

        while (waves.Count > 0)
        {
            if (waves[0].neighbors != null)
            {
                for (int i = 0; i < waves[0].neighbors.Length; i++)
                {
                    if (waves[0].neighbors[i] != null)
                    {
                        PF_Wave currentWave = waves[0].neighbors[i].GetComponent<PF_Wave>();

                        //Skip any waves that are already the right speed
                        if (currentWave.curMovementSpeed != speed)
                        {
                            currentWave.curMovementSpeed = speed;
                            waves.Add(currentWave);
                        }
                    }
                }
            }

            waves.RemoveAt(0);
        }
    }


    #endregion

    #region Destruction

    /// <summary>
    /// Zero or less counts as destruction by crash. Otherwise the mesh keeps its trailing edge at
    /// -0.5 and loses length from the front; scale 0.5 moving right centres it at -0.25, spanning
    /// -0.5 to 0.
    /// </summary>
    public void SetMeshScale(float scale)
    {
        if (scale <= 0)
        {
            DestroyWave(false, true);
            return;
        }

        Vector3 newScale = meshRoot.localScale;
        newScale.x = scale;
        meshRoot.localScale = newScale;

        //Readjusting the position so it doesn't go both ways
        float newX = (1 - scale) / 2;
        Vector3 newPos = meshRoot.localPosition;

        if (direction == Direction.RIGHT)
        {
            newPos.x = -newX;
        }
        else
        {
            newPos.x = newX;
        }

        meshRoot.localPosition = newPos;


        // The box collider is set to 90% of the mesh width and recentred on the mesh.
        Vector3 newColliderSize = GetComponent<Collider>().bounds.size;
        Vector3 newColliderCenter = ((BoxCollider)GetComponent<Collider>()).center;
        newColliderSize.x = scale * 0.9f;
        newColliderCenter.x = meshRoot.localPosition.x;
        ((BoxCollider)GetComponent<Collider>()).size = newColliderSize;
        ((BoxCollider)GetComponent<Collider>()).center = newColliderCenter;
    }


    /// <summary>
    /// An explosion spawns the override effect or destructionPrefab and the explosion sound. A
    /// crash is reported to the game mode before the object goes back to Factory.
    /// </summary>
    public void DestroyWave(bool explode = false, bool destroyedByCrash = false, GameObject overrideEffect = null)
    {
        GameObject effect = (overrideEffect == null) ? destructionPrefab : overrideEffect;

        if (explode)
        {
            Quaternion rotation = owner.MySide == PF_Character.Side.LEFT ? Quaternion.identity : Quaternion.Euler(0, 180, 0);

            if (effect != null)
            {
                GameObject.Instantiate(effect, transform.position, rotation);
            }

            AudioManager.PlayOneShot(explosionSound, true, transform.position, true);
        }

        if (destroyedByCrash)
        {
            WaveHasBeenCrashed();
        }

        myAudio.Stop();
        Factory.Destroy(gameObject);
    }

    /// <summary>
    /// Virtual so subclasses can change how a crash loss is reported.
    /// </summary>
    virtual public void WaveHasBeenCrashed()
    {
        PF_GameplayManager.Mode.WaveCrashed(this);
    }


    /// <summary>
    /// Resets a wave for reuse: unregisters it, clears neighbor links, restores full scale and
    /// collider, drops the crash partner and hit callback, and leaves the owner's list.
    /// </summary>
    public void OnFactoryDestroy()
    {
        PF_GameplayManager.RemoveWave(this);

        for (int i = 0; i < neighbors.Length; i++)
        {
            neighbors[i] = null;
        }

        SetMeshScale(1);
        SetCrashWave(null);
        HitCharacterCallback = null;

        if (owner != null)
        {
            owner.CurWaves.Remove(this);
        }
    }

    /// <summary>
    /// The same cleanup as OnFactoryDestroy, for when the object is actually destroyed.
    /// </summary>
    private void OnDestroy()
    {
        PF_GameplayManager.RemoveWave(this);

        for (int i = 0; i < neighbors.Length; i++)
        {
            neighbors[i] = null;
        }

        SetMeshScale(1);
        SetCrashWave(null);
        HitCharacterCallback = null;

        if (owner != null)
        {
            owner.CurWaves.Remove(this);
        }
    }


    #endregion

    #region XSpeedHack

    [Header("Acceleration Test")]
    public float maxSpeed = 10;
    public float startSpeed = 2;

    #endregion

    public delegate void WaveDelegate(PF_Wave w);

    public delegate void CharacterDelegate(PF_Wave w, PF_Character c);

    /// <summary>
    /// The values are the signed x step used by movement and cell searches.
    /// </summary>
    public enum Direction
    {
        LEFT = -1,
        RIGHT = 1,
    }

    /// <summary>
    /// Filled from the sound bank in Start when left empty.
    /// </summary>
    public AudioClip explosionSound;

    //Interaction sound object
    public AudioClip waveMovementSound;
}
