/*
 * Runs a match through one shared instance, whose fields the static properties and helpers reach,
 * so nothing static works before Awake assigns it. Awake builds the block list, the wave list and
 * the per-direction, per-row wave buckets. Start picks the game mode, then either builds the
 * playfield and round locally or, on the master client, broadcasts a random seed that starts
 * networked setup on every peer. Spawns on the other peer are reported back to the master, which
 * begins the round for everyone once two reports arrive. Update runs a state machine: LOADING
 * counts down into PREGAME, PLAYING advances waves and then their crashes, and WRAPUP counts down
 * into the mode's end.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using Random = UnityEngine.Random;
using System;

public class PF_GameplayManager : Photon.PunBehaviour
{

    //all things required to be accessed statically
    [SerializeField]
    private PF_Character[] players;
    /// <summary>
    /// Every static accessor here dereferences instance, so calling one before Awake has run throws
    /// a null reference.
    /// </summary>
    public static PF_Character[] Players
    {
        get { return instance.players; }
        set { instance.players = value; }
    }

    public PF_Team[] teams;
    public static PF_Team[] Teams
    {
        get { return instance.teams; }
        set { instance.teams = value; }
    }

    private int numHumanPlayers;
    public int NumHumanPlayers 
    { 
        get { return numHumanPlayers; } 
        set { numHumanPlayers = value; }
    }

    public PF_Playfield playfield;
    public static PF_Playfield Playfield
    {
        get { return instance.playfield; }
        set { instance.playfield = value; }
    }

    /// <summary>
    /// Holds the running mode; Start uses presetMode when it is set, otherwise the prefab that
    /// GetGameMode picks.
    /// </summary>
    private PF_GameMode mode;
    public PF_GameMode presetMode;
    public static PF_GameMode Mode
    {
        get { return instance.mode; }
        set { instance.mode = value; }
    }

    public float startingMusicVolume = 0.2f;

    public float lerpDuration = 1;

    public GameObject[] modePrefabs;

    public GameObject waveCrashEffect;
    public static GameObject WaveCrashEffect
    {
        get { return instance.waveCrashEffect; }
        set { instance.waveCrashEffect = value; }
    }

    public GameObject explosionTriggerPrefab;

    public GameObject attackInterruptPrefab;

    public GameObject stunEffectPrefab;

    public GameObject hypeReadyPrefab;

    public GameObject parryEffect;

    public GameObject parryHighlight;

    public GameObject afterImageTrailPrefab;

    private List<PF_Block> blockList;
    public static List<PF_Block> BlockList
    {
        get { return instance.blockList; }
    }

    private List<PF_Wave> waveList;
    public static List<PF_Wave> WaveList
    {
        get { return instance.waveList; }
    }

    /// <summary>
    /// Buckets waves by travel direction (index 1 for LEFT, 0 otherwise) and by integer row. The
    /// number of rows is the Height in TransferData, or 6 when that key is absent.
    /// </summary>
    private List<PF_Wave>[,] sortedWaveList;
    public static List<PF_Wave>[,] SortedWaveList
    {
        get { return instance.sortedWaveList; }
    }

    public GameObject controlsPrefab;

    private bool paused;

    public Factory factory;

    /// <summary>
    /// Starts as LOADING, the enum's first value, so Update's load countdown runs from the very
    /// first frame.
    /// </summary>
    private GameState state;
    public static GameState State
    {
        get { return instance.state; }
        set { instance.state = value; }
    }

    public string sceneName = "PF_Gameplay";

    public static string SceneName
    {
        get { return instance.sceneName; }
    }

    /// <summary>
    /// Holds the state to return to on resume; it is written only when pausing from a state that is
    /// not already PAUSED.
    /// </summary>
    private GameState backupState;

    private TimeScaleTween timeDilation;

    public static PF_GameMode.GameType Type
    {
        get { return Mode.gameType; }
    }

    public enum GameState
    {
        LOADING,
        PREGAME,
        PLAYING,
        PAUSED,
        WRAPUP,
        POSTGAME,
        EXIT
    }

    public enum GameMode
    {
        STANDARD,
        TUTORIAL,
        SURVIVAL,
        TARGETS,
        TAG_TEAM
    }

    public static PF_GameplayManager instance;

    private int blockFallStop; //keeps track of number of blocks that have stopped falling; when all have, game is ready    

    /// <summary>
    /// Set to one second only on the offline path. On the networked path it stays 0, so the first
    /// LOADING frame ends loading at once.
    /// </summary>
    private float loadTimer;

    public float wrapupDelay = 1;
    private float wrapupTimer;

    public Color[] hypeEffectColors;

    public const string CHARACTER_SELECTION = "CharacterSelection";
    public const string PALETTE = "Palette";
    /// <summary>
    /// These are indices into Teams for each side, taken from the Side enum values.
    /// </summary>
    public const int LEFT = (int)PF_Character.Side.LEFT;
    public const int RIGHT = (int)PF_Character.Side.RIGHT;

    private int connectedPlayers;
    private int clientPlayersSpawned;

    void Awake()
    {
        // The first manager to wake keeps the static slot; a later one still builds its own lists.
        if (instance == null)
        {
            instance = this;
        }


        if (playfield == null)
        {
            playfield = (PF_Playfield) FindObjectOfType(typeof(PF_Playfield));
        }
        

        blockList = new List<PF_Block>();
        waveList = new List<PF_Wave>();
        int playfieldHeight = 6;
        if (GameManager.TransferData.ContainsKey("Height"))
        {
            playfieldHeight = (int) GameManager.TransferData["Height"];
        }
        // The first dimension is the two directions. Each cell gets its own list so AddWave can
        // append without null checks.
        sortedWaveList = new List<PF_Wave>[2, playfieldHeight];
        for (int i = 0; i < sortedWaveList.GetLength(0); i++)
        {
            for (int j = 0; j < sortedWaveList.GetLength(1); j++)
            {
                sortedWaveList[i, j] = new List<PF_Wave>();
            }
        }

        factory.Initialize();

        timeDilation = GetComponentInChildren<TimeScaleTween>();
    }

    // Use this for initialization
    void Start()
    {
        // create the game mode
        if (presetMode != null)
        {
            Mode = presetMode;
        }
        else
        {
            // The mode object is created as a child of this manager.
            Mode = Instantiate(GetGameMode(), transform).GetComponent<PF_GameMode>();
        }
        
        SetPause(false);

        if(PhotonNetwork.offlineMode)
        { 
            int width = Mode.playfieldWidth;
            int height = Mode.playfieldHeight;
            // Width and height default to the mode's values and hits to win defaults to 3; a
            // TransferData key overrides each one when present.
            int hitsToWin = 3;
            if (GameManager.TransferData.ContainsKey("Width"))
            {
                width = (int)GameManager.TransferData["Width"];
            }
            if (GameManager.TransferData.ContainsKey("Height"))
            {
                height = (int)GameManager.TransferData["Height"];
            }
            if (GameManager.TransferData.ContainsKey("HitsToWin"))
            {
                hitsToWin = (int)GameManager.TransferData["HitsToWin"];
            }
            // instantiate playfield
            PF_Playfield.Create(width, height, hitsToWin, GameManager.Inverted);

            // create the game
            Mode.CreateGame();

            // prepare the game for play
            Mode.PrepareRound();

            // freeze the game while things load
            loadTimer = 1.0f;

            LoadingScreen ls = (LoadingScreen)FindObjectOfType(typeof(LoadingScreen));
            if (ls != null)
            {
                // Turns off the loading screen's listener so it does not run alongside the one in
                // this scene.
                ls.GetComponentInChildren<AudioListener>().enabled = false;
            }
            PF_UI.Reset();

            // Fades the audio on the GameManager object up to the music volume over one second,
            // linearly.
            iTween.AudioTo(GameManager.instance.gameObject, iTween.Hash("volume", AudioManager.MusicVolume, "easetype", iTween.EaseType.linear, "time", 1f));
            Time.timeScale = 1;
        }
        else
        {
            if (PhotonNetwork.isMasterClient)
            {
                // The seed goes to all peers, the master included, so every peer seeds Random with
                // the same value before setup.
                int sharedRandomSeed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);

                photonView.RPC("SetupGameNetworked", PhotonTargets.All, sharedRandomSeed);
            }
        }

        Rewired.ReInput.ControllerPreDisconnectEvent += OnControllerPreDisconnect;
    }

    void OnDestroy()
    {
        Rewired.ReInput.ControllerPreDisconnectEvent -= OnControllerPreDisconnect;
    }

    [PunRPC]
    private void SetupGameNetworked(int randomSeed)
    {
        // Random results then match across peers only as long as each peer makes the same calls in
        // the same order.
        UnityEngine.Random.InitState(randomSeed);

        mode.PrepareRoundNetworkedInitial();


        if (PhotonNetwork.isMasterClient)
        {
            connectedPlayers = 1;
            // Counts spawn reports from the other peer; it is reset here so each setup starts from
            // zero.
            clientPlayersSpawned = 0;
        }

        // create the game
        Mode.CreateGameNetworked();
    }

    [PunRPC]
    private void BeginGameNetworked()
    {
        Debug.Log("BeginGameNetworked() called");

        // Stats are set up only here, after the master has received the spawn reports.
        PF_StatsManager.instance.Setup(Players);

        mode.PrepareRoundNetworkedFinal();
    }

    private void EndLoading()
    {
        State = GameState.PREGAME;

        // remove the loading screen
        LoadingScreen ls = (LoadingScreen) FindObjectOfType(typeof(LoadingScreen));

        if (ls != null)
        {
            Destroy(ls.gameObject);
        }
    }

    private void Update()
    {
        // With no human players, any key press returns to the main menu. Time scale is restored
        // first because pausing may have set it to 0. The levelToLoad check skips this once the
        // menu is already the level to load.
        if (NumHumanPlayers == 0 && Input.anyKeyDown && GameManager.instance.levelToLoad != "PF_MainMenu")
        {
            Time.timeScale = 1;
            GameManager.LoadLevel("PF_MainMenu");
            return;
        }

        // during the loading screen, just count down till it's over
        if (State == GameState.LOADING)
        {
            loadTimer -= Time.deltaTime;
            if (loadTimer <= 0)
            {
                EndLoading();
            }
        }
        else if (state == GameState.PAUSED)
        {
            // Reasserted on every frame while paused.
            AudioListener.pause = true;

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SetPause(false);
            }
        }
        else if (State != GameState.PREGAME)
        {
            // PREGAME skips this whole block; play starts only when StartGame sets PLAYING.
            if (State == GameState.PLAYING)
            {
                blockFallStop = 0; //reset block fall stop

                // clear tiny waves (they will just cause timing errors)
                for (int i = waveList.Count - 1; i >= 0; i--)
                {
                    // The loop runs backwards so that, if destroying a wave removes it from
                    // waveList, the entries not yet visited keep their indices.
                    if (waveList[i].meshRoot.localScale.x < 0.49f && waveList[i].CrashingWave == null)
                    {
                        waveList[i].DestroyWave(false, true);
                    }
                }

                // Every wave is updated before any crash is processed, so each crash update sees
                // all waves already advanced this frame.
                for (int i = 0; i < waveList.Count; i++)
                {
                    waveList[i].UpdateWave();
                }

                for (int i = 0; i < waveList.Count; i++)
                {
                    if (waveList[i].NeedsToUpdateCrash())
                    {
                        waveList[i].UpdateCrashing();
                    }
                }

                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    SetPause(true);
                }
            }
            else if (State == GameState.WRAPUP)
            {
                // Once the timer runs out, Mode.EndGame is called on every frame for as long as
                // the state stays WRAPUP.
                wrapupTimer -= Time.deltaTime;
                if (wrapupTimer <= 0)
                {
                    Mode.EndGame();
                }

            }
        }
    }

    public static void PrepareGameplay()
    {
        // Clears only this manager's block list and does not go through RemoveBlock, so the
        // playfield is not told about each block.
        State = GameState.LOADING;

        instance.blockList.Clear();

        Mode.PrepareRound();
    }

    public static void StartGame()
    {
        // State already reads PLAYING while the mode and the environment start.
        State = GameState.PLAYING;

        Mode.StartGame();

        PF_EnvironmentManager.instance.StartGame();
    }

    public static void WrapupGame()
    {
        // WRAPUP lasts wrapupDelay seconds before Update hands over to the mode. Barriers and
        // waves are cleared at once, and the waves with the explode flag set.
        State = GameState.WRAPUP;
        instance.wrapupTimer = instance.wrapupDelay;
        Playfield.ClearBarriers();
        instance.DestroyAllWaves(true);

        PF_EnvironmentManager.instance.RoundEnd();
    }

    public static void EndGame()
    {
        // Only moves to POSTGAME, where Update does nothing and SetPause returns early.
        State = GameState.POSTGAME;
    }

    public static void ExitGame(string levelToLoad)
    {
        // Environment cleanup runs right after the level load is requested, within the same call.
        GameManager.LoadLevel(levelToLoad);

        PF_EnvironmentManager.instance.CleanupEnvironment();
    }

    /// <summary>
    /// When the cell below holds a block, the new block starts one unit above that block's
    /// local position.
    /// </summary>
    public static PF_Block SpawnBlock(PF_Cell c)
    {
        // Registers the block with both this list and the playfield through AddBlock before
        // positioning it.
        PF_Block b = Mode.SpawnBlock(c);
        AddBlock(b);

        if (c.GetNeighbor(PF_Cell.Adjacency.SOUTH) != null && c.GetNeighbor(PF_Cell.Adjacency.SOUTH).block != null)
        {
            Vector3 pos = c.GetNeighbor(PF_Cell.Adjacency.SOUTH).block.transform.localPosition;
            pos.z += 1;
            b.transform.localPosition = pos;
        }

        c.SetSpawnTimer();
        // The mesh is set to zero scale before the BlockSpawn animation is played.
        b.mesh.localScale = Vector3.zero;
        b.Anim.Play("BlockSpawn");
        return b;
    }

    public static GameObject SpawnWave(GameObject wavePrefab)
    {
        return Factory.Instantiate(wavePrefab);
    }

    public static void TogglePause()
    {
        SetPause(!instance.paused);
    }

    /// <summary>
    /// Pausing stores the current state in backupState, unless already paused, and resuming
    /// restores it, so resume assumes an earlier pause.
    /// </summary>
    public static void SetPause(bool p)
    {
        // can't pause in pregame or game over
        if (State == GameState.LOADING || State == GameState.POSTGAME || State == GameState.WRAPUP)
        {
            // The same check also blocks resuming while in these states.
            return;
        }

        instance.paused = p;
        if (instance.paused)
        {
            iTween.Pause();
            if (PhotonNetwork.offlineMode)
            {
                // Time stops only offline; in a networked game the simulation keeps running while
                // menus take input.
                Time.timeScale = 0f;
            }
            
            // Without this guard, a second pause would store PAUSED, and resuming would leave the
            // game paused.
            if (State != GameState.PAUSED)
                instance.backupState = State;
            State = GameState.PAUSED;

            PF_InputManager.EnableMenuInputAll();

            AudioListener.pause = true;
        }
        else
        {
            Debug.Log("Pause Resume");
            iTween.Resume();
            Time.timeScale = 1f;
            // Resume always restores time scale 1 and the stored state, whatever they were before
            // the pause.
            State = instance.backupState;

            PF_InputManager.EnableGameplayInputAll();
            AudioListener.pause = false;
        }

        // The mode is told the new value even when it has not changed.
        Mode.SetPause(p);
    }

    public static void AddBlock(PF_Block p)
    {
        // There is no duplicate check, so adding the same block twice puts it in this list twice.
        instance.blockList.Add(p);
        instance.playfield.AddBlock(p);
    }

    public static void RemoveBlock(PF_Block p)
    {
        // The playfield is told to remove a block only if this list holds it.
        if(instance.blockList.Contains(p))
        {
            instance.blockList.Remove(p);
            instance.playfield.RemoveBlock(p);
        }
    }

    public static void BlockFallStop()
    {
        instance.blockFallStop++;
    }

    public static void CharacterHit(PF_Character target, PF_Character attacker)
    {
        if (State == GameState.PLAYING)
        {
            // The mode sees every hit during play; the trigger, mercy time and camera pulse follow
            // only when the target is not immune.
            Mode.CharacterHit(target, attacker);

            // The trigger takes the attacker's explosion trigger layer, which PF_ExplosionTrigger
            // reads to pick which side's barriers to crush. The pulse with amount 0 eases the
            // field of view back to the baseline over 0.3 s and ends any running pulse.
            if (!target.IsImmune())
            {
                // instantiate the trigger. If the trigger is triggered by the attacker, it breaks our stuff. 
                // There's no need for an explosion, but we do need the trigger.
                PhysicsUtility.SetLayerRecursively(Instantiate(instance.explosionTriggerPrefab, target.transform.position, Quaternion.identity), attacker.ExplosionTriggerLayer);

                // add mercy invuln time after
                target.Team.EnterMercyInvuln();

                // camera zoom
                PF_CameraController.instance.PulseFieldOfView(0f, 0.3f, 0, 0);
            }
        }
    }

    public static void CharacterAttackInterrupt(PF_Character c)
    {
        PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.ATTACK_INTERRUPTED, 1, c.TeamSlot);

        PF_UI.AddPopup(c.TeamSlot, PF_PopupGroup.PopupEvents.ATTACK_INTERRUPTED);

        AudioManager.PlayOneShot(PF_SoundBank.instance.attackInterrupt, true, c.transform.position, true);

        c.AddEffect(instance.attackInterruptPrefab);
        
        // The character's own interrupt handling runs last, after the stat, popup, sound and
        // effect.
        c.AttackInterrupt();
    }

    public static void CharacterHypeReady(PF_Character c)
    {
        AfterImage i = Instantiate(PF_GameplayManager.instance.hypeReadyPrefab).GetComponent<AfterImage>();
        i.ParentSprite = c.Sprite;

        // Rumble ramps from 0 to 0.3 over half a second.
        PF_InputManager.VibeTween(c.RewiredPlayer, 0f, 0.3f, 0.5f);
    }

    public static int GetOppositeWavelayer(int layer)
    {
        if (layer == LayerMask.NameToLayer("WaveLeft"))
        {
            return LayerMask.NameToLayer("WaveRight");
        }

        // Any layer other than WaveLeft, an unknown one included, maps to WaveLeft.
        return LayerMask.NameToLayer("WaveLeft");
    }

    public static int GetOppositePlayerIndex(int index)
    {
        // Even indices map to player 1 and odd ones to player 0: index 2 gives 1, and index 3
        // gives 0.
        if (index % 2 == 0)
        {
            return 1;
        }

        return 0;
    }

    public static GameObject InitializePlayer(GameObject characterPrefab, int index, PF_Character.Side side)
    {
        GameObject c = Instantiate(characterPrefab);
        // Names are 1-based, so index 0 becomes the prefab name plus _Player1.
        c.name = characterPrefab.name + "_Player" + (index + 1);
        Players[index] = c.GetComponent<PF_Character>();
        GetTeamFromSide(side).AddCharacter(Players[index]);
        
        Players[index].PlayerSlot = index;

        Players[index].enabled = true;

        // set the direction
        Players[index].SetSide(side);

        // spawn them
        float x = (index % 2) == 0 ? 1 : (PF_GameplayManager.Playfield.Width - 2);
        // Even slots spawn at x = 1 and odd slots at Width - 2; slots 1 and 2 spawn at y = Height
        // - 2 and the rest at y = 1. On an 8 by 6 playfield, slot 0 gets (1,1), slot 1 gets (6,4),
        // slot 2 gets (1,4) and slot 3 gets (6,1).
        float y = (index > 0 && index < 3) ? (PF_GameplayManager.Playfield.Height - 2) : 1;
        Players[index].Spawn(new Vector2(x, y));

        // Each closure keeps this call's index, so the effects get the slot of the character that
        // fired them.
        Players[index].SpecialAttackDelegate += delegate (PF_Block[] b) {
            instance.SpecialAttackEffectsDelegate(b, index);
        };

        Players[index].HypeCommandDelegate += delegate () {
            instance.HypeEffectsDelegate(index);
        };

        return c;
    }

    public static void SetTeamSize(int size)
    {
        foreach (PF_Team g in Teams)
        {
            g.SetTeamSize(size);
        }
    }

    public static void SpawnPlayerEverywhere(GameObject characterPrefab, int index, PF_Character.Side side)
    {
        int viewID = PhotonNetwork.AllocateViewID();
        // The view ID is allocated on the calling peer and shared with all peers, and AllBuffered
        // also replays the call to peers that join later.
        instance.GetComponent<PhotonView>().RPC("SpawnOnNetwork", PhotonTargets.AllBuffered, characterPrefab.GetComponent<PF_Character>().GetCharacterType(), index, side, instance.transform.position, instance.transform.rotation, viewID);
    }

    [PunRPC]
    private void SpawnOnNetwork(PF_Character.CharacterType character, int index, PF_Character.Side side, Vector3 pos, Quaternion rot, int viewID)
    {
        GameObject g = InitializePlayer(GameManager.instance.characters[(int)character].gameObject, index, side);
        // The palette key is PALETTE plus the slot, so slot 1 reads Palette1.
        g.GetComponent<PF_Character>().SelectedPalette = (int) GameManager.TransferData[PALETTE + index];

        PhotonView[] pv = g.GetComponentsInChildren<PhotonView>();
        pv[0].viewID = viewID;
        // Only the first PhotonView in the hierarchy gets the shared ID. Its owner is slot + 1, so
        // player ID 1 owns slot 0.
        pv[0].ownerId = index + 1;

        // On its owning peer, the character reads its controller from the ControllerAssignment0
        // key, whatever its slot.
        if (pv[0].ownerId == PhotonNetwork.player.ID)
        {
            // Set controller assignment
            g.GetComponent<PF_Character>().ControllerNumber = (int)GameManager.TransferData["ControllerAssignment" + 0];
        }

        if (!PhotonNetwork.isMasterClient)
        {
            // Every non-master peer reports each spawn to the master, which counts the reports.
            photonView.RPC("PlayerInstantiatedCallback", PhotonTargets.MasterClient, index);
        }
    }

    [PunRPC]
    private void PlayerInstantiatedCallback(int index)
    {
        Debug.Log("Character remotely spawned for index: " + index);
        clientPlayersSpawned++;
        // This fires only when the count equals exactly 2, so later reports do not begin the game
        // again.
        if (clientPlayersSpawned == 2)
        {
            Debug.Log("2 players spawned on the client, begin game");
            photonView.RPC("BeginGameNetworked", PhotonTargets.All);
        }
    }

    public static PF_Character GetCharacterFromSide(PF_Character.Side side)
    {
        // LEFT gives slot 0 and RIGHT gives slot 1 when those slots are filled; any other case
        // falls back to slot 0.
        if (side == PF_Character.Side.LEFT && Players[0] != null)
        {
            return Players[0];
        }
        else if(side == PF_Character.Side.RIGHT && Players.Length > 1 && Players[1] != null)
        {
            return Players[1];
        }

        return Players[0];
    }

    public static PF_Character GetActiveCharacterFromSide(PF_Character.Side side)
    {
        return GetTeamFromSide(side).GetActiveCharacter();
    }

    public static PF_Character GetActiveCharacterFromTeam(int index)
    {
        return Teams[index].GetActiveCharacter();
    }

    public static PF_Team GetTeamFromSide(PF_Character.Side side)
    {
        // Any side other than LEFT resolves to Teams[RIGHT].
        if(side == PF_Character.Side.LEFT)
        {
            return Teams[LEFT];
        }

        return Teams[RIGHT];
    }

    public static void SetAllSpeedLevels(float speed)
    {
        foreach (PF_Character p in Players)
        {
            p.SpeedMod = speed;
        }
    }

    public static void ActivateTimeDilation()
    {
        if (instance.timeDilation != null)
        {
            instance.timeDilation.Activate();
        }
        
    }

    public void DestroyAllWaves(bool explode = false)
    {
        // The loop ends only if each DestroyWave call removes the wave from waveList, since it
        // always takes index 0.
        while (waveList.Count > 0)
        {
            waveList[0].DestroyWave(explode);
        }
    }

    public static void RemoveWave(PF_Wave w)
    {
        if (WaveList.Contains(w))
        {
            WaveList.Remove(w);
        }

        // The bucket index mirrors AddWave: 1 for LEFT, 0 otherwise. The row is the y coordinate
        // truncated toward zero, so 2.7 gives 2.
        int directionIndex = w.GetDirection == PF_Wave.Direction.LEFT ? 1 : 0;
        int yCoord = (int)w.yCoord;
        // Removal looks in the bucket for the row at call time; a wave whose row is out of range
        // is held only in WaveList.
        if (directionIndex >= 0 && directionIndex < Playfield.Width && yCoord >= 0 && yCoord < Playfield.Height)
        {
            if (instance.sortedWaveList[directionIndex, yCoord].Contains(w))
            {
                instance.sortedWaveList[directionIndex, yCoord].Remove(w);
            }
        }

    }

    public static void AddWave(PF_Wave w)
    {
        WaveList.Add(w);

        int directionIndex = w.GetDirection == PF_Wave.Direction.LEFT ? 1 : 0;
        int yCoord = (int)w.yCoord;
        // Rows outside the playfield are not bucketed, matching the check in RemoveWave.
        if (directionIndex >= 0 && directionIndex < Playfield.Width && yCoord >= 0 && yCoord < Playfield.Height)
        {
            instance.sortedWaveList[directionIndex, yCoord].Add(w);
        }
    }

    /// <summary>
    /// Both arguments are ignored, so every special attack gets the same quick dip of 1.5, with
    /// 0.15 s in and 0.15 s out.
    /// </summary>
    public void SpecialAttackEffectsDelegate(PF_Block[] b, int playerSlot)
    {
        PF_CameraController.instance.PulseFieldOfView(-1.5f, 0.15f, 0, 0.15f);
    }

    public void HypeEffectsDelegate(int playerSlot)
    {
        float speed = mode.GetSpeedMultiplier();
        // The in time and the pause shrink as the mode speeds up. At speed 2 the pulse takes 0.5 s
        // in and holds for 0.125 s, then takes a fixed 0.3 s out.
        PF_CameraController.instance.PulseFieldOfView(-1.5f, 1 / speed, .25f / speed, 0.3f);
    }


    public GameObject GetGameMode()
    {
        // modePrefabs is indexed by GameMode values, so its order must follow that enum. Several
        // names share STANDARD, and an unlisted name returns null.
        switch (GameManager.TransferData["SelectedMode"].ToString())
        {
            case "Versus": return modePrefabs[(int)GameMode.STANDARD];
            case "Practice": return modePrefabs[(int)GameMode.STANDARD];
            case "Endless": return modePrefabs[(int)GameMode.SURVIVAL];
            case "Tutorial": return modePrefabs[(int)GameMode.TUTORIAL];
            case "Targets": return modePrefabs[(int)GameMode.TARGETS];
            case "Online": return modePrefabs[(int)GameMode.STANDARD];
            case "Doubles": return modePrefabs[(int)GameMode.TAG_TEAM];
        }

        return null;
    }

    private void OnControllerPreDisconnect(Rewired.ControllerStatusChangedEventArgs args)
    {
        Debug.Log("A controller was disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);

        // if any players are using this controller, pause game
        foreach (PF_Character c in instance.players)
        {
            // Pauses on the first character whose Rewired player owns the disconnecting
            // controller; the characters after it are not checked.
            if(c.RewiredPlayer.controllers.ContainsController(args.controllerType, args.controllerId))
            {
                SetPause(true);
                return;
            }
        }
    }

    // handle sending and receiving info from other player
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {

        }
        else
        {

        }
    }
}
