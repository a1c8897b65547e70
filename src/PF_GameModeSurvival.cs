/*
 * Runs a one-player survival match against a computer-controlled environment character on the
 * right half of the board. CreateGame, PrepareRound and StartGame set up the players, UI and
 * timers. Update then counts down the pre-game delay. During play it advances the speed level,
 * time points, burst cycle and the enemy's alternating swap-then-attack loop. Each playfield
 * change rebuilds the list of same-color block groups on the enemy side, which DoSwap and
 * GetAttackGroup use to grow and target the largest group. Hits push the line toward the player,
 * and a shift of hitsToWin spaces from the start ends the game through WrapupGame.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Extension of PF_GameMode to provide Arcade Survival Mode functionality
/// Adds a second character that attacks on a timed delay, destroying the largest group on their side of the board
/// The goal is to survive the assault.
/// </summary>
public class PF_GameModeSurvival : PF_GameMode
{
    // Timer values

   //delay before the first enemy action
   public float startingActionDelay = 3f;

   //delay between enemy attacks
   public float attackDelay = 1.5f;

   //maximum delay between enemy swaps
   public float maxSwapDelay = 1.75f;

   //minimum delay between enemy swaps
   public float minSwapDelay = 1.25f;

   //timer that tracks when the next enemy action will occur
   private float actionTimer;

   /// <summary>
   /// Set to half of each new swap delay in DoAttack.
   /// </summary>
   private float visibleTimer;

   //extra delay before the next enemy action after a hit
   private const float DELAY_AFTER_HIT = 2f;

   //the next action the enemy will take
   private ActionType nextAction;


   /// <summary>
   /// SWAP is the enum's default value, so nextAction starts as SWAP and the first enemy action
   /// after startingActionDelay is a swap; DoSwap and DoAttack then alternate the two.
   /// </summary>
   public enum ActionType
   {
      SWAP,
      ATTACK
   }



   // Playfield logic 
   //current value of the board (based on some kind of equation)
   private float currentBoardValue;

   //maximum possible value of the board (every space set to only one type)
   private float maxBoardValue;

   //the groups of cells currently on the playfield
   private List<List<PF_Cell>> currentCellGroups = new List<List<PF_Cell>>();

   //how many blocks are currently in the playfield of each color
   private int[] blockCounts;
   /// <summary>
   /// Number of separate groups per block color on the enemy side, indexed by the color's integer
   /// value and rebuilt in PlayfieldUpdatedCallback; color values must fall in 0-7 to fit the
   /// arrays made in Awake.
   /// </summary>
   private int[] blockGroupCounts;


   //difficulty increasing
   //how much time it takes to earn another speed level
   public float timePerSpeedLevel = 20f;

   //countdown before the game starts
   public float startDelay = 3f;

   //speed multiplier per speed level
   public float speedModPerLevel = .05f;
   /// <summary>
   /// Per-level increase in how fast the countdown to a swap runs; attack countdowns ignore it (see
   /// GetCurrentActionDelayMultiplier).
   /// </summary>
   public float actionDelayPerLevel = .05f;

   //counter for survival time
   private float statTimer;

   //timer for delay at the start of the game
   private float gameTimer;

   //maximum spped level
   public int maxLevel = 10;


   //how many hits the player can take before they lose
   public int hitsToWin = 3;

   //environment character
   public PF_Character_Environment environmentCharacter;

   //timer until the next speed level
   private float levelTimer;

   /// <summary>
   /// Counts down timePointInterval between time-based point awards.
   /// </summary>
   private float pointTimer;

   /// <summary>
   /// Between bursts it counts down to the next burst; during a burst it counts down the burst's
   /// remaining length.
   /// </summary>
   private float burstTimer;
   /// <summary>
   /// Restarted to crashDelay on every crash; batched crash points are paid once it runs out.
   /// </summary>
   private float crashTimer;

   /// <summary>
   /// Found in BuildUI; AddPoints uses it, so BuildUI has to run first, as CreateGame does.
   /// </summary>
   private PF_ScoreDisplay scoreDisplay;

   [Header("Scoring Values")]
   public int pointsPerBlock = 10; //10 * group (small groups give less points than big ones)
   public int pointsPerWaveCrashed = 100;
   public int pointsPerSpecial = 500;
   /// <summary>
   /// Applied in AddPoints while team 0 is in the danger zone, e.g. 100 points become 150.
   /// </summary>
   public float dangerZoneMulti = 1.5f;
   /// <summary>
   /// Seconds between awards of pointsPerSecond, so with these defaults play earns 100 points every
   /// 2 seconds.
   /// </summary>
   public float timePointInterval = 2f;
   public int pointsPerSecond = 100;
   /// <summary>
   /// Multiplied by the whole seconds of gameTimer at the first hit: 45.7 seconds gives 45 * 20 =
   /// 900.
   /// </summary>
   public int pointsPerSecondBeforeHit = 20; //points per second before first hit



   [Header("Burst Values")]
   public float minBurstDelay = 20f;
   public float maxBurstDelay = 30f;
   public float minBurstDuration = 5f;
   public float maxBurstDuration = 8f;
   /// <summary>
   /// Multiplies the enemy action countdown while a burst is active.
   /// </summary>
   public float burstSpeedMultiplier = 2f;
   /// <summary>
   /// Stays at 1 outside a burst; Update treats any value above 1 as an active burst.
   /// </summary>
   private float currentBurstMultiplier = 1f;
   /// <summary>
   /// Quiet period after the last crash before the batched crash points are awarded.
   /// </summary>
   public float crashDelay = 0.4f;


   /// <summary>
   /// Largest group chosen by GetAttackGroup; its blocks stay outlined until DoAttack clears the
   /// outlines.
   /// </summary>
   private List<PF_Cell> attackGroup;

   /// <summary>
   /// Crashes counted since the last payout; it keeps accumulating across frames while each crash
   /// comes within crashDelay of the previous one.
   /// </summary>
   private int wavesCrashedThisFrame;

   private int score;
   
   /// <summary>
   /// Per-player stats passed to the end screen in EndGame.
   /// </summary>
   private PF_StatsManager.StatKey[] displayedPlayerStats = 
   {
      PF_StatsManager.StatKey.ATTACK,
      PF_StatsManager.StatKey.SUPER_ATTACK,
      PF_StatsManager.StatKey.HYPE_ACTIVATED,
      PF_StatsManager.StatKey.SWAPS,
      PF_StatsManager.StatKey.WAVE_BLOCKS_SENT,
      PF_StatsManager.StatKey.GROUND_COVERED,
      PF_StatsManager.StatKey.BARRIER_LAYERS_FORMED,
      PF_StatsManager.StatKey.WAVES_PARRIED,
      PF_StatsManager.StatKey.ATTACK_INTERRUPTED,
      PF_StatsManager.StatKey.BIGGEST_WAVE,
      PF_StatsManager.StatKey.TIME_IN_DANGERZONE
   };

   /// <summary>
   /// Game-wide stats for the end screen; WaveCrashed and WrapupGame log these with slot -1.
   /// </summary>
   private PF_StatsManager.StatKey[] displayedGameStats =
   {
       PF_StatsManager.StatKey.GAME_DURATION,
       PF_StatsManager.StatKey.WAVES_CRASHED,
      PF_StatsManager.StatKey.SCORE
   };

   /// <summary>
   /// Line position at game start, half the grid width with integer division (13 gives 6);
   /// CharacterHit measures danger and game over from it.
   /// </summary>
   private int startingLinePos;

   /// <summary>
   /// Set by the first successful hit so the time bonus is paid only once.
   /// </summary>
   private bool firstHit;
   
   /// <summary>
   /// actionTimer is seeded here, so the first enemy swap waits startingActionDelay of scaled time
   /// once play begins.
   /// </summary>
   private void Awake()
   {
      blockCounts = new int[8];
      blockGroupCounts = new int[8];

      actionTimer = startingActionDelay;
   }

   /// <summary>
   /// Set in WrapupGame and read by EndGame to flag the high score display.
   /// </summary>
   private bool isHighscore;

   void Start()
   {
      //calculate the starting line position
      startingLinePos = PF_GameplayManager.Playfield.grid.width / 2; 

      //set the environment character to be on the right side
      environmentCharacter.SetSide(PF_Character.Side.RIGHT);

      PF_UI.UpdateTime(0f);
   }

   private void Update()
   {
      // gameTimer holds the countdown set in PrepareRound; when it reaches zero, StartGame
      // switches to play.
      if (PF_GameplayManager.State == PF_GameplayManager.GameState.PREGAME)
      {
         gameTimer -= Time.deltaTime;
         PF_UI.UpdateCountdown(gameTimer);
         if (gameTimer <= 0f)
            PF_GameplayManager.StartGame();
      }
      else if (PF_GameplayManager.State == PF_GameplayManager.GameState.PLAYING)
      {
         // Passes negative elapsed time because UpdateSpeedLevel adds its argument to the level
         // countdown.
         UpdateSpeedLevel(-Time.deltaTime);

         statTimer += Time.deltaTime;
         // After the countdown gameTimer counts up from its leftover value (zero or slightly
         // below), so it reads as seconds played.
         gameTimer += Time.deltaTime;


         pointTimer -= Time.deltaTime;
         if (pointTimer <= 0f)
         {
            // Adding the interval rather than resetting keeps any overshoot, so awards keep a
            // fixed cadence whatever the frame length.
            pointTimer += timePointInterval;
            AddPoints(pointsPerSecond, "TIME");
         }

         // Scaled time, e.g. at level 4 with actionDelayPerLevel 0.05 a swap countdown runs at
         // 1.2, and a burst multiplier of 2 makes it 2.4, so a 1.5-second delay passes in 0.625
         // real seconds.
         float timeStep = Time.deltaTime * GetCurrentActionDelayMultiplier() * currentBurstMultiplier;
         actionTimer -= timeStep;
         // DoSwap and DoAttack each set the next action and reset actionTimer, so one timeout
         // fires one action.
         if (actionTimer <= 0f)
         {
            switch (nextAction)
            {
               case ActionType.SWAP:
                  DoSwap();
                  break;

               case ActionType.ATTACK:
                  DoAttack();
                  break;
            }
         }
         crashTimer -= Time.deltaTime;
         // Crashes within crashDelay of each other extend the wait and are paid together, e.g.
         // three crashes give one 300-point CRASH X3 award.
         if (crashTimer <= 0f && wavesCrashedThisFrame > 0)
         {
            AddPoints(wavesCrashedThisFrame * pointsPerWaveCrashed, $"CRASH X{wavesCrashedThisFrame}");
            wavesCrashedThisFrame = 0;
         }


         // During a burst the timer runs in real time; between bursts it runs faster with speed
         // level, e.g. level 10 at 0.05 per level makes it run 1.5 times as fast.
         if (currentBurstMultiplier > 1f)
         {
            burstTimer -= Time.deltaTime;
         }
         else
         {
            burstTimer -= Time.deltaTime * (1f + curLevel * speedModPerLevel);
         }

         // On timeout outside a burst, a random duration starts a burst; when a burst runs out, a
         // new random delay starts and the multiplier returns to 1.
         if (burstTimer <= 0f)
         {
            if (currentBurstMultiplier <= 1f)
            {
               burstTimer = UnityEngine.Random.Range(minBurstDuration, maxBurstDuration);
               currentBurstMultiplier = burstSpeedMultiplier;
            }
            else
            {
               ResetBurstTimer();
               currentBurstMultiplier = 1f;
            }
         }

         PF_UI.UpdateTime(gameTimer);
      }
   }

   /// <summary>
   /// Only swap countdowns speed up with level; an attack countdown runs at rate 1, so the outlined
   /// target is shown for attackDelay of time scaled only by bursts.
   /// </summary>
   private float GetCurrentActionDelayMultiplier()
   {
      if (nextAction == ActionType.ATTACK)
      {
         return 1f;
      }
      else
      {
         return 1f + curLevel * actionDelayPerLevel;
      }
   }

   /// <summary>
   /// The multiplied value is truncated toward zero, e.g. 25 * 1.5 = 37.5 scores 37, and the popup
   /// shows the final value.
   /// </summary>
   private void AddPoints(int value, string message = "")
   {
      float finalScoreMultiplier = 1f;
      if (PF_GameplayManager.Teams[0].InDanger)
      {
         finalScoreMultiplier = dangerZoneMulti;
      }

      int finalScoreValue = (int)(value * finalScoreMultiplier);
      score += finalScoreValue;

      scoreDisplay.AddScorePopup(message, finalScoreValue);
   }

   public override void WaveCrashed(PF_Wave w)
   {
      // Only waves not owned by player 0 count toward crash points, but every crash is logged as a
      // game stat.
      if (w.Owner != PF_GameplayManager.Players[0])
      {
         WaveWasCrashed();
      }   
      PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.WAVES_CRASHED, 1, -1);
   }
   public override void WaveParried(PF_Wave w)
   {
      // Parried waves not owned by player 0 also feed the crash-point batch.
      base.WaveParried(w);
      if (w.Owner != PF_GameplayManager.Players[0])
      {
         WaveWasCrashed();
      }
      PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.WAVES_PARRIED, 1, w.Owner.TeamSlot);
   }
   private void ResetBurstTimer()
   {
      // Random wait before the next burst, measured in the level-scaled time Update uses between
      // bursts.
      burstTimer = UnityEngine.Random.Range(minBurstDelay, maxBurstDelay); 
   }

   private void WaveWasCrashed()
   {
      // Each crash restarts the quiet window, so a steady stream of crashes postpones the payout.
      wavesCrashedThisFrame++;
      crashTimer = crashDelay;
   }

   public override void CreateGame()
   {
      // Subscribed here so every playfield change rebuilds the enemy-side groups that DoSwap and
      // GetAttackGroup use.
      PF_GameplayManager.Playfield.PlayfieldUpdatedDelegate += PlayfieldUpdatedCallback;

      PF_EnvironmentManager.instance.SetupEnvironment();
      PF_GameplayManager.instance.NumHumanPlayers = 0;
      PF_GameplayManager.SetTeamSize(1);

      //create players
      PF_GameplayManager.Players = new PF_Character[2];

      // Slot 1 is the environment character; InitializePlayer below fills slot 0 from the menu's
      // transfer data.
      PF_GameplayManager.Players[1] = environmentCharacter;
      PF_GameplayManager.Teams[1].AddCharacter(environmentCharacter);

      PF_GameplayManager.InitializePlayer((GameObject)GameManager.TransferData["CharacterSelection" + 0], 0, PF_Character.Side.LEFT);
      PF_GameplayManager.Players[0].SelectedPalette = (int)GameManager.TransferData["Palette" + 0];

      // Without a controller assignment NumHumanPlayers stays 0, and PrepareRound then shows the
      // attract-mode UI.
      if (GameManager.TransferData.ContainsKey("ControllerAssignment" + 0))
      {
         PF_GameplayManager.Players[0].ControllerNumber = (int)GameManager.TransferData["ControllerAssignment" + 0];
         PF_GameplayManager.instance.NumHumanPlayers++;
      }

      PF_GameplayManager.Players[0].InitializeInput(false);

      BuildUI();

      scoreDisplay.SetScore(0);
      scoreDisplay.multiDisplayGroup.SetActive(false);


      PF_UI.ShowRoundMarkers(0);


      //Init second player here
      environmentCharacter.IsHuman = false;
      environmentCharacter.PlayerSlot = 1;
      environmentCharacter.ControllerNumber = -1;
      environmentCharacter.MovementEnabled = false;
      // Player attacks and special attacks score through AddPoints.
      PF_GameplayManager.Players[0].AttackWithBlocksDelegate += (blocks) => { PlayerAttackCallback(blocks); };
      PF_GameplayManager.Players[0].SpecialAttackDelegate += (blocks) => { SpecialAttackCallback(blocks); };


      PF_StatsManager.instance.Setup(PF_GameplayManager.Players);
      environmentCharacter.ShowSprite(false);
   }

   public override void PrepareRound()
   {
      PF_Playfield.Setup(playfieldWidth, playfieldHeight);

      PF_EnvironmentManager.instance.SetLinePosition(PF_GameplayManager.Playfield.Width / 2);


      // gameTimer serves as the pre-game countdown here and as the elapsed-time counter during
      // play.
      gameTimer = startDelay; 

      PF_UI.UpdateLevelFill(0f);
      PF_UI.UpdateLevelLabel(0);

      PF_UI.instance.playerHuds[0].hypeLabel.text = PF_GameplayManager.Players[0].GetHypeText();
      PF_UI.instance.attractModeUI.SetActive(PF_GameplayManager.instance.NumHumanPlayers == 0);

      PF_UI.instance.playerHuds[0].ShowRoundMarkers(0);

      PF_UI.instance.playerHuds[1].gameObject.SetActive(false);
      PF_UI.IntroCameraMotion();

      levelTimer = timePerSpeedLevel;

      // Same formula as GetSpeedMultiplier: 1 + speedModPerLevel * curLevel.
      PF_GameplayManager.SetAllSpeedLevels(1f + speedModPerLevel * curLevel);

      PF_StatsManager.instance.PrepareRound();
   }

   public override void StartGame()
   {
      PF_GameplayManager.Players[0].enabled = true;

      // The point and burst timers start only when play starts.
      pointTimer = timePointInterval;
      ResetBurstTimer();
   }

   public override void WrapupGame()
   {   
      PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.GAME_DURATION, statTimer, -1);
      PF_StatsManager.LogStatAdditive(PF_StatsManager.StatKey.TIME_IN_DANGERZONE, PF_GameplayManager.Teams[0].DangerTime, 0);

      // SCORE has to be logged here before EndGame, because GetXPReward reads this stat.
      PF_StatsManager.LogStat(PF_StatsManager.StatKey.SCORE, score, -1);


      isHighscore = false;
      // The high score is kept per player and per selected mode name in upper case.
      if (PF_StatsManager.UpdateHighScore(PF_GameplayManager.Players[0], GameManager.SelectedMode.ToUpper(), score))
      {
         Debug.Log("New High Score: " + score);
         isHighscore = true;
      }

      if (score > 100000)
      {
         PF_UnlockManager.UnlockAchievement("ENDLESS_HIGH_SCORE");
      }

      scoreDisplay.HideScore();
      PF_GameplayManager.WrapupGame();
   }

   public override void EndGame()
   {
      PF_GameplayManager.EndGame();
      PF_GameplayManager.Teams[0].ExitDangerZone();

      scoreDisplay.ShowHighScore(score, isHighscore);


      PF_UI.ShowEndGame("GAME OVER", Color.white, displayedGameStats, displayedPlayerStats);

      // The score display stays visible for 5 seconds after the end screen appears.
      StartCoroutine(HideScore());

      
      // The shown total adds the earned XP to the current XP before GainXP applies it.
      int xpEarned = GetXPReward();
      PF_UI.ShowXPDisplay(PF_UnlockManager.GetLevel(), xpEarned, PF_UnlockManager.GetXP() + xpEarned);
      PF_UnlockManager.GainXP(xpEarned);
   }

   private System.Collections.IEnumerator HideScore()
   {
      yield return new WaitForSeconds(5f);
      scoreDisplay.gameObject.SetActive(false);
   }

   public override void SetPause(bool pause)
   {
      Debug.Log("Show Pause Menu: " + pause.ToString());
      PF_UI.ShowPause(pause);
   }

   private void PlayerAttackCallback(PF_Block[] blocks)
   {
      AddPoints(blocks.Length * blocks.Length * pointsPerBlock, $"ATTACK X{blocks.Length}");
   }

   protected override void BuildUI()
   {
      base.BuildUI();
      scoreDisplay = FindObjectOfType<PF_ScoreDisplay>();
   }


   public override float GetSpeedMultiplier()
   {
      return 1f + speedModPerLevel * curLevel;
   }


   /// <summary>
   /// change is negative elapsed time. On timeout the level rises and the countdown refills. Below
   /// max it adds timePerSpeedLevel to keep the overshoot; at max it resets and pins the fill at 1.
   /// At maxLevel the countdown keeps running, but no further level is gained. Example:
   /// timePerSpeedLevel 20 with levelTimer 5 shows a fill of 0.75.
   /// </summary>
   private void UpdateSpeedLevel(float change)
   {
      if (curLevel < maxLevel + 1)
      {
         levelTimer += change;
         if (levelTimer <= 0f && curLevel < maxLevel)
         {

            curLevel++;
            if (curLevel < maxLevel)
            {
               levelTimer += timePerSpeedLevel;
               PF_UI.instance.levelObject.GetComponent<Animation>().Play("TimerLevelUp");
            }
            else
            {
               levelTimer = timePerSpeedLevel;
               PF_UI.UpdateLevelFill(1f);
               PF_UI.instance.levelObject.GetComponent<Animation>().Play("TimerLevelUp");
            }

            PF_UI.UpdateLevelLabel(curLevel);
            PF_GameplayManager.SetAllSpeedLevels(1f + speedModPerLevel * curLevel);

            AudioManager.PlayOneShot2D(PF_SoundBank.instance.soundLevelUp, true);


         }
      }
      if (curLevel < maxLevel)
      {
         PF_UI.UpdateLevelFill(1f - levelTimer / timePerSpeedLevel);
      }
   }

   /// <summary>
   /// Adds GroupSize * exponent^(GroupSize - 1) for each block group among the given cells,
   /// skipping barrier cells, so larger groups weigh more than linearly: a group of 3 at 1.25 gives
   /// 3 * 1.5625 = 4.6875. Removing a scored group's cells from the copy counts each group once.
   /// </summary>
   private float CalculateTotalBoardValue(List<PF_Cell> cellsList, float valueExponent = 1.25f)
   {
      float totalValue = 0f;
      List<PF_Cell> tempList = new List<PF_Cell>(cellsList);

      while (tempList.Count > 0)
      {
         if (tempList[0].IsBlockValid() && tempList[0].CurBarrier == null)
         {

            List<PF_Block> group = tempList[0].block.GetBlockGroup();
            totalValue += tempList[0].block.GroupSize * Mathf.Pow(valueExponent, tempList[0].block.GroupSize - 1);

            for (int i = 0; i < group.Count; i++)
            {
               tempList.Remove(group[i].cell);
            }
            continue;
         }
         tempList.RemoveAt(0);
      }

      return totalValue;
   }


   /// <summary>
   /// Counts the enemy side's blocks per color, skipping barrier cells, and scores each color as if
   /// all its blocks formed one group, e.g. 4 blocks of a color give 4 * 1.953125 = 7.8125; a color
   /// with no blocks adds 0.
   /// </summary>
   private float CalculateMaximumValue(float valueExponent = 1.25f)
   {
      float maxValue = 0f;

      for (int i = 0; i < blockCounts.Length; i++)
      {
         blockCounts[i] = 0;
      }

      List<PF_Cell> cellsOnSide = PF_Playfield.GetCellsForSide(environmentCharacter.MySide);

      for (int i = 0; i < cellsOnSide.Count; i++)
      {
         if (cellsOnSide[i].IsBlockValid() && cellsOnSide[i].CurBarrier == null)
         {
            blockCounts[(int) (cellsOnSide[i].block.blockColor)]++;
         }
      }

      for (int i = 0; i < blockCounts.Length; i++)
      {
         maxValue += blockCounts[i] * Mathf.Pow(valueExponent, blockCounts[i] - 1);
      }

      return maxValue;
   }

   /// <summary>
   /// Unlike the two value calculations, the group rebuild includes cells under a barrier. Each
   /// group's cells are removed from the work list once found, so no group is added twice.
   /// </summary>
   private void PlayfieldUpdatedCallback()
   {
      List<PF_Cell> boardCells = new List<PF_Cell>(PF_Playfield.GetCellsForSide(environmentCharacter.MySide));

      currentBoardValue = CalculateTotalBoardValue(boardCells);
      maxBoardValue = CalculateMaximumValue();

      currentCellGroups.Clear();

      for (int i = 0; i < blockGroupCounts.Length; i++)
      {
         blockGroupCounts[i] = 0;
      }

      while (boardCells.Count > 0)
      {
         if (boardCells[0].IsBlockValid())
         {
            List<PF_Block> blockGroup = boardCells[0].block.GetBlockGroup();
            List<PF_Cell> cellGroup = new List<PF_Cell>();

            for (int i = 0; i < blockGroup.Count; i++)
            {
               cellGroup.Add(blockGroup[i].cell);
               boardCells.Remove(blockGroup[i].cell);
            }
            blockGroupCounts[(int) (blockGroup[0].blockColor)]++;
            currentCellGroups.Add(cellGroup);
            continue;
         }
         boardCells.Remove(boardCells[0]);
      }
   }

   /// <summary>
   /// Expects at least one group on the enemy side, because the first cell of the largest group is
   /// read directly.
   /// </summary>
   public void DoSwap()
   {
      environmentCharacter.CurState = PF_Character.State.STANDING;
      List<PF_Cell> largestGroup = GetLargestGroup();
      PF_Cell[] swapCells = new PF_Cell[2];

      List<PF_Cell> smallestGroupOfSameColor = largestGroup;

      // Looks for the smallest other group of the same color; if there is none, the donor stays
      // the largest group itself.
      for (int i = 0; i < currentCellGroups.Count; i++)
      {
         if (currentCellGroups[i][0].block.ColorEquals(largestGroup[0].block.blockColor) && currentCellGroups[i].Count < smallestGroupOfSameColor.Count && currentCellGroups[i][0] != smallestGroupOfSameColor[0])
         {
            smallestGroupOfSameColor = currentCellGroups[i];
         }
      }

      // A random block from the donor group is swapped into a random cell bordering the largest
      // group, which moves a same-colored block next to it; with no bordering cell, no swap
      // happens but the attack is still scheduled.
      swapCells[0] = smallestGroupOfSameColor[UnityEngine.Random.Range(0, smallestGroupOfSameColor.Count)];

      List<PF_Cell> availableCells = PF_Playfield.GetCellsAdjacentToGroup(largestGroup);
      if (availableCells.Count > 0)
      {
         swapCells[1] = availableCells[UnityEngine.Random.Range(0, availableCells.Count)];
         
         PF_Playfield.SwapBlocks(swapCells[0], swapCells[1]);

         AudioManager.PlayOneShot(PF_SoundBank.instance.blockSwap, true, transform.position);
      }

      // Groups are rebuilt after the swap so GetAttackGroup targets the board as it now stands.
      PlayfieldUpdatedCallback();

      nextAction = ActionType.ATTACK;
      // attackDelay is the time between outlining the target and the attack.
      actionTimer = attackDelay;
      GetAttackGroup();
   }

   /// <summary>
   /// The strict comparison keeps the first of equally large groups; with no groups it returns an
   /// empty list.
   /// </summary>
   private List<PF_Cell> GetLargestGroup()
   {
      List<PF_Cell> largestGroup = new List<PF_Cell>();
      for (int i = 0; i < currentCellGroups.Count; i++)
      {
         if (currentCellGroups[i].Count > largestGroup.Count)
         {
            largestGroup = currentCellGroups[i];
         }
      }
      return largestGroup;
   }

   public void GetAttackGroup()
   {
      attackGroup = GetLargestGroup();

      for (int i = 0; i < attackGroup.Count; i++)
      {
         if (attackGroup[i].IsBlockValid())
         {
            attackGroup[i].block.OutlineOverride = true;
         }
      }

      // The enemy moves onto a random cell of the target; PlayfieldUpdated then runs
      // PlayfieldUpdatedCallback through the delegate added in CreateGame.
      environmentCharacter.SetCell(attackGroup[UnityEngine.Random.Range(0, attackGroup.Count)]);
      PF_Playfield.PlayfieldUpdated();
   }

   public void DoAttack()
   {
      environmentCharacter.CurState = PF_Character.State.ATTACKING;
      environmentCharacter.Attack();
      nextAction = ActionType.SWAP;
      actionTimer = GetSwapDelay();
      visibleTimer = actionTimer / 2f;

      // Clears the outlines that GetAttackGroup set, across the whole enemy side.
      foreach (PF_Cell c in PF_Playfield.GetCellsForSide(environmentCharacter.MySide))
      {
         if (c.block != null)
         {
            c.block.DisableOutlines();
         }
      }
   }

   public override bool CharacterHit(PF_Character target, PF_Character attacker)
   {
      bool hit = target.Team.TakeHit(target);

      if (hit)
      {
         // The line moves toward the target's side (left for LEFT, right for RIGHT), a
         // distance of the attacker's SpacesPerHit.
         PF_GameplayManager.Playfield.ShiftLine((target.MySide == PF_Character.Side.LEFT ? -1 : 1) * attacker.SpacesPerHit);
         PF_UI.TakeHitEffect(target.PlayerSlot);


         if (!firstHit)
         {
            firstHit = true;
            AddPoints(pointsPerSecondBeforeHit * Mathf.FloorToInt(gameTimer), "FIRST HIT TIME BONUS");
         }

         // With startingLinePos 6 and hitsToWin 3, a line at 3 or less ends the game and a line at
         // exactly 4 enters the danger zone; hits on the enemy move the line right, so only hits
         // on the player reach these values.
         if (PF_GameplayManager.Playfield.LinePosition <= startingLinePos - hitsToWin)
         {
            GameOver();
         }
         else
         {
            if (PF_GameplayManager.Playfield.LinePosition == startingLinePos - hitsToWin + 1)
            {
               PF_GameplayManager.Teams[0].EnterDangerZone();
               PF_UI.EnableWarning(0, true);
               scoreDisplay.ShowMulti(2, "DANGER");
            }
            PF_EnvironmentManager.instance.SetLinePosition(PF_GameplayManager.instance.playfield.LinePosition, true);
         }
         // Adds scaled time to the running countdown, which postpones the enemy's next action.
         actionTimer += DELAY_AFTER_HIT;
      }
      return hit;
   }

   private void GameOver()
   {
      PF_EnvironmentManager.instance.SetLinePosition(0, true);
      WrapupGame();
   }

   float GetSwapDelay()
   {
      return UnityEngine.Random.Range(minSwapDelay, maxSwapDelay);
   }

   private void SpecialAttackCallback(PF_Block[] blocks)
   {
      AddPoints(pointsPerSpecial, "SPECIAL ATTACK");
   }

   public override int GetXPReward()
   {
      // Integer division of the SCORE stat logged in WrapupGame, e.g. 12,000 points give 200 XP.
      return PF_StatsManager.GetStat<int>(PF_StatsManager.StatKey.SCORE, -1) / 60;
   }
}
