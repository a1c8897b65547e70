using UnityEngine;

/// <summary>
/// This is the base for game modes: the match lifecycle is abstract, and block spawning, hit
/// handling and rewards have overridable defaults.
/// </summary>
public abstract class PF_GameMode : MonoBehaviour
{
    public enum GameType
    {
        STANDARD,
        TUTORIAL,
        SURVIVAL,
        TARGETS,
        TAG_TEAM,

        /// <summary>
        /// MAX stays last so it equals the number of real game types.
        /// </summary>
        MAX
    }

    public enum Result
    {
        P1_WINS_ROUND,
        P2_WINS_ROUND,
        P1_WINS_MATCH,
        P2_WINS_MATCH,
        DRAW,
        NONE
    }

    //Editor values
    public GameType gameType;
    public GameObject blockPrefab;
    public RandomObject randomBlock;
    public PooledRandomObject pooledRandomBlock;

    public int teamSize = 1;
    public int playfieldWidth = 12;
    public int playfieldHeight = 6;
    public GameObject[] modeUIPrefabs;

    //Logic properties
    protected int curLevel;
    protected bool initialized = false;
    
    //Reporting variables
    protected Result gameResult = Result.NONE;

    public abstract void CreateGame();
    public abstract void PrepareRound();
    public abstract void StartGame();
    public abstract void WrapupGame();
    public abstract void EndGame();
    public abstract void SetPause(bool pause);

    //Default implementation
    public int CurLevel { get { return curLevel; } }
    public bool Initialized { get { return initialized; } }
    public Result GameResult { get { return gameResult; } }

    /// <summary>
    /// Called on game create via RPC.
    /// </summary>
    [PunRPC]
    public virtual void CreateGameNetworked() { }

    /// <summary>
    /// Called on round preparation via RPC before preparing the round.
    /// </summary>
    [PunRPC]
    public virtual void PrepareRoundNetworkedInitial() { }

    /// <summary>
    /// Called on round preparation via RPC after preparing the round.
    /// </summary>
    public virtual void PrepareRoundNetworkedFinal() { }
    
    /// <summary>
    /// Called to spawn a block.
    /// </summary>
    /// <param name="c"></param>
    /// <returns></returns>
    public virtual PF_Block SpawnBlock(PF_Cell c)
    {
        PF_Block b = Factory.Instantiate(blockPrefab).GetComponent<PF_Block>();
        // The roll includes both 0 and 1, so a WildChance of 1 always takes the first branch. A
        // WildChance of 0.25 takes it about a quarter of the time.
        if (Random.Range(0f, 1f) <= PF_GameplayManager.GetActiveCharacterFromSide(c.GetSide()).WildChance)
            b.SetColorInitial(pooledRandomBlock.GetRandomObject().GetComponent<PF_Block>().blockColor, true);
        else
            b.SetColorInitial(pooledRandomBlock.GetRandomObject().GetComponent<PF_Block>().blockColor);

        // The colour is set before the block is placed in its cell.
        b.SetCellImmediate(c);
        return b;
    }

    /// <summary>
    /// Called when the gamemanager is StopUpdate mode so the gamemode can do any necessary actions to change the outcome.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="attacker"></param>
    /// <returns></returns>
    public virtual bool CharacterHit(PF_Character target, PF_Character attacker) { return false; }

    public virtual void WaveCrashed(PF_Wave w) { }
    public virtual void WaveParried(PF_Wave w) { }

    public virtual float GetSpeedMultiplier() { return 1f; }

    /// <summary>
    /// Default XP reward for playing a game is 0.
    /// </summary>
    /// <returns></returns>
    public virtual int GetXPReward() { return 0; }

    /// <summary>
    /// Builds any uniquely defined gamemode UI.
    /// </summary>
    protected virtual void BuildUI()
    {
        // A null or empty array builds nothing. Each call makes a new copy of every UI prefab.
        if(modeUIPrefabs != null && modeUIPrefabs.Length > 0)
        {
            for(int a = 0; a < modeUIPrefabs.Length; a++)
            {
                Instantiate(modeUIPrefabs[a]);
            }
        }
    }

}
