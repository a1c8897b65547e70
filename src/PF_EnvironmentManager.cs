using UnityEngine;
using I2.Loc;

/// <summary>
/// Keeps the one active environment for the scene and passes the game's lifecycle calls to it.
/// </summary>
public class PF_EnvironmentManager : MonoBehaviour
{
    public static PF_EnvironmentManager instance = null;
    private PF_Environment currentEnvironment;
    public PF_Environment CurrentEnvironment { get { return currentEnvironment; } }

    //Prefab paths.
    public string[] environmentPaths;

    /// <summary>
    /// Needed for any scripts that utilize `static` instances in order to ensure
    /// that the script execution order is correct.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Updates the current environment once per frame.
    /// </summary>
    private void LateUpdate()
    {
        // SetupEnvironment must have set currentEnvironment before the first frame, or this
        // throws.
        currentEnvironment.UpdateEnvironment();
    }

    /// <summary>
    /// Returns a display name given an environment id.
    /// </summary>
    /// <param name="env"></param>
    /// <returns></returns>
    public static string GetEnvironmentDisplayName(PF_Environment.EnvironmentType env)
    {
        // Keys are built from enum names, so FOREST looks up "STAGE_NAME_FOREST". Renaming an enum
        // member means renaming its localization terms too.
        return LocalizationManager.GetTranslation("STAGE_NAME_" + env.ToString());
    }

    /// <summary>
    /// Returns a description given an environment id.
    /// </summary>
    /// <param name="env"></param>
    /// <returns></returns>
    public static string GetEnvironmentDescription(PF_Environment.EnvironmentType env)
    {
        return LocalizationManager.GetTranslation("STAGE_DESCRIPTION_" + env.ToString());
    }

    /// <summary>
    /// Returns the title of an environment's gimmick given an id.
    /// </summary>
    /// <param name="env"></param>
    /// <returns></returns>
    public static string GetEnvironmentGimmickTitle(PF_Environment.EnvironmentType env)
    {
        return LocalizationManager.GetTranslation("STAGE_GIMMICK_NAME_" + env.ToString());
    }

    /// <summary>
    /// Returns the description of an environment's gimmick given an id.
    /// </summary>
    /// <param name="env"></param>
    /// <returns></returns>
    public static string GetEnvironmentGimmickDescription(PF_Environment.EnvironmentType env)
    {
        return LocalizationManager.GetTranslation("STAGE_GIMMICK_DESCRIPTION_" + env.ToString());
    }
    
    /// <summary>
    /// Returns the playfield prefab for a given environment id.
    /// </summary>
    /// <param name="env"></param>
    /// <returns></returns>
    public static string GetEnvironmentPrefabName(PF_Environment.EnvironmentType env)
    {
        switch (env)
        {
            case PF_Environment.EnvironmentType.TRAINING: { return "TrainingRoomEnvironment"; }
            case PF_Environment.EnvironmentType.FOREST: { return "Forest_Environment"; }
            // Every id except TRAINING and FOREST gets this fallback name, which
            // GetEnvironmentPrefab then passes to Resources.Load.
            default: return "Parts Unknown";
        }
    }

    /// <summary>
    /// Sets up the environment with the currently selected environment and gimmick state.
    /// </summary>
    public void SetupEnvironment()
    {
        // If TransferData has no selection, stage 0 is used with the gimmick off.
        SetupEnvironment(GetSelectedStageID(), UseGimmick());
    }

    /// <summary>
    /// Sets up the environment with the given environment id and gimmick state.
    /// </summary>
    /// <param name="e"></param>
    /// <param name="gimmick"></param>
    public void SetupEnvironment(PF_Environment.EnvironmentType e, bool gimmick=false)
    {
        // The enum's integer value indexes environmentPaths, so the array order must match the
        // EnvironmentType values.
        SetupEnvironment((int)e, gimmick);
    }

    /// <summary>
    /// Sets up the environment with the given environment index and gimmick state.
    /// </summary>
    /// <param name="i"></param>
    /// <param name="gimmick"></param>
    public void SetupEnvironment(int i, bool gimmick=false)
    {
        var go = Resources.Load("Environments/" + environmentPaths[i]) as GameObject;
        currentEnvironment = Instantiate(go, transform).GetComponent<PF_Environment>();
        // This is set right after Instantiate, before the environment's Start runs, so subclass
        // Start methods see the right gimmick state.
        currentEnvironment.GimmickEnabled = gimmick;        
        // The line starts centred: a width of 12 gives 6, and odd widths round down.
        currentEnvironment.SetLinePosition(PF_GameplayManager.Playfield.Width / 2);
        currentEnvironment.SetupEnvironment();
    }

    /// <summary>
    /// Triggers the environment to start a game.
    /// </summary>
    public void StartGame()
    {
        currentEnvironment.StartGame();
    }

    /// <summary>
    /// Triggers the environment's RoundEnd callback.
    /// </summary>
    public void RoundEnd()
    {
        currentEnvironment.RoundEnd();
    }

    /// <summary>
    /// Destroys the pre-initialized environment.
    /// </summary>
    public void CleanupEnvironment()
    {
        Destroy(currentEnvironment.gameObject);
    }

    /// <summary>
    /// Returns the ID of the environment that was selected.
    /// </summary>
    /// <returns></returns>
    public int GetSelectedStageID()
    {
        if(GameManager.TransferData.ContainsKey("SelectedStage"))
            return (int)GameManager.TransferData["SelectedStage"];
        return 0;
    }

    /// <summary>
    /// Returns true if the gimmick was activated for this round.  
    /// </summary>
    /// <returns></returns>
    public bool UseGimmick()
    {
        // A missing key means no gimmick. A stored value must be a boxed bool.
        return GameManager.TransferData.ContainsKey("Gimmick") && (bool)GameManager.TransferData["Gimmick"];
    }

    /// <summary>
    /// Returns the environment prefab for the selected environment but does not set it up.
    /// </summary>
    /// <returns></returns>
    public GameObject GetEnvironmentPrefab()
    {
        // This looks up the name with GetEnvironmentPrefabName, not environmentPaths, so the two
        // can point to different prefabs.
        string envPrefabName = GetEnvironmentPrefabName((PF_Environment.EnvironmentType)GetSelectedStageID());
        return Resources.Load("Environments/" + envPrefabName) as GameObject;
    }

    /// <summary>
    /// Sets the current position of the environment line.
    /// </summary>
    /// <param name="linePos"></param>
    /// <param name="transition"></param>
    public void SetLinePosition(int linePos, bool transition = false)
    {
        currentEnvironment.SetLinePosition(linePos, transition);
    }
}
