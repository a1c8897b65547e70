/*
 * A single-player score mode in which an environment character places target waves on random
 * unblocked cells on the right half of the field. Update runs a pregame countdown into StartGame,
 * then counts the remaining play time down, ends the game at zero, and spawns a batch of targets
 * each time the spawn timer expires. When a target wave crashes during play, WaveCrashed applies
 * its type: a bigger batch size, a higher score multiplier, multiplied points, or extra time.
 * WrapupGame logs stats, checks the high score and clears any waves still on the field.
 */
using DG.Tweening;
using MoreMountains.NiceVibrations;
using MoreMountains.NiceVibrations.Demos;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using static PF_Playfield;

public class PF_GameModeTargets : PF_GameMode
{
    //Associated Characters
    public PF_Character environmentCharacter;

    //Assets
    public PooledRandomObject randomTarget;

    //Timers
    private float statTimer;
    private float gameTimer;
    private float targetTimer;

    //Game State
    private float multiplier = 1;
    private int targetLevel = 1;

    public float targetSpawnDelay = 5;
    public float targetLifetime = 4;
    public float startDelay = 3;

    //Chaos Mode Stuff
    private const float STARTING_TIME = 90;
    private float levelProgress;

    private List<PF_TargetWave> activeWaves = new List<PF_TargetWave>();

    //UI Stuff
    private PF_ScoreDisplay scoreDisplay;
    private PF_MultiDisplay multiDisplay;

    //Score Data
    private int score;

    //Definition of Player stats for display
    private PF_StatsManager.StatKey[] displayedPlayerStats = new PF_StatsManager.StatKey[] {
        PF_StatsManager.StatKey.ATTACK,
        PF_StatsManager.StatKey.SUPER_ATTACK,
        PF_StatsManager.StatKey.HYPE_ACTIVATED,
        PF_StatsManager.StatKey.SWAPS,
        PF_StatsManager.StatKey.WAVE_BLOCKS_SENT,
        PF_StatsManager.StatKey.GROUND_COVERED,
        PF_StatsManager.StatKey.BIGGEST_WAVE
    };

    //Definition of Game stats for display
    private PF_StatsManager.StatKey[] displayedGameStats = new PF_StatsManager.StatKey[]
    {
        PF_StatsManager.StatKey.GAME_DURATION,
        PF_StatsManager.StatKey.HITS_SCORED,
        PF_StatsManager.StatKey.SCORE
    };

    // Start is called before the first frame update
    void Start()
    {
        // The environment character owns the right side, which is where SpawnTargetWave places
        // targets.
        environmentCharacter.SetSide(PF_Character.Side.RIGHT);
    }

    // Update is called once per frame
    void Update()
    {
        if (PF_GameplayManager.State == PF_GameplayManager.GameState.PREGAME)
        {
            // gameTimer first counts the pregame delay set in PrepareRound. StartGame then reloads
            // it with the full round time.
            gameTimer -= Time.deltaTime;
            PF_UI.UpdateCountdown(gameTimer);
            if (gameTimer <= 0)
            {
                PF_GameplayManager.StartGame();
            }
        }
        else if (PF_GameplayManager.State == PF_GameplayManager.GameState.PLAYING)
        {
            // statTimer only counts up during play and is later logged as the game duration.
            statTimer += Time.deltaTime;
            gameTimer -= Time.deltaTime;

            if (gameTimer <= 0)
            {
                // Returning here stops a final batch of targets from spawning on the frame the
                // game ends.
                GameOver();
                return;
            }
            else
            {
                PF_UI.UpdateTime(gameTimer, true);
            }

            targetTimer -= Time.deltaTime;
            if (targetTimer <= 0)
            {
                // SpawnSetOfWaves resets targetTimer. With targetLevel 2 and the default delay,
                // two targets appear every 5 seconds.
                SpawnSetOfWaves();
            }
        }
    }
    
    public override void PrepareRound()
    {
        //Set up playfield
        PF_Playfield.Setup(playfieldWidth, playfieldHeight);
        // The line sits at the field's middle column. For example, a width of 12 puts it at 6.
        PF_EnvironmentManager.instance.SetLinePosition(PF_GameplayManager.Playfield.Width / 2);
        gameTimer = startDelay;

        PF_UI.UpdateLevelFill(0);
        PF_UI.UpdateLevelLabel(0);

        //Configure HUDs
        PF_UI.instance.playerHuds[0].hypeLabel.text = PF_GameplayManager.Players[0].GetHypeText();
        PF_UI.instance.attractModeUI.SetActive(PF_GameplayManager.instance.NumHumanPlayers == 0);
        PF_UI.instance.playerHuds[0].ShowRoundMarkers(0); //Setup Round Marker
        PF_UI.instance.playerHuds[1].gameObject.SetActive(false);

        //Cool Intro Effects
        PF_UI.IntroCameraMotion();

        PF_StatsManager.instance.PrepareRound();

        // Shows the full round time while the pregame countdown runs.
        PF_UI.UpdateTime(STARTING_TIME);
    }

