/*
 * Holds one round's statistics: a per-player stats object for each player and one shared game
 * stats object, each with a dictionary from StatKey to a boxed value. GetStat picks the dictionary
 * by index and unboxes the value. The typed fields and + operators on the stats classes are
 * separate from the dictionaries, and nothing here moves values between the two.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PF_RoundStats
{
    public PF_PlayerStats[] playerStats;
    public PF_GameStats gameStats;

    public PF_RoundStats(int numberOfPlayers) {
        playerStats = new PF_PlayerStats[numberOfPlayers];

        for (int i = 0; i < playerStats.Length; i++)
        {
            playerStats[i] = new PF_PlayerStats();
        }

        gameStats = new PF_GameStats();
    }

    /// <summary>
    /// An index of 0 or more selects that player; anything lower selects the game stats. The cast
    /// unboxes, so T must be exactly the stored type, such as int for an int key. A missing key
    /// returns 0 converted to T.
    /// </summary>
    public T GetStat<T>(PF_StatsManager.StatKey key, int index = -1)
    {
        if (index >= 0)
        {
            if (playerStats[index].statTable.ContainsKey(key))
            {
                return (T)playerStats[index].statTable[key];
            }
            else
            {
                return (T)Convert.ChangeType(0, typeof(T));
            }

        }
        else
        {
            if (gameStats.statTable.ContainsKey(key))
            {
                return (T)gameStats.statTable[key];

            }
            else
            {
                return (T)Convert.ChangeType(0, typeof(T));
            }
        }
    }

}

public class PF_PlayerStats
{
    public int attacks; // int
    public int superAttacks; // int
    public int hypeActivated; // int
    public int waveBlocksSent; // int
    public int[] blocksCleared; // int
    public int swapsMade; // int
    public int maxSideOfBoardCovered; // int
    public int blocksParried; // int

    public float timeSpentStandingStill;
    public float timeInDangerZone;
    public float totalBarrierTime;

    /// <summary>
    /// Keyed values written by the stats manager's logging calls.
    /// </summary>
    public Dictionary<PF_StatsManager.StatKey, object> statTable = new Dictionary<PF_StatsManager.StatKey, object>();

    /// <summary>
    /// Leaves the typed fields at their defaults, with blocksCleared null.
    /// </summary>
    public PF_PlayerStats()
    {

    }

    public PF_PlayerStats(int attacks, int superAttacks, int hypeActivated, int waveBlocksSent, int[] blocksCleared, int swapsMade, float timeSpentStandingStill, float timeInDangerZone)
    {
        this.attacks = attacks;
        this.superAttacks = superAttacks;
        this.hypeActivated = hypeActivated;
        this.waveBlocksSent = waveBlocksSent;
        this.blocksCleared = blocksCleared;
        this.swapsMade = swapsMade;
        this.timeSpentStandingStill = timeSpentStandingStill;
        this.timeInDangerZone = timeInDangerZone;
    }

    /// <summary>
    /// Sums the typed fields, adding blocksCleared element by element. blocksCleared must be set on
    /// both operands, and b's array must be at least as long as a's, whose length the result takes.
    /// maxSideOfBoardCovered, blocksParried, totalBarrierTime and the dictionaries are not carried
    /// over.
    /// </summary>
    public static PF_PlayerStats operator +(PF_PlayerStats a, PF_PlayerStats b)
    {
        int[] blocksClearedTemp = new int[a.blocksCleared.Length];
        for (int i = 0; i < a.blocksCleared.Length; i++)
        {
            blocksClearedTemp[i] = a.blocksCleared[i] + b.blocksCleared[i];
        }
        return new PF_PlayerStats(a.attacks + b.attacks, a.superAttacks + b.superAttacks, a.hypeActivated + b.hypeActivated, a.waveBlocksSent + b.waveBlocksSent,
            blocksClearedTemp, a.swapsMade + b.swapsMade, a.timeSpentStandingStill + b.timeSpentStandingStill
            , a.timeInDangerZone + b.timeInDangerZone);
    }


}

public class PF_GameStats
{
    public float gameDuration;
    public int roundsPlayed;
    public int wavesCrashed;

    public Dictionary<PF_StatsManager.StatKey, object> statTable = new Dictionary<PF_StatsManager.StatKey, object>();

    public PF_GameStats()
    {

    }

    public PF_GameStats(float gameDuration, int roundsPlayed)
    {
        this.gameDuration = gameDuration;
        this.roundsPlayed = roundsPlayed;
    }

    /// <summary>
    /// Adds gameDuration and roundsPlayed only; the result's wavesCrashed is 0 and its dictionary
    /// is empty.
    /// </summary>
    public static PF_GameStats operator +(PF_GameStats a, PF_GameStats b)
    {
        return new PF_GameStats(a.gameDuration + b.gameDuration, a.roundsPlayed + b.roundsPlayed);
    }
}
