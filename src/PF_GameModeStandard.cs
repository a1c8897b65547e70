/*
 * Runs a standard two-team match: it reads the settings passed in from the menus, spawns players
 * and AI, and drives the countdown, round timer and speed levels each frame. A match moves through
 * Start, CreateGame (or CreateGameNetworked), then PrepareRound for each round (or the two
 * networked prepare steps), then StartGame when the countdown ends, and EndGame when a round ends.
 * CharacterHit is the scoring path: each accepted hit shifts a shared line across the grid. When
 * the line reaches hitsToWin spaces from startingLinePos, TeamWinsRound records the win, sets
 * gameResult and wraps up the round. The timers, roundsWon, gameResult and timeUp are shared state
 * between the per-frame Update, hit handling and round setup.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// This class will be the controller for a standard game of PF.
/// </summary>
public class PF_GameModeStandard : PF_GameMode
{
    /// <summary>
    /// Stat keys passed to the end screen for the per-player columns, in display order.
    /// </summary>
    public PF_StatsManager.StatKey[] displayedPlayerStats = { PF_StatsManager.StatKey.HITS_SCORED, PF_StatsManager.StatKey.ATTACK,
                                                              PF_StatsManager.StatKey.SUPER_ATTACK, PF_StatsManager.StatKey.HYPE_ACTIVATED, PF_StatsManager.StatKey.SWAPS,
                                                              PF_StatsManager.StatKey.WAVE_BLOCKS_SENT, PF_StatsManager.StatKey.GROUND_COVERED, PF_StatsManager.StatKey.BARRIER_LAYERS_FORMED,
                                                              PF_StatsManager.StatKey.WAVES_PARRIED, PF_StatsManager.StatKey.ATTACK_INTERRUPTED, PF_StatsManager.StatKey.BIGGEST_WAVE,
                                                              PF_StatsManager.StatKey.TIME_IN_DANGERZONE };
    public PF_StatsManager.StatKey[] displayedGameStats = { PF_StatsManager.StatKey.GAME_DURATION, PF_StatsManager.StatKey.ROUNDS_PLAYED,
                                                            PF_StatsManager.StatKey.WAVES_CRASHED };
    /// <summary>
    /// Seconds of pre-round countdown; gameTimer is reset to this in each prepare step and counted
    /// down in Update.
    /// </summary>
    public float startDelay = 4;
    /// <summary>
    /// Each speed level adds this much to the speed multiplier: at level 10 the multiplier is 1 +
    /// 0.05 * 10 = 1.5.
    /// </summary>
    public float speedModPerLevel = 0.05f;
    public int maxLevel = 10;
    public float timePerSpeedLevel = 20;
    /// <summary>
    /// Seconds taken off the level timer by every scored hit that doesn't end the round, so hits
    /// speed up the next level-up.
    /// </summary>
    public float timePerHit = 10;
    /// <summary>
    /// Danger time at or above this gives the longest second wind; smaller times scale down
    /// linearly toward minSecondWindTime.
    /// </summary>
    public float maxDangerTime = 10;
    public float minSecondWindTime = 4;
    public float maxSecondWindTime = 10;
    /// <summary>
    /// Indexed by the AI difficulty read in CreateGame, so it needs an entry at every difficulty
    /// the menus can send (index 1 by default).
    /// </summary>
    public PF_AISettings[] aiSettings;
    /// <summary>
    /// Indexed [side, shield]; rebuilt every round by SetupHandicap, and entries may be null.
    /// </summary>
    public PF_HandicapShield[,] handicapShields;
    private int startingLinePos;        // The position of the game line, starting point for where a team can win
    protected int hitsToWin = 3;        // The number of blocks away from the starting line for hits to win
    protected int roundsToWin = 2;
    private int roundNumber = 1;
    protected float roundTimer;
    private bool timeUp;
    private float statTimer;
    private float gameTimer;
    /// <summary>
    /// Set when the round time limit is negative; the round timer then never runs down and the
    /// clock shows "00".
    /// </summary>
    private bool infiniteTime;
    private float levelTimer;   // The time remaining for the next speed up occurs
    public int HitsToWin { get { return hitsToWin; } }
    /// <summary>
    /// Rounds won per team, indexed by side (LEFT and RIGHT), compared with roundsToWin.
    /// </summary>
    private int[] roundsWon;
    /// <summary>
    /// False for custom matches; gates the speed level achievement and unlocks the custom match
    /// achievement.
    /// </summary>
    private bool defaultRules;
    private bool suddenDeath;

    private void Start()
    {
        // Integer division, so for an odd width such as 13 the starting line is 6.
        startingLinePos = (PF_GameplayManager.Playfield.grid.width / 2);

        roundsWon = new int[2];
        for (int i = 0; i < roundsWon.Length; i++)
        {
            roundsWon[i] = 0;
        }

        if (GameManager.TransferData.ContainsKey("IsDefault"))
        {
            // Unboxing cast: the stored value must be a bool.
            defaultRules = (bool)GameManager.TransferData["IsDefault"];
        }
        else
        {
            // No flag passed means the match counts as using default rules.
            defaultRules = true;
        }

        roundNumber = 1;
    }

    private void Update()
    {
        // PREGAME is the countdown after PrepareRound; StartGame is called once the countdown
        // reaches zero.
        if(PF_GameplayManager.State == PF_GameplayManager.GameState.PREGAME)
        {
            gameTimer -= Time.deltaTime;
            PF_UI.UpdateCountdown(gameTimer);
            if (gameTimer <= 0)
            {
                PF_GameplayManager.StartGame();
            }
        }
        else if(PF_GameplayManager.State == PF_GameplayManager.GameState.PLAYING)
        {
            // Speed Level Timer
            UpdateSpeedLevel(-Time.deltaTime);

            // Accumulates this round's play time; WrapupGame logs it as GAME_DURATION.
            statTimer += Time.deltaTime;

            // Round Timer
            if (!infiniteTime)
            {
                // Clamping to zero keeps the displayed time from going negative; TimesUp is then
                // called every frame but returns early once timeUp is set.
                if (roundTimer > 0.0f)
                {
                    roundTimer -= Time.deltaTime;

                    if (roundTimer < 0.0f)
                        roundTimer = 0.0f;
                }

                if (roundTimer <= 0.0f)
                {
                    TimesUp();
                }
            }

            // Second wind timer
            if (roundTimer > 0 || infiniteTime)
            {
                for (int i = 0; i < PF_GameplayManager.Teams.Length; i++)
                {
                    if (PF_GameplayManager.Teams[i].SecondWindTimer > 0)
                    {
                        PF_UI.UpdateSecondWindFill(i, (PF_GameplayManager.Teams[i].SecondWindTimer / maxSecondWindTime));
                    }
                }
            }

            if (!infiniteTime)
                PF_UI.UpdateTime(roundTimer, true);
            else
                PF_UI.UpdateTime("00");
        }
    }

    /// <summary>
    /// Builds an offline match. Player slots alternate sides (even LEFT, odd RIGHT), and a slot is
    /// human only if a controller was assigned to it.
    /// </summary>
    public override void CreateGame()
    {
        PF_GameplayManager.instance.NumHumanPlayers = 0;

        PF_GameplayManager.SetTeamSize(teamSize);

        // Two teams of teamSize each; the loop below fills every slot.
        PF_GameplayManager.Players = new PF_Character[teamSize * 2];

        // Get all transferred settings
        if (GameManager.TransferData.ContainsKey("HitsToWin"))
        {
            hitsToWin = (int)GameManager.TransferData["HitsToWin"];
        }

        // CharacterSelection and Palette entries are read without a ContainsKey check, so the
        // menus must supply one for every slot.
        for (int i = 0; i < PF_GameplayManager.Players.Length; i++)
        {
            PF_GameplayManager.InitializePlayer((GameObject)GameManager.TransferData["CharacterSelection" + i], i, (i % 2 == 0) ? PF_Character.Side.LEFT : PF_Character.Side.RIGHT);
            PF_GameplayManager.Players[i].SelectedPalette = (int)GameManager.TransferData["Palette" + i];
            if (GameManager.TransferData.ContainsKey("ControllerAssignment" + i))
            {
                PF_GameplayManager.Players[i].ControllerNumber = (int)GameManager.TransferData["ControllerAssignment" + i];
                PF_GameplayManager.instance.NumHumanPlayers += 1;
            }
            else
            {
                // Slots without a controller get an AI component and count as non-human.
                PF_AI aiController = PF_GameplayManager.Players[i].gameObject.AddComponent<PF_AI>();
                int difficulty = 1;
                if (GameManager.TransferData.ContainsKey("AILevel"))
                {
                    difficulty = (int)GameManager.TransferData["AILevel"];
                }
                if (PF_GameplayManager.Players[i].aiSettings == null)
                {
                    // The difficulty settings come first, and a character's own AI settings, when
                    // it has any, are added after them.
                    aiController.Settings = new PF_AISettings[] { aiSettings[difficulty] };
                }
                else
                {
                    aiController.Settings = new PF_AISettings[] { aiSettings[difficulty], PF_GameplayManager.Players[i].aiSettings };
                }
                PF_GameplayManager.Players[i].IsHuman = false;
                // NumHumanPlayers is counted up during this loop, so the controls screen is
                // created for each AI slot met before the first human slot, and for every slot
                // when all are AI.
                if (PF_GameplayManager.instance.NumHumanPlayers == 0)
                {
                    GameObject controlScreen = Instantiate(PF_GameplayManager.instance.controlsPrefab);
                    controlScreen.GetComponent<PF_ControlsDisplay>().SetCharacter(PF_GameplayManager.Players[i]);
                }
            }
        }
        PF_EnvironmentManager.instance.SetupEnvironment();
        if (GameManager.TransferData.ContainsKey("PointsToWin"))
        {
            roundsToWin = (int)GameManager.TransferData["PointsToWin"];
        }
        PF_UI.ShowRoundMarkers(roundsToWin);

        // Stats are set up only after every player exists, because they are keyed by the full
        // player array.
        PF_StatsManager.instance.Setup(PF_GameplayManager.Players);
    }

    /// <summary>
    /// Only the master client spawns the players, on every client; the human count and rounds to
    /// win are fixed at 2 here rather than read from settings.
    /// </summary>
    public override void CreateGameNetworked()
    {
        PF_EnvironmentManager.instance.SetupEnvironment();
        PF_GameplayManager.instance.NumHumanPlayers = 0;
        if (PhotonNetwork.isMasterClient)
        {
            for (int i = 0; i < PF_GameplayManager.Players.Length; i += 1)
            {
                PF_GameplayManager.SpawnPlayerEverywhere((GameObject)GameManager.TransferData["CharacterSelection" + i], i, (i == 0) ? PF_Character.Side.LEFT : PF_Character.Side.RIGHT);
            }
        }
        PF_GameplayManager.instance.NumHumanPlayers = 2;
        roundsToWin = 2;
        PF_UI.ShowRoundMarkers(roundsToWin);
    }

    /// <summary>
    /// Resets all per-round state and respawns players; EndGame has already advanced roundNumber,
    /// so the round label shows the new round.
    /// </summary>
    public override void PrepareRound()
    {
        roundTimer = GetRoundTimeLimit();
        // A negative limit from the settings means a round with no time limit.
        infiniteTime = (roundTimer < 0);
        gameTimer = startDelay;
        statTimer = 0;

        timeUp = false;
        suddenDeath = false;

        gameResult = Result.NONE;

        // Clears objects from the previous round before the playfield is rebuilt.
        Factory.DestroyAll();

        PF_Playfield.Setup(playfieldWidth, playfieldHeight);

        // Shields are rebuilt every round, so a shield broken in one round is back in the next.
        SetupHandicap();

        // With a single hit to win, the first hit decides the round, so the sudden death banner is
        // shown from the start.
        if (hitsToWin == 1)
        {
            PF_Playfield.EnableSuddenDeathBanner(true);
        }

        PF_EnvironmentManager.instance.SetLinePosition(PF_GameplayManager.Playfield.Width / 2, false);

        for (int i = 0; i < PF_GameplayManager.Players.Length; i++)
        {
            // The DEBUG key only has to be present; its value is not read.
            bool debug = GameManager.TransferData.ContainsKey("DEBUG");
            if (GameManager.TransferData.ContainsKey("ControllerAssignment" + i))
            {

                PF_GameplayManager.Players[i].InitializeInput(debug);
            }
            // Even slots spawn on the left column and odd slots on the right; slots 1 and 2 spawn
            // on the top row. With four players on an 8 by 10 field the spawns are (1,1), (6,8),
            // (1,8) and (6,1).
            float x = (i % 2 == 0) ? 1.0f : PF_GameplayManager.Playfield.Width - 2;
            float y = (i > 0 && i < 3) ? PF_GameplayManager.Playfield.Height - 2 : 1.0f;



            PF_GameplayManager.Players[i].Spawn(new Vector2(x, y));
        }

        PF_UI.UpdateRoundLabel(roundNumber);

        if (GameManager.TransferData.ContainsKey("StartingSpeed"))
        {
            // The starting speed level from the settings; with no entry the round starts at level
            // 0.
            curLevel = (int)GameManager.TransferData["StartingSpeed"];
        }
        else
        {
            curLevel = 0;
        }

        levelTimer = ((maxLevel == curLevel) ? 0 : timePerSpeedLevel);

        if (GameManager.TransferData.ContainsKey("MaxSpeed"))
        {
            maxLevel = (int)GameManager.TransferData["MaxSpeed"];
        }
        else
        {
            maxLevel = 10;
        }
        // The level bar starts full when the round begins at the top speed level, and empty
        // otherwise.
        PF_UI.UpdateLevelFill((maxLevel == curLevel) ? 1.0f : 0.0f);
        PF_UI.UpdateLevelLabel(curLevel);


        if (!infiniteTime)
        {
            PF_UI.UpdateTime(roundTimer, true);
        }
        else
        {
            PF_UI.UpdateTime("00");
        }

        PF_UI.instance.playerHuds[(int)PF_Character.Side.LEFT].Setup(PF_GameplayManager.Teams[(int)PF_Character.Side.LEFT].Characters);
        PF_UI.instance.playerHuds[(int)PF_Character.Side.RIGHT].Setup(PF_GameplayManager.Teams[(int)PF_Character.Side.RIGHT].Characters);

        // The attract mode overlay shows only when all players are AI.
        PF_UI.instance.attractModeUI.SetActive(PF_GameplayManager.instance.NumHumanPlayers == 0);

        PF_UI.IntroCameraMotion();

        // Same formula as GetSpeedMultiplier, applied to all players for the starting level.
        PF_GameplayManager.SetAllSpeedLevels(1 + (speedModPerLevel * curLevel));
        PF_StatsManager.instance.PrepareRound();

        initialized = true;
    }

    /// <summary>
    /// First half of a networked round reset: timers, handicap, speed level and UI.
    /// PrepareRoundNetworkedFinal then rebuilds the playfield and spawns players.
    /// </summary>
    public override void PrepareRoundNetworkedInitial()
    {
        Debug.Log("PrepareRoundNetworkedInitial() called");
        roundTimer = GetRoundTimeLimit();
        gameTimer = startDelay;
        statTimer = 0;

        timeUp = false;

        gameResult = Result.NONE;

        Factory.DestroyAll();

        SetupHandicap();

        PF_UI.UpdateRoundLabel(roundNumber);

        levelTimer = ((maxLevel == curLevel) ? 0 : timePerSpeedLevel);

        if (GameManager.TransferData.ContainsKey("StartingSpeed"))
        {
            curLevel = (int)GameManager.TransferData["StartingSpeed"];
        }
        else
        {
            curLevel = 0;
        }

        if (GameManager.TransferData.ContainsKey("MaxSpeed"))
        {
            maxLevel = (int)GameManager.TransferData["MaxSpeed"];
        }
        else
        {
            maxLevel = 10;
        }
        PF_UI.UpdateLevelFill((maxLevel == curLevel) ? 1.0f : 0.0f);
        PF_UI.UpdateLevelLabel(curLevel);

        PF_UI.UpdateTime(roundTimer, true);

        PF_UI.instance.attractModeUI.SetActive(false);
        PF_UI.IntroCameraMotion();
        PF_UI.Reset();

        PF_GameplayManager.SetAllSpeedLevels(1 + (speedModPerLevel * curLevel));
    }

    /// <summary>
    /// Second half of a networked round reset; it marks the mode initialized only after players are
    /// spawned and stats reset.
    /// </summary>
    public override void PrepareRoundNetworkedFinal()
    {
        Debug.Log("PrepareRoundNetworkedFinal() called");
        PF_EnvironmentManager.instance.SetLinePosition(PF_GameplayManager.Playfield.Width / 2, false);

        PF_Playfield.Setup(playfieldWidth, playfieldHeight);

        for (int i = 0; i < PF_GameplayManager.Players.Length; i++)
        {
            if (GameManager.TransferData.ContainsKey("ControllerAssignment" + i))
            {
                PF_GameplayManager.Players[i].InitializeInputNetworked();
            }
            float x = (i % 2 == 0) ? 1.0f : PF_GameplayManager.Playfield.Width - 2;
            float y = (i > 0 && i < 3) ? PF_GameplayManager.Playfield.Height - 2 : 1.0f;



            PF_GameplayManager.Players[i].Spawn(new Vector2(x, y));
        }

        // Each side's hype label comes from its team's active character.
        PF_UI.instance.playerHuds[(int)PF_Character.Side.LEFT].hypeLabel.text = PF_GameplayManager.Teams[(int)PF_Character.Side.LEFT].GetActiveCharacter().GetHypeText();
        PF_UI.instance.playerHuds[(int)PF_Character.Side.RIGHT].hypeLabel.text = PF_GameplayManager.Teams[(int)PF_Character.Side.RIGHT].GetActiveCharacter().GetHypeText();

        PF_StatsManager.instance.PrepareRound();


        initialized = true;
    }

    /// <summary>
    /// Retrieve the length of time given to each round in this game.
    /// </summary>
    /// <returns>The current length of a round in seconds.</returns>
    private float GetRoundTimeLimit()
    {
        // Unboxing cast: the stored value must be an int. It is returned as seconds, and a
        // negative value marks a round with no time limit.
        if (GameManager.TransferData.ContainsKey("RoundTimeLimit"))
        {
            return (int)GameManager.TransferData["RoundTimeLimit"];
        }
        return 120;
    }

    /// <summary>
    /// Retrieve the amount of XP to be awarded to the player after the round.
    /// </summary>
    /// <returns>An int value representing the amount of XP to be awarded.</returns>
    public override int GetXPReward()
    {
        // XP is one point per second played plus 20 per hit, capped at rounds times three round
        // lengths; 95 s and 4 hits give 175, under a cap of 720 for 2 rounds of 120 s. Rounds with
        // no time limit have no cap.
        int timeXP = Mathf.CeilToInt(PF_StatsManager.GetStat<float>(PF_StatsManager.StatKey.GAME_DURATION));
        // Hit stats are summed over team slots 0 and 1.
        int hitXP = (PF_StatsManager.GetStat<int>(PF_StatsManager.StatKey.HITS_SCORED, 0) +
                     PF_StatsManager.GetStat<int>(PF_StatsManager.StatKey.HITS_SCORED, 1));
        hitXP *= 20;
        // The cap uses the current round limit; with a negative limit the cap is negative, so
        // infinite-time rounds skip it in the return below.
        int xpCap = (PF_StatsManager.GetStat<int>(PF_StatsManager.StatKey.ROUNDS_PLAYED)) * ((int)GetRoundTimeLimit() * 3);

        Debug.Log("XP Earned: Time: " + timeXP + " Hit: " + hitXP + " Max: " + xpCap);
        return infiniteTime ? timeXP + hitXP : Mathf.Min(timeXP + hitXP, xpCap);
    }

    public override void WaveCrashed(PF_Wave w)
    {
        PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.WAVES_CRASHED, 1);
    }

    public override void WaveParried(PF_Wave w)
    {
        base.WaveParried(w);

        // Parries count for the team slot of the wave's owner.
        PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.WAVES_PARRIED, 1, w.Owner.TeamSlot);
    }

    public override void StartGame()
    {
        // Re-enables every player component when the countdown ends.
        for (int i = 0; i < PF_GameplayManager.Players.Length; i++)
        {
            PF_GameplayManager.Players[i].enabled = true;
        }
    }

    /// <summary>
    /// GAME_DURATION and ROUNDS_PLAYED are logged additively, so each round's time and count add up
    /// over the match.
    /// </summary>
    public override void WrapupGame()
    {
        PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.GAME_DURATION, statTimer);
        PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.ROUNDS_PLAYED, 1);

        PF_GameplayManager.WrapupGame();
    }

    /// <summary>
    /// Runs only when a match (not just a round) is won. The first-match unlock and match count
    /// apply only when every player is human.
    /// </summary>
    private void MatchComplete()
    {
        // Unlock first match
        bool vsMatch = false;
        // Any AI player marks the match as played against AI, and the loop stops at the first one.
        foreach (PF_Character c in PF_GameplayManager.Players)
        {
            if (!c.IsHuman)
            {
                vsMatch = true;
                break;
            }
        }
        if (!vsMatch)
        {
            PF_UnlockManager.UnlockAchievement("FIRST_MATCH");
            PF_UnlockManager.AddToStat("MATCHES_PLAYED", 1);
        }

        if (PF_EnvironmentManager.instance.UseGimmick())
        {
            PF_UnlockManager.UnlockAchievement("WAVY_MODE");
        }

        if (!defaultRules)
        {
            PF_UnlockManager.UnlockAchievement("CUSTOM_MATCH");
        }

        // Write out stat info
        PF_StatsManager.GenerateFinalStats();

        // XP - Calculate before level up is detected
        int xpAccrued = GetXPReward();

        // XP is shown before it is granted, so the display gets the level before the gain and the
        // total after it.
        PF_UI.ShowXPDisplay(PF_UnlockManager.GetLevel(), xpAccrued, PF_UnlockManager.GetXP() + xpAccrued);
        PF_UnlockManager.GainXP(xpAccrued);
    }

    /// <summary>
    /// Shows the result of the round that just ended; called after TeamWinsRound has set
    /// gameResult, or after a time-out.
    /// </summary>
    public override void EndGame()
    {
        PF_GameplayManager.EndGame();
        for (int i = 0; i < PF_GameplayManager.Players.Length; i++)
        {
            PF_GameplayManager.Players[i].Deactivate();
        }

        // White is kept when neither team won, as in a draw.
        Color displayColor = Color.white;

        if (gameResult == Result.P1_WINS_MATCH || gameResult == Result.P1_WINS_ROUND)
            displayColor = PF_UI.PlayerColors[0];
        else if (gameResult == Result.P2_WINS_ROUND || gameResult == Result.P2_WINS_MATCH)
            displayColor = PF_UI.PlayerColors[1];

        // Let the teams know that the round has ended.
        for(int i = 0; i < PF_GameplayManager.Teams.Length; i++)
        {
            PF_GameplayManager.Teams[i].ExitDangerZone();
        }

        // Show results to display classes.
        switch (gameResult)
        {
            case Result.P1_WINS_MATCH:
                PF_UI.ShowEndGame(string.Format(LocalizationManager.GetTranslation("PLAYER_WINS"), 1) + "!!", displayColor, displayedGameStats, displayedPlayerStats, true);
                PF_UI.ShowWinQuote(PF_GameplayManager.GetActiveCharacterFromTeam((int)PF_Character.Side.LEFT).GetWinQuote(PF_GameplayManager.GetActiveCharacterFromTeam((int)PF_Character.Side.RIGHT).GetCharacterType()), PF_GameplayManager.Players[0].gameObject);
                MatchComplete();
                AudioManager.PlayOneShot2D(PF_SoundBank.instance.ko);
                AudioManager.PlayOneShot2D(PF_SoundBank.instance.ko);
                break;
            case Result.P2_WINS_MATCH:
                PF_UI.ShowEndGame(string.Format(LocalizationManager.GetTranslation("PLAYER_WINS"), 2) + "!!", displayColor, displayedGameStats, displayedPlayerStats, true);
                PF_UI.ShowWinQuote(PF_GameplayManager.GetActiveCharacterFromTeam((int)PF_Character.Side.RIGHT).GetWinQuote(PF_GameplayManager.GetActiveCharacterFromTeam((int)PF_Character.Side.LEFT).GetCharacterType()), PF_GameplayManager.Players[1].gameObject);
                MatchComplete();
                AudioManager.PlayOneShot2D(PF_SoundBank.instance.ko);
                AudioManager.PlayOneShot2D(PF_SoundBank.instance.ko);
                break;
            default:
                if (timeUp)
                {
                    PF_UI.ShowEndGame(LocalizationManager.GetTranslation("GENERAL_TIME") + "!!", displayColor, displayedGameStats, displayedPlayerStats, false);
                    AudioManager.PlayOneShot2D(PF_SoundBank.instance.ko);
                    AudioManager.PlayOneShot2D(PF_SoundBank.instance.ko);
                }
                else
                {
                    PF_UI.ShowEndGame(LocalizationManager.GetTranslation("KO") + "!!", displayColor, displayedGameStats, displayedPlayerStats, false);
                    AudioManager.PlayOneShot2D(PF_SoundBank.instance.ko);
                    AudioManager.PlayOneShot2D(PF_SoundBank.instance.ko);
                }
                break;
        }

        // Advanced after every round end, whatever the result, for the next PrepareRound label.
        roundNumber++;
    }

    public override void SetPause(bool pause)
    {
        PF_UI.ShowPause(pause);
    }

    public override float GetSpeedMultiplier()
    {
        return 1 + (speedModPerLevel * curLevel);
    }

    public override PF_Block SpawnBlock(PF_Cell c)
    {
        PF_Block newBlock = Factory.Instantiate(blockPrefab).GetComponent<PF_Block>();
        // The wild roll uses the active character on the cell's side: the block is wild when a
        // random value in 0 to 1 is at or below that character's WildChance.
        if (UnityEngine.Random.Range(0, 1.0f) <= (PF_GameplayManager.GetActiveCharacterFromSide(c.GetSide()).WildChance))
        {
            // The colour is copied from a random pooled block; wild blocks also pass true to
            // SetColorInitial.
            newBlock.SetColorInitial(pooledRandomBlock.GetRandomObject().GetComponent<PF_Block>().blockColor, true);
        }
        else
        {
            newBlock.SetColorInitial(pooledRandomBlock.GetRandomObject().GetComponent<PF_Block>().blockColor);
        }
        // The block is placed in its cell at once before it is returned to the caller.
        newBlock.SetCellImmediate(c);

        return newBlock;
    }

    /// <summary>
    /// Applies a hit from attacker to target and returns whether the target's team accepted it. An
    /// accepted hit may move the line, end the round, speed up the game and update the danger zone
    /// state.
    /// </summary>
    public override bool CharacterHit(PF_Character target, PF_Character attacker)
    {
        bool hit = target.Team.TakeHit(target);

        if (hit)
        {
            // Move game line closer to the player and update text accordingly
            int lineShift = ((target.MySide == PF_Character.Side.LEFT ? -1 : 1) * attacker.SpacesPerHit);
            lineShift *= GameManager.Inverted ? -1 : 1;
            int newLinePosition = PF_GameplayManager.Playfield.LinePosition + lineShift;

            // A shield of the target's team at the new position can absorb the shift; the hit is
            // still scored and logged.
            if (!HitShield(target.Team.TeamSlot, newLinePosition))
            {
                PF_GameplayManager.Playfield.ShiftLine(lineShift);
            }
            attacker.ScoreHit();
            PF_UI.TakeHitEffect(target.PlayerSlot);
            PF_UI.AddPopup(attacker.TeamSlot, PF_PopupGroup.PopupEvents.HIT_SCORED);

            PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.HITS_SCORED, 1, attacker.TeamSlot);

            if (!timeUp)
            {
                // Example: start 6 and hitsToWin 3. The line reaching 9 or more gives the round to
                // LEFT (RIGHT when inverted), and 3 or less gives it to RIGHT (LEFT when
                // inverted).
                if (PF_GameplayManager.Playfield.LinePosition >= (startingLinePos + hitsToWin))
                {
                    if (GameManager.Inverted)
                        TeamWinsRound((int)PF_Character.Side.RIGHT);
                    else
                        TeamWinsRound((int)PF_Character.Side.LEFT);
                    PF_GameplayManager.ActivateTimeDilation();
                }
                else if (PF_GameplayManager.Playfield.LinePosition <= (startingLinePos - hitsToWin))
                {
                    if (GameManager.Inverted)
                        TeamWinsRound((int)PF_Character.Side.LEFT);
                    else
                        TeamWinsRound((int)PF_Character.Side.RIGHT);
                    PF_GameplayManager.ActivateTimeDilation();
                }
                else if (curLevel < maxLevel)
                {
                    // Only hits that don't end the round take timePerHit off the level timer.
                    UpdateSpeedLevel(-timePerHit);
                }

                // One step before the losing edge (8 in the example above), the losing team enters
                // the danger zone and its warning turns on.
                if (PF_GameplayManager.Playfield.LinePosition == (startingLinePos + hitsToWin) - 1)
                {
                    int bottomPlayer = GameManager.Inverted ? (int)PF_Character.Side.LEFT : (int)PF_Character.Side.RIGHT;
                    PF_GameplayManager.Teams[bottomPlayer].EnterDangerZone(); // Enter the first hype zone
                    PF_UI.EnableWarning(bottomPlayer, true);
                }
                else
                {
                    int bottomPlayer = GameManager.Inverted ? (int)PF_Character.Side.LEFT : (int)PF_Character.Side.RIGHT;
                    // Leaving the danger zone grants a second wind only while the round continues;
                    // this also runs on hits that never reached the zone, where DangerTime decides
                    // whether a wind starts.
                    TeamExitDangerZone(bottomPlayer, !RoundOver());
                    if (RoundOver())
                        PF_UI.EnableWarning(bottomPlayer, false);
                }

                if (PF_GameplayManager.Playfield.LinePosition == (startingLinePos - hitsToWin) + 1)
                {
                    int topPlayer = GameManager.Inverted ? (int)PF_Character.Side.RIGHT : (int)PF_Character.Side.LEFT;
                    PF_GameplayManager.Teams[topPlayer].EnterDangerZone(); // Enter the first hype zone
                    PF_UI.EnableWarning(topPlayer, true);
                }
                else
                {
                    int topPlayer = GameManager.Inverted ? (int)PF_Character.Side.RIGHT : (int)PF_Character.Side.LEFT;
                    TeamExitDangerZone(topPlayer, !RoundOver());
                    if (RoundOver())
                        PF_UI.EnableWarning(topPlayer, false);
                }
            }
            else // Time is up because the game is dragging
            {
                // timeUp is cleared before TeamWinsRound, so the loser's Defeat gets false and
                // EndGame shows the KO text rather than the time text.
                timeUp = false;
                if (PF_GameplayManager.Playfield.LinePosition > startingLinePos)
                {
                    TeamWinsRound(GameManager.Inverted ? (int)PF_Character.Side.RIGHT : (int)PF_Character.Side.LEFT);
                }
                else if (PF_GameplayManager.Playfield.LinePosition < startingLinePos)
                {
                    TeamWinsRound(GameManager.Inverted ? (int)PF_Character.Side.LEFT : (int)PF_Character.Side.RIGHT);
                }
                else
                {
                    // A shield kept the line on its start, yet the hit still decides the round.
                    TeamWinsRound(attacker.TeamSlot);
                }
            }

            // The visual line moves to the winner's far edge on a win, and to the line's new
            // position otherwise.
            if (DidPlayerWin((int)PF_Character.Side.LEFT))
            {
                PF_EnvironmentManager.instance.SetLinePosition(GameManager.Inverted ? 0 : PF_GameplayManager.Playfield.Width, true);
            }
            else if (DidPlayerWin((int)PF_Character.Side.RIGHT))
            {
                PF_EnvironmentManager.instance.SetLinePosition(GameManager.Inverted ? PF_GameplayManager.Playfield.Width : 0, true);
            }
            else
            {
                PF_EnvironmentManager.instance.SetLinePosition(PF_GameplayManager.instance.playfield.LinePosition, true);
            }
        }
        return hit;
    }

    /// <summary>
    /// Destroys last round's shields and builds new ones for each side. Only the first shield per
    /// side starts active and the rest start inactive.
    /// </summary>
    private void SetupHandicap()
    {
        // Clear previous shields
        if (handicapShields != null)
        {
            foreach (PF_HandicapShield h in handicapShields)
            {
                if (h != null)
                    Destroy(h.gameObject);
            }
        }

        int[] shieldsPerSide = new int[2];
        if (GameManager.TransferData.ContainsKey("HandicapLEFT"))
        {
            // The handicap counts come from GameManager properties, and only when the matching key
            // is present; otherwise a side gets 0 shields.
            shieldsPerSide[(int)PF_Character.Side.LEFT] = GameManager.PlayerHandicapLeft;
        }
        if (GameManager.TransferData.ContainsKey("HandicapRIGHT"))
        {
            shieldsPerSide[(int)PF_Character.Side.RIGHT] = GameManager.PlayerHandicapRight;
        }

        handicapShields = PF_GameplayManager.Playfield.SetupShields(shieldsPerSide);
        if (handicapShields[(int)PF_Character.Side.LEFT, 0] != null)
            handicapShields[(int)PF_Character.Side.LEFT, 0].Activate();
        if (handicapShields[(int)PF_Character.Side.RIGHT, 0] != null)
            handicapShields[(int)PF_Character.Side.RIGHT, 0].Activate();

        for (int i = 1; i < handicapShields.GetLength(1); ++i)
        {
            if (handicapShields[(int)PF_Character.Side.LEFT, i] != null)
                handicapShields[(int)PF_Character.Side.LEFT, i].Deactivate();
            if (handicapShields[(int)PF_Character.Side.RIGHT, i] != null)
                handicapShields[(int)PF_Character.Side.RIGHT, i].Deactivate();
        }
    }

    /// <summary>
    /// Checks only the shields of the given team for one at the new line position. Returns that
    /// shield's TakeHit result, or false when none is there.
    /// </summary>
    private bool HitShield(int playerSlot, int newLinePosition)
    {
        for (int i = 0; i < handicapShields.GetLength(1); ++i)
        {
            if (handicapShields[playerSlot, i] != null && handicapShields[playerSlot, i].Position == newLinePosition)
            {
                return handicapShields[playerSlot, i].TakeHit();
            }
        }
        return false;
    }

    /// <summary>
    /// Records a round for the team. Reaching roundsToWin makes it a match win; otherwise it is a
    /// round win. Either way the round is then wrapped up.
    /// </summary>
    private void TeamWinsRound(int teamIndex)
    {
        roundsWon[teamIndex]++;
        PF_UI.RoundWon(teamIndex);
        PF_GameplayManager.Teams[teamIndex].Victory();
        // The loser is told whether the round ended on time.
        PF_GameplayManager.Teams[PF_GameplayManager.GetOppositePlayerIndex(teamIndex)].Defeat(timeUp);
        if (roundsWon[teamIndex] >= roundsToWin)
        {
            if (teamIndex == (int)PF_Character.Side.LEFT)
            {
                gameResult = Result.P1_WINS_MATCH;
            }
            else
            {
                gameResult = Result.P2_WINS_MATCH;
            }
        }
        else
        {
            if (teamIndex == (int)PF_Character.Side.LEFT)
            {
                gameResult = Result.P1_WINS_ROUND;
            }
            else
            {
                gameResult = Result.P2_WINS_ROUND;
            }
        }
        WrapupGame();
    }

    /// <summary>
    /// Logs the team's danger time, then clears the danger zone. With secondWind set and some
    /// danger time, it first starts a second wind whose length scales with that time.
    /// </summary>
    private void TeamExitDangerZone(int teamIndex, bool secondWind = false)
    {
        PF_Team team = PF_GameplayManager.Teams[teamIndex];
        PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.TIME_IN_DANGERZONE, team.DangerTime, teamIndex);
        if (secondWind && team.DangerTime > 0)
        {
            // Enter the second wind and exit hype zone 1
            float windLength = Mathf.Lerp(minSecondWindTime, maxSecondWindTime, Mathf.Clamp01(team.DangerTime / maxDangerTime));
            team.EnterSecondWind(windLength);
            PF_UI.AddPopup(teamIndex, PF_PopupGroup.PopupEvents.SECOND_WIND);
            PF_UI.EnableSecondWindBanner(teamIndex);
        }
        team.ExitDangerZone();
    }

    /// <summary>
    /// Only LEFT and RIGHT can win; any other index returns false.
    /// </summary>
    private bool DidPlayerWin(int playerIndex)
    {
        if (playerIndex == (int)PF_Character.Side.LEFT)
        {
            return (gameResult == Result.P1_WINS_MATCH || gameResult == Result.P1_WINS_ROUND);
        }
        else if (playerIndex == (int)PF_Character.Side.RIGHT)
        {
            return (gameResult == Result.P2_WINS_MATCH || gameResult == Result.P2_WINS_ROUND);
        }
        return false;
    }

    /// <summary>
    /// gameResult is reset to NONE in the prepare steps, so any other value means the round has
    /// been decided.
    /// </summary>
    private bool RoundOver()
    {
        return gameResult != Result.NONE;
    }

    /// <summary>
    /// Adds change (negative to count down) to the level timer. When it hits zero below maxLevel,
    /// it raises the level and refills the bar. Example: timer 5, a hit adds -10, giving -5; the
    /// level goes up and 20 is added, giving 15, and the fill is 1 - 15/20 = 0.25.
    /// </summary>
    public void UpdateSpeedLevel(float change)
    {
        if (curLevel < maxLevel + 1)
        {
            levelTimer += change;
            if (levelTimer <= 0 && curLevel < maxLevel)
            {
                SetLevel(curLevel + 1);
                if (curLevel < maxLevel)
                    levelTimer += timePerSpeedLevel;
                else
                    ResetTimer();
            }
        }
        if (curLevel < maxLevel)
        {
            PF_UI.UpdateLevelFill(1 - (levelTimer / timePerSpeedLevel));
        }
    }

    public void ResetTimer()
    {
        levelTimer = timePerSpeedLevel;
        PF_UI.UpdateLevelFill(1.0f);
    }

    /// <summary>
    /// Negative levels clamp to 0; there is no upper clamp here, and callers keep levels at or
    /// below maxLevel.
    /// </summary>
    public void SetLevel(int l, bool playSound = true)
    {
        if (l < 0)
        {
            l = 0;
        }
        curLevel = l;
        PF_UI.UpdateLevelLabel(curLevel);

        PF_GameplayManager.SetAllSpeedLevels(1 + (speedModPerLevel * curLevel));
        PF_UI.instance.levelObject.GetComponent<Animation>().Play("TimerLevelUp");
        if (playSound)
            AudioManager.PlayOneShot2D(PF_SoundBank.instance.soundLevelUp, true);

        // The speed achievement is given only under default rules, and only when the level set
        // equals maxLevel.
        if (defaultRules && l == maxLevel)
        {
            PF_UnlockManager.UnlockAchievement("SPEED_LEVEL");
        }
    }

    /// <summary>
    /// Ends the round by line position when time runs out. When the line sits at its start, the
    /// round goes to sudden death, and timeUp stays set so the next accepted hit decides the round
    /// in CharacterHit.
    /// </summary>
    private void TimesUp()
    {
        if (timeUp)
        {
            return;
        }
        timeUp = true;
        if (PF_GameplayManager.Playfield.LinePosition > startingLinePos)
        {
            TeamWinsRound(GameManager.Inverted ? (int)PF_Character.Side.RIGHT : (int)PF_Character.Side.LEFT);
        }
        else if (PF_GameplayManager.Playfield.LinePosition < startingLinePos)
        {
            TeamWinsRound(GameManager.Inverted ? (int)PF_Character.Side.LEFT : (int)PF_Character.Side.RIGHT);
        }
        else
        {
            EnterSuddenDeath();
        }
    }

    private void EnterSuddenDeath()
    {
        // Sudden death cancels every team's second wind before the banner is shown.
        suddenDeath = true;
        foreach (PF_Team t in PF_GameplayManager.Teams)
        {
            t.ExitSecondWind();
        }
        PF_UI.SuddenDeath();
    }
}