    public override void StartGame()
    {
        PF_GameplayManager.Players[0].enabled = true;
        gameTimer = STARTING_TIME;
        // The first batch spawns at once instead of waiting out the spawn delay.
        SpawnSetOfWaves();
    }


    /// <summary>
    /// Setup the game. Instance all caharacters, bring them into the field, etc.
    /// </summary>
    public override void CreateGame()
    {
        //Initialize environment
        PF_EnvironmentManager.instance.SetupEnvironment();

        //Initialize Players
        PF_GameplayManager.instance.NumHumanPlayers = 0;
        PF_GameplayManager.SetTeamSize(1);
        // Slot 0 is the selected character on the left and slot 1 is the environment character.
        PF_GameplayManager.Players = new PF_Character[2];
        PF_GameplayManager.Players[1] = environmentCharacter;

        PF_GameplayManager.Teams[1].AddCharacter(environmentCharacter);
        PF_GameplayManager.InitializePlayer(
            (GameObject)GameManager.TransferData["CharacterSelection" + 0],
            0,
            PF_Character.Side.LEFT);

        PF_GameplayManager.Players[0].SelectedPalette = (int)GameManager.TransferData["Palette" + 0];
        // Only a controller assignment counts player 0 as human. Without one, NumHumanPlayers
        // stays 0 and PrepareRound shows the attract-mode UI.
        if (GameManager.TransferData.ContainsKey("ControllerAssignment" + 0))
        {
            PF_GameplayManager.Players[0].ControllerNumber = (int)GameManager.TransferData["ControllerAssignment" + 0];
            PF_GameplayManager.instance.NumHumanPlayers++;
        }
        PF_GameplayManager.Players[0].InitializeInput();
        PF_GameplayManager.Players[0].BarriersEnabled = false;

        //Build the UI
        BuildUI();

        //Score UI
        scoreDisplay.SetScore(0);
        scoreDisplay.multiDisplayGroup.SetActive(false);
        multiDisplay.SetMulti(1, false);

        PF_UI.ShowRoundMarkers(0);

        //Setup Environment Player
        environmentCharacter.IsHuman = false;
        environmentCharacter.PlayerSlot = 1;
        environmentCharacter.ControllerNumber = -1;
        // The environment character is set up with no controller (−1) and movement disabled.
        environmentCharacter.MovementEnabled = false;

        //Stat tracking
        PF_StatsManager.instance.Setup(PF_GameplayManager.Players);

        PF_GameplayManager.Players[0].MovementCompleteDelegate += CharacterMovementCallback;
    }

    private void GameOver()
    {
        WrapupGame();
    }

