/*
 * Collects per-round match statistics in dictionaries keyed by StatKey, folds all rounds into one
 * final table, and persists high scores. Setup creates the round list and has each character
 * register its handlers. PrepareRound then starts a new PF_RoundStats that becomes the current
 * round, and the static LogStat and LogStatAdditive calls write into it, converting each value to
 * the key's int or float type. GenerateFinalStats builds a fresh table from every recorded round,
 * taking maxima for max keys and sums for the rest. It then makes that table the current round, so
 * later reads see the totals.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

using System;

public class PF_StatsManager : MonoBehaviour
{

    /// <summary>
    /// Set by each Awake, so the most recently woken manager wins; every static member goes through
    /// it.
    /// </summary>
    public static PF_StatsManager instance;

    /// <summary>
    /// Holds one entry per PrepareRound call, in order; Setup recreates it empty.
    /// </summary>
    List<PF_RoundStats> roundStats;

    PF_RoundStats finalStats;
    /// <summary>
    /// Target of all logging: points at the last prepared round, or at finalStats after
    /// GenerateFinalStats.
    /// </summary>
    PF_RoundStats currentRound;
    /// <summary>
    /// Stays null until GenerateFinalStats runs.
    /// </summary>
    public PF_RoundStats FinalStats
    {
        get
        {
            return finalStats;
        }
    }

    public static PF_RoundStats CurrentRound
    {
        get
        {
            return instance.currentRound;
        }
    }

    public Dictionary<StatKey, string> DisplayNames
    {
        get
        {
            return displayNames;
        }
    }

    /// <summary>
    /// Has a label for every StatKey member, so a lookup by any key succeeds.
    /// </summary>
    Dictionary<StatKey, string> displayNames = new Dictionary<StatKey, string>() {
        {StatKey.ATTACK, "Normal Attacks" },
        {StatKey.SUPER_ATTACK, "Super Attacks" },
        {StatKey.HYPE_ACTIVATED, "Hype Mode Used" },
        {StatKey.WAVE_BLOCKS_SENT, "Wave Blocks Sent" },
        {StatKey.BLOCKS_CLEARED_TOTAL, "Blocks Cleared" },
        {StatKey.BLOCKS_CLEARED_RED, "Red Blocks Cleared" },
        {StatKey.BLOCKS_CLEARED_BLUE, "Blue Blocks Cleared" },
        {StatKey.BLOCKS_CLEARED_GREEN, "Green Blocks Cleared" },
        {StatKey.BLOCKS_CLEARED_YELLOW, "Yellow Blocks Cleared" },
        {StatKey.BLOCKS_CLEARED_PURPLE, "Purple Blocks Cleared" },
        {StatKey.BLOCKS_CLEARED_BLACK, "Skull Blocks Cleared" },
        {StatKey.BLOCKS_CLEARED_WILD, "Wild Blocks Cleared" },
        {StatKey.SWAPS, "Swaps Made" },
        {StatKey.MAX_BARRIER_COVERAGE, "Most Barriers on Your Side" },
        {StatKey.WAVES_PARRIED, "Wave Blocks Parried" },
        {StatKey.TIME_STANDING_STILL, "Time Spent Standing Still" },
        {StatKey.TIME_IN_DANGERZONE, "Time in Danger Zone" },
        {StatKey.TOTAL_BARRIER_TIME, "Total Created Barrier Lifetime" },
        {StatKey.SHIELD_TIME, "Time Shielded" },
        {StatKey.GAME_DURATION, "Time" },
        {StatKey.ROUNDS_PLAYED, "Rounds Played" },
        {StatKey.WAVES_CRASHED, "Waves Crashed" },
        {StatKey.GROUND_COVERED, "Distance Travelled" },
        {StatKey.ATTACK_INTERRUPTED, "Attacks Interrupted" },
        {StatKey.HITS_SCORED, "Hits Scored" },
        {StatKey.BARRIER_LAYERS_FORMED, "Barriers Stacked" },
        {StatKey.BIGGEST_WAVE, "Biggest Wave Sent" },
        {StatKey.SCORE, "Score" },
    };

    /// <summary>
    /// The inline notes give each key's aggregation and type. The type lists below are what the
    /// code actually reads, and they store BIGGEST_WAVE, SCORE and BLOCKS_CLEARED_WILD as int.
    /// </summary>
    public enum StatKey
    {
        ATTACK,                     // total           // int
        SUPER_ATTACK,               // total           // int
        HYPE_ACTIVATED,             // total           // int
        WAVE_BLOCKS_SENT,           // total           // int
        BLOCKS_CLEARED_TOTAL,       // total           // total of all colors // int
        BLOCKS_CLEARED_RED,         // total           // int
        BLOCKS_CLEARED_BLUE,        // total           // int
        BLOCKS_CLEARED_GREEN,       // total           // int
        BLOCKS_CLEARED_YELLOW,      // total           // int
        BLOCKS_CLEARED_PURPLE,      // total           // int
        BLOCKS_CLEARED_BLACK,       // total           // int  // skull
        SWAPS,                      // total           // int
        MAX_BARRIER_COVERAGE,       // max             // int // The most amount of checkmark tiles on your side of the field at once
        WAVES_PARRIED,              // total           // int
        TIME_STANDING_STILL,        // total           // float
        TIME_IN_DANGERZONE,         // total           // float
        TOTAL_BARRIER_TIME,         // total           // float // lifetime of checkmark tiles
        SHIELD_TIME,                // total           // float
        GAME_DURATION,              // round           // float
        ROUNDS_PLAYED,              // total           // int
        WAVES_CRASHED,              // round           // int
        GROUND_COVERED,             // total           // int // How far the player has moved sideways
        ATTACK_INTERRUPTED,         // total           // int // How often the player's attack was stopped by another player's attack
        HITS_SCORED,                // total           // int // How often the player hit the opponent
        BARRIER_LAYERS_FORMED,      // total           // int // Counter for every time a checkmark is over another checkmark
        BIGGEST_WAVE,                
        SCORE,
        BLOCKS_CLEARED_WILD
    }

    /// <summary>
    /// Player count from Setup. It sizes every PF_RoundStats, so a playerIndex at or above it
    /// throws when logging.
    /// </summary>
    int currentNumberOfPlayers;

	private void Awake()
	{
        instance = this;
	}

	/// <summary>
	/// Must run before PrepareRound, which adds to the list created here. Calling it again discards
	/// all earlier rounds.
	/// </summary>
	public void Setup(PF_Character[] players) {
        roundStats = new List<PF_RoundStats>();
        currentNumberOfPlayers = players.Length;
        for (int i = 0; i < players.Length; i++)
        {
            players[i].RegisterStatsHandlers();
        }
    }

    /// <summary>
    /// Each call starts a new empty round and redirects logging to it. Earlier rounds stay in
    /// roundStats for GenerateFinalStats.
    /// </summary>
    public void PrepareRound()
    {
        PF_RoundStats rs = new PF_RoundStats(currentNumberOfPlayers);
        currentRound = rs;
        roundStats.Add(rs);
    }

    /// <summary>
    /// Overwrites the value for key, converted to the key's type. A playerIndex of -1 or below
    /// writes to the round's shared game stats. Conversion to int rounds, so 2.7 is stored as 3.
    /// </summary>
    public static void LogStat(StatKey key, object value, int playerIndex = -1)
    {

        // Values logged before the first PrepareRound are dropped.
        if (CurrentRound == null) {
            return;
        }

        // The type is looked up once so every stored value is boxed as exactly int or float, which
        // the unboxing cast in GetStat needs.
        Type statType = instance.GetStatType(key);

        if (playerIndex >= 0)
        {
            if (CurrentRound.playerStats[playerIndex].statTable.ContainsKey(key))
            {
                CurrentRound.playerStats[playerIndex].statTable[key] = Convert.ChangeType(value, statType);
            }
            else
            {

                CurrentRound.playerStats[playerIndex].statTable.Add(key, Convert.ChangeType(value, statType));
            }
        }
        else
        {
            if (CurrentRound.gameStats.statTable.ContainsKey(key))
            {
                CurrentRound.gameStats.statTable[key] = Convert.ChangeType(value, statType);
            }
            else
            {
                CurrentRound.gameStats.statTable.Add(key, Convert.ChangeType(value, statType));
            }
        }
    }

    /// <summary>
    /// Adds value to the stored one in the key's type, or stores it converted if the key is absent.
    /// With an int key holding 4, logging 2.6 converts to 3 and stores 7. Float keys add in single
    /// precision.
    /// </summary>
    public static void LogStatAdditive(StatKey key, object value, int playerIndex = -1)
    {
        if(CurrentRound == null) {
            return;
        }

        Type statType = instance.GetStatType(key);

        if (playerIndex >= 0)
        {
            if (CurrentRound.playerStats[playerIndex].statTable.ContainsKey(key))
            {
                // Boxing the sum back as int or float keeps the stored type matching GetStatType.
                if (statType == typeof(int))
                {
                    int temp = Convert.ToInt32(CurrentRound.playerStats[playerIndex].statTable[key]);
                    temp += Convert.ToInt32(value);
                    CurrentRound.playerStats[playerIndex].statTable[key] = temp;
                }
                else
                {
                    float temp = Convert.ToSingle(CurrentRound.playerStats[playerIndex].statTable[key]);
                    temp += Convert.ToSingle(value);
                    CurrentRound.playerStats[playerIndex].statTable[key] = temp;
                }
            }
            else
            {
                CurrentRound.playerStats[playerIndex].statTable.Add(key, Convert.ChangeType(value, statType));
            }
        }
        else
        {
            if (CurrentRound.gameStats.statTable.ContainsKey(key))
            {
                if (statType == typeof(int))
                {
                    int temp = Convert.ToInt32(CurrentRound.gameStats.statTable[key]);
                    temp += Convert.ToInt32(value);
                    CurrentRound.gameStats.statTable[key] = temp;
                }
                else
                {
                    float temp = Convert.ToSingle(CurrentRound.gameStats.statTable[key]);
                    temp += Convert.ToSingle(value);
                    CurrentRound.gameStats.statTable[key] = temp;
                }
            }
            else
            {
                CurrentRound.gameStats.statTable.Add(key, Convert.ChangeType(value, statType));
            }
        }
    }

    /// <summary>
    /// Reads from the current round, which is the final table once GenerateFinalStats has run.
    /// Throws if no round was prepared.
    /// </summary>
    public static T GetStat<T>(StatKey key, int index = -1)
    {
        return CurrentRound.GetStat<T>(key, index);
    }

    /// <summary>
    /// A key found in neither list falls back to int.
    /// </summary>
    public Type GetStatType(StatKey key) {

        if(intKeys.Contains(key)) {
            return typeof(int);
        }
        if (floatKeys.Contains(key))
        {
            return typeof(float);
        }

        return typeof(int);

    }

    /// <summary>
    /// Keys stored as int; together with floatKeys, this covers every StatKey member.
    /// </summary>
    StatKey[] intKeys = {

        PF_StatsManager.StatKey.ATTACK, PF_StatsManager.StatKey.SUPER_ATTACK, PF_StatsManager.StatKey.HYPE_ACTIVATED
        , PF_StatsManager.StatKey.WAVE_BLOCKS_SENT, PF_StatsManager.StatKey.BLOCKS_CLEARED_TOTAL, PF_StatsManager.StatKey.BLOCKS_CLEARED_RED, PF_StatsManager.StatKey.BLOCKS_CLEARED_BLUE
        , PF_StatsManager.StatKey.BLOCKS_CLEARED_GREEN, PF_StatsManager.StatKey.BLOCKS_CLEARED_YELLOW, PF_StatsManager.StatKey.BLOCKS_CLEARED_PURPLE, PF_StatsManager.StatKey.BLOCKS_CLEARED_BLACK
        , PF_StatsManager.StatKey.SWAPS, PF_StatsManager.StatKey.MAX_BARRIER_COVERAGE, PF_StatsManager.StatKey.WAVES_PARRIED, PF_StatsManager.StatKey.ROUNDS_PLAYED, PF_StatsManager.StatKey.WAVES_CRASHED
        , PF_StatsManager.StatKey.GROUND_COVERED, PF_StatsManager.StatKey.ATTACK_INTERRUPTED, PF_StatsManager.StatKey.HITS_SCORED, PF_StatsManager.StatKey.BARRIER_LAYERS_FORMED, PF_StatsManager.StatKey.BIGGEST_WAVE
        , PF_StatsManager.StatKey.SCORE, PF_StatsManager.StatKey.BLOCKS_CLEARED_WILD
    };

    StatKey[] floatKeys = {

        PF_StatsManager.StatKey.TIME_STANDING_STILL, PF_StatsManager.StatKey.TIME_IN_DANGERZONE, PF_StatsManager.StatKey.TOTAL_BARRIER_TIME, PF_StatsManager.StatKey.SHIELD_TIME, PF_StatsManager.StatKey.GAME_DURATION
    };

    /// <summary>
    /// Keys merged by taking the largest value over rounds instead of summing.
    /// </summary>
    StatKey[] maxKeys = {

        PF_StatsManager.StatKey.BIGGEST_WAVE, PF_StatsManager.StatKey.MAX_BARRIER_COVERAGE
    };

    /// <summary>
    /// Keys kept in the shared game stats rather than per player, so GenerateFinalStats merges them
    /// at index -1.
    /// </summary>
    StatKey[] roundKeys = {
        PF_StatsManager.StatKey.GAME_DURATION, PF_StatsManager.StatKey.WAVES_CRASHED, PF_StatsManager.StatKey.ROUNDS_PLAYED
    };

    /// <summary>
    /// Keys holding durations, which IsTimeValue reports to callers.
    /// </summary>
    StatKey[] timeKeys = {
        PF_StatsManager.StatKey.GAME_DURATION, PF_StatsManager.StatKey.TIME_STANDING_STILL, PF_StatsManager.StatKey.TIME_IN_DANGERZONE, PF_StatsManager.StatKey.SHIELD_TIME, PF_StatsManager.StatKey.TOTAL_BARRIER_TIME
    };

    public bool IsTimeValue(StatKey key)
    {
        return timeKeys.Contains(key);
    }

    /// <summary>
    /// Counts one attack plus its block count and cleared blocks, then raises BIGGEST_WAVE when
    /// this wave is larger. With a best of 4, a 6-block attack stores 6, while another 4-block
    /// attack leaves it unchanged.
    /// </summary>
    public static void AttackWithBlocks(PF_Block[] blocks, int playerIndex)
    {
        LogStatAdditive(StatKey.ATTACK, 1, playerIndex);
        LogStatAdditive(StatKey.WAVE_BLOCKS_SENT, blocks.Length, playerIndex);

        BlocksCleared(blocks, playerIndex);

        int biggestWave = GetStat<int>(StatKey.BIGGEST_WAVE, playerIndex);
        if(blocks.Length > biggestWave) {
            LogStat(StatKey.BIGGEST_WAVE, blocks.Length, playerIndex);
        }



    }

    /// <summary>
    /// Counts a super attack and its cleared blocks. Unlike a normal attack, it adds nothing to
    /// WAVE_BLOCKS_SENT or BIGGEST_WAVE.
    /// </summary>
    public static void SpecialAttackWithBlocks(PF_Block[] blocks, int playerIndex)
    {
        LogStatAdditive(StatKey.SUPER_ATTACK, 1, playerIndex);

        BlocksCleared(blocks, playerIndex);
    }


    /// <summary>
    /// All blocks are counted under the first block's color, so the array must be non-empty. Colors
    /// outside the listed cases only add to the total.
    /// </summary>
    public static void BlocksCleared(PF_Block[] blocks, int playerIndex)
    {
        LogStatAdditive(StatKey.BLOCKS_CLEARED_TOTAL, blocks.Length, playerIndex);
        switch (blocks[0].blockColor)
        {
            case PF_Block.BlockColor.RED:
                LogStatAdditive(StatKey.BLOCKS_CLEARED_RED, blocks.Length, playerIndex);
                break;
            case PF_Block.BlockColor.BLUE:
                LogStatAdditive(StatKey.BLOCKS_CLEARED_BLUE, blocks.Length, playerIndex);
                break;
            case PF_Block.BlockColor.GREEN:
                LogStatAdditive(StatKey.BLOCKS_CLEARED_GREEN, blocks.Length, playerIndex);
                break;
            case PF_Block.BlockColor.YELLOW:
                LogStatAdditive(StatKey.BLOCKS_CLEARED_YELLOW, blocks.Length, playerIndex);
                break;
            case PF_Block.BlockColor.PURPLE:
                LogStatAdditive(StatKey.BLOCKS_CLEARED_PURPLE, blocks.Length, playerIndex);
                break;
            case PF_Block.BlockColor.BLACK:
                LogStatAdditive(StatKey.BLOCKS_CLEARED_BLACK, blocks.Length, playerIndex);
                break;
            case PF_Block.BlockColor.WILD:
                LogStatAdditive(StatKey.BLOCKS_CLEARED_WILD, blocks.Length, playerIndex);
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Scans every recorded round for the largest value of key. The search starts at 0, so rounds
    /// without the key, or with only negative values, yield 0.
    /// </summary>
    public static T GetMaxStatFromRounds<T>(StatKey key, int index = -1) where T : IComparable
    {
        T biggestStat = (T)Convert.ChangeType(0, typeof(T));

        foreach (PF_RoundStats rs in instance.roundStats)
        {
            if(rs.GetStat<T>(key, index).CompareTo(biggestStat) > 0)
            {
                biggestStat = rs.GetStat<T>(key, index);
            }
        }

        return biggestStat;
    }

    /// <summary>
    /// Needs Setup to have run. The new table is not added to roundStats, so the loops below never
    /// read their own output.
    /// </summary>
    public static void GenerateFinalStats()
    {
        instance.finalStats = new PF_RoundStats(instance.currentNumberOfPlayers);

        // Pointing the current round at the new table is what makes the LogStat calls below write
        // into it.
        instance.currentRound = instance.finalStats;

        StatKey[] statKeys = (StatKey[])Enum.GetValues(typeof(StatKey));

        for (int i = 0; i < statKeys.Length; i++)
        {
            Type statType = instance.GetStatType(statKeys[i]);

            bool isRoundStat = instance.roundKeys.Contains(statKeys[i]);
            

            // Max keys take the best single-round value, per player unless also a round key. Both
            // max keys are absent from roundKeys, so they take the per-player path.
            if (instance.maxKeys.Contains(statKeys[i]))
            {
                if (isRoundStat)
                {
                    if (statType == typeof(int))
                    {
                        LogStat(statKeys[i], GetMaxStatFromRounds<int>(statKeys[i]), -1);
                    }
                    else if (statType == typeof(int))
                    {
                        LogStat(statKeys[i], GetMaxStatFromRounds<float>(statKeys[i]), -1);
                    }
                }
                else
                {
                    for (int j = 0; j < instance.currentNumberOfPlayers; j++)
                    {
                        if (statType == typeof(int))
                        {
                            LogStat(statKeys[i], GetMaxStatFromRounds<int>(statKeys[i], j), j);
                        }
                        else if (statType == typeof(int))
                        {
                            LogStat(statKeys[i], GetMaxStatFromRounds<float>(statKeys[i], j), j);
                        }



                    }
                }


                // Skipping keeps max keys out of the summing branches below.
                continue;
            }


            // Round keys are summed across rounds into the shared game stats: GAME_DURATION values
            // of 60 and 75 give 135.
            if (isRoundStat)
            {
                

                foreach (PF_RoundStats rs in instance.roundStats)
                {
                    if (statType == typeof(int))
                    {
                        LogStatAdditive(statKeys[i], rs.GetStat<int>(statKeys[i], -1), -1);
                    }
                    else if(statType == typeof(float)) {
                        LogStatAdditive(statKeys[i], rs.GetStat<float>(statKeys[i], -1), -1);
                    }
                }
                continue;
            }

            // Remaining keys are summed per player across rounds: ATTACK of 3 and then 5 for
            // player 0 gives 8. Rounds missing a key contribute 0 because GetStat returns 0.
            foreach (PF_RoundStats rs in instance.roundStats)
            {

                for (int j = 0; j < instance.currentNumberOfPlayers; j++)
                {
                    if (statType == typeof(int))
                    {
                        LogStatAdditive(statKeys[i], rs.GetStat<int>(statKeys[i], j), j);
                    }
                    else if (statType == typeof(float))
                    {
                        LogStatAdditive(statKeys[i], rs.GetStat<float>(statKeys[i], j), j);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Reads the saved best score for this mode and character type, stored under a tag such as
    /// HIGHSCORE_ARCADE_ plus the type name for mode "arcade". Returns 0 if nothing is saved.
    /// </summary>
    public static int GetHighScore(PF_Character c, string mode) {

        string statTag = "HIGHSCORE_" + mode.ToUpper() + "_" + c.GetCharacterType().ToString();

        int highScore;

        if(ES2.Exists(GameManager.GetStatsFilePath() + "?tag=" + statTag, GameManager.Settings)) {
            highScore = ES2.Load<int>(GameManager.GetStatsFilePath() + "?tag=" + statTag, GameManager.Settings);
        } else {
            highScore = 0;
        }

        return highScore;
    }

    /// <summary>
    /// Saves score only when it strictly beats the stored best, and returns true in that case. A
    /// tie keeps the old entry and returns false.
    /// </summary>
    public static bool UpdateHighScore(PF_Character c, string mode, int score) {
        string statTag = "HIGHSCORE_" + mode.ToUpper() + "_" + c.GetCharacterType().ToString();

        int highScore = GetHighScore(c, mode);

        if(score > highScore) {
            ES2.Save<int>(score, GameManager.GetStatsFilePath() + "?tag=" + statTag, GameManager.Settings);
            return true;
        }

        return false;
    }
}