    /// <summary>
    /// Tally important stats
    /// </summary>
    public override void WrapupGame()
    {
        //Report Game Stats
        PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.GAME_DURATION, statTimer, -1);
        PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.TIME_IN_DANGERZONE, PF_GameplayManager.Teams[0].DangerTime, 0);
        PF_StatsManager.LogStat(PF_StatsManager.StatKey.SCORE, score, -1);

        //Check for high score
        bool newHighScore = false;
        // High scores are keyed by the upper-cased mode name together with player 0.
        if (PF_StatsManager.UpdateHighScore(PF_GameplayManager.Players[0], GameManager.SelectedMode.ToUpper(), score))
        {
            Debug.Log("New High Score: " + score);
            newHighScore = true;
        }

        //End-game UI
        scoreDisplay.ShowHighScore(score, newHighScore);
        scoreDisplay.HideScore();

        PF_GameplayManager.WrapupGame();
        // Each remaining target is faded before the gameplay manager destroys all waves.
        for (int i = 0; i < activeWaves.Count; i++)
        {
            activeWaves[i].FadeWave();
        }
        PF_GameplayManager.instance.DestroyAllWaves();
    }

    public override void EndGame()
    {
        PF_GameplayManager.EndGame();
        PF_GameplayManager.Teams[0].ExitDangerZone();
        PF_UI.ShowEndGame("GAME OVER", Color.white, displayedGameStats, displayedPlayerStats);
    }

    public override void SetPause(bool pause)
    {
        PF_UI.ShowPause(pause);
    }
    
    private void SpawnSetOfWaves()
    {
        // The batch size equals targetLevel, which each LEVEL target raises by one.
        for (int i = 0; i < targetLevel; i++)
        {
            activeWaves.Add(SpawnTargetWave());
        }
        targetTimer = targetSpawnDelay;
    }

    private PF_TargetWave SpawnTargetWave()
    {
        List<PF_Cell> validCells = PF_Playfield.GetCellsForSide(PF_Character.Side.RIGHT);
        // Cells holding a barrier are dropped. Iterating backwards keeps RemoveAt from skipping
        // the element after each removed cell.
        for (int i = validCells.Count - 1; i >= 0; i--)
        {
            if (validCells[i].curBarrier != null)
            {
                validCells.RemoveAt(i);
            }
        }

        PF_Cell c = validCells[Random.Range(0, validCells.Count)];
        // Each target is a random prefab from the pooled set, fired at the chosen cell with the
        // configured lifetime.
        PF_TargetWave wave = Factory.Instantiate(randomTarget.GetRandomObject()).GetComponent<PF_TargetWave>();
        wave.FireWave(environmentCharacter, c, targetLifetime);
        return wave;
    }

    /// <summary>
    /// Called when the player completes a movement
    /// </summary>
    private void CharacterMovementCallback()
    {
    }
    
    /// <summary>
    /// Level up by some fraction amount
    /// </summary>
    /// <param name="progress"></param>
    private void GainLevelProgress(float progress)
    {
        levelProgress += progress;
        // Progress carries over past a full level. 0.8 + 0.5 = 1.3 becomes level + 1 with 0.3
        // left. Only one level is gained per call, and exactly 1.0 does not yet level up.
        if (levelProgress > 1)
        {
            levelProgress--;
            curLevel++;

            PF_UI.UpdateLevelLabel(CurLevel);
        }
        PF_UI.UpdateLevelFill(levelProgress);
    }

    /// <summary>
    /// Gain more game time
    /// </summary>
    /// <param name="amount"></param>
    private void GainTime(float amount)
    {
        gameTimer += amount;
        PF_UI.UpdateTime(gameTimer, false, true);
    }

    private void TargetLevelUp()
    {
        targetLevel++;
    }

    /// <summary>
    /// Gain score multi
    /// </summary>
    /// <param name="multi"></param>
    private void GainMulti(float multi)
    {
        multiplier += multi;
        multiDisplay.SetMulti(multiplier, true);
    }

    /// <summary>
    /// Add points to the popper.
    /// </summary>
    /// <param name="value"></param>
    private void AddPoints(float value, string message = "")
    {
        // Points are truncated after the multiplier is applied. A value of 15 at ×1.5 gives 22.5,
        // which becomes 22.
        int finalPoints = (int)(value * multiplier);
        score += finalPoints;
        scoreDisplay.AddScorePopup(message, finalPoints);
    }
    
    public override void WaveCrashed(PF_Wave w)
    {
        // Crashes outside play, such as targets fading during wrap-up, award nothing.
        if (PF_GameplayManager.State != PF_GameplayManager.GameState.PLAYING)
        {
            return;
        }

        // Only waves owned by the environment character are treated as targets, so the cast to
        // PF_TargetWave applies only to those.
        if (w.Owner == environmentCharacter)
        {
            //Use target stuff exclusively
            PF_TargetWave tWave = (PF_TargetWave)w;

            switch (tWave.type)
            {
                case PF_TargetWave.TargetType.LEVEL:
                    TargetLevelUp();
                    break;
                case PF_TargetWave.TargetType.MULTI:
                    GainMulti(tWave.value);
                    break;
                case PF_TargetWave.TargetType.POINTS:
                    AddPoints(tWave.value);
                    break;
                case PF_TargetWave.TargetType.TIME:
                    GainTime(tWave.value);
                    break;
            }

            // Removing the crashed wave keeps WrapupGame from fading a wave that has already
            // ended.
            activeWaves.Remove(tWave);
        }
    }

    protected override void BuildUI()
    {
        base.BuildUI();
        // Looks up the score and multiplier displays after the base UI is built. CreateGame
        // depends on these references right after calling BuildUI.
        scoreDisplay = FindObjectOfType<PF_ScoreDisplay>();
        multiDisplay = FindObjectOfType<PF_MultiDisplay>();
    }
}
