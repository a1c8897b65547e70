using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

/// <summary>
/// Persistent singleton that carries the game across scenes: the data handed from the menus to
/// gameplay, scene loading, the music track, the shared video player and the saved settings.
/// Its object needs an AudioSource for music (the first AudioSource on it) and a VideoPlayer.
/// A second GameManager, such as the one in a reloaded menu scene, destroys itself.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    /// <summary>
    /// Values handed from one scene to the next. It exists before any scene loads, because
    /// PF_GameplayManager.Awake reads it.
    /// </summary>
    public static Dictionary<string, object> TransferData = new Dictionary<string, object>();

    /// <summary>
    /// Easy Save settings for stats and profile files. They keep ES2's default location, because
    /// some callers save or delete without passing them.
    /// </summary>
    public static ES2Settings Settings = new ES2Settings();

    /// <summary>
    /// Width:height ratios the options menu offers resolutions for.
    /// </summary>
    public static Vector2[] SupportedAspectRatios = { new Vector2(16, 9), new Vector2(16, 10) };

    /// <summary>
    /// Playable characters indexed by (int)PF_Character.CharacterType, filled by the scene.
    /// </summary>
    public PF_Character[] characters;

    /// <summary>
    /// Scene most recently asked for; it stays set after that scene has loaded.
    /// </summary>
    public string levelToLoad;

    private AudioSource music;
    private UnityEngine.Video.VideoPlayer videoPlayer;

    /// <summary>
    /// Mode chosen in the menus ("Versus", "Practice", "Endless", "Targets", "Online", "Doubles",
    /// "Tutorial"). Held in TransferData["SelectedMode"], where PF_GameplayManager reads it.
    /// </summary>
    public static string SelectedMode
    {
        get { return TransferData.TryGetValue("SelectedMode", out object mode) ? (string)mode : null; }
        set { TransferData["SelectedMode"] = value; }
    }

    /// <summary>
    /// Inverted board rule, held in TransferData so that ClearTransferData resets it.
    /// </summary>
    public static bool Inverted
    {
        get { return TransferData.TryGetValue("Inverted", out object inverted) && (bool)inverted; }
        set { TransferData["Inverted"] = value; }
    }

    /// <summary>
    /// Handicap shields of the left side, held in TransferData["HandicapLEFT"].
    /// </summary>
    public static int PlayerHandicapLeft
    {
        get { return TransferData.TryGetValue("HandicapLEFT", out object h) ? (int)h : 0; }
        set { TransferData["HandicapLEFT"] = value; }
    }

    /// <summary>
    /// Handicap shields of the right side, held in TransferData["HandicapRIGHT"].
    /// </summary>
    public static int PlayerHandicapRight
    {
        get { return TransferData.TryGetValue("HandicapRIGHT", out object h) ? (int)h : 0; }
        set { TransferData["HandicapRIGHT"] = value; }
    }

    /// <summary>
    /// The music source: the first AudioSource on the GameManager's object.
    /// </summary>
    public static AudioSource Audio
    {
        get { return instance.music; }
    }

    public static UnityEngine.Video.VideoPlayer VideoPlayer
    {
        get { return instance.videoPlayer; }
    }

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
        music = GetComponent<AudioSource>();
        videoPlayer = GetComponent<UnityEngine.Video.VideoPlayer>();
        LoadSettings();
    }

    /// <summary>
    /// Applies what PF_OptionsMenu saved: volumes, and the resolution once one has been saved.
    /// </summary>
    private void LoadSettings()
    {
        AudioManager.SetSFXVolume(PlayerPrefs.GetFloat("SFXVolume", AudioManager.SfxVolume));
        AudioManager.SetMusicVolume(PlayerPrefs.GetFloat("MusicVolume", AudioManager.MusicVolume));

        int width = PlayerPrefs.GetInt("ScreenWidth", 0);
        int height = PlayerPrefs.GetInt("ScreenHeight", 0);
        if (width > 0 && height > 0)
        {
            Screen.SetResolution(width, height, PlayerPrefs.GetInt("Fullscreen", 1) == 1);
        }
    }

    public static void ClearTransferData()
    {
        TransferData.Clear();
    }

    public static string GetStatsFilePath()
    {
        return "stats.txt";
    }

    public static string GetProfilesFilePath()
    {
        return "profiles.txt";
    }

    /// <summary>
    /// Loads a scene. A load into the gameplay scene is covered by a LoadingScreen unless
    /// showLoadingScreen is false; PF_GameplayManager removes it once the round is set up.
    /// </summary>
    public static void LoadLevel(string sceneName, bool showLoadingScreen = true)
    {
        instance.levelToLoad = sceneName;

        if (showLoadingScreen && sceneName == "PF_Gameplay")
        {
            new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
        }

        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Offline this is LoadLevel. Online the master client loads the scene through Photon, which
    /// brings the other peer along.
    /// </summary>
    public static void LoadLevelNetworked(string sceneName)
    {
        if (PhotonNetwork.offlineMode)
        {
            LoadLevel(sceneName);
            return;
        }

        instance.levelToLoad = sceneName;
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.LoadLevel(sceneName);
        }
    }

    /// <summary>
    /// Plays a looping track on the music source at AudioManager.MusicVolume. With restart false
    /// a track that is already playing carries on instead of starting over.
    /// </summary>
    public static void PlaySoundTrack(AudioClip clip, bool restart = true)
    {
        AudioSource source = Audio;
        source.volume = AudioManager.MusicVolume;

        if (!restart && source.clip == clip && source.isPlaying)
        {
            return;
        }

        source.clip = clip;
        source.loop = true;
        source.Play();
    }

    /// <summary>
    /// Starts attract mode: an AI-against-AI Versus match with random characters on a random stage.
    /// first marks the start of the demo in TransferData["AttractModeTime"]; later rounds keep that
    /// time, so PF_UI can return to the menu once the demo has run long enough.
    /// </summary>
    public static void StartDemo(bool first)
    {
        object startTime = first ? DateTime.Now : TransferData["AttractModeTime"];

        // No ControllerAssignment keys are written, so every slot is played by the AI.
        ClearTransferData();
        TransferData["AttractModeTime"] = startTime;
        PhotonNetwork.offlineMode = true;
        SelectedMode = "Versus";

        List<PF_Character> pool = new List<PF_Character>();
        for (int i = 0; i < instance.characters.Length; i++)
        {
            if (instance.characters[i] != null && i != (int)PF_Character.CharacterType.TEST && i != (int)PF_Character.CharacterType.ENVIRONMENT)
            {
                pool.Add(instance.characters[i]);
            }
        }

        for (int i = 0; i < 2; i++)
        {
            TransferData["CharacterSelection" + i] = pool[Random.Range(0, pool.Count)].gameObject;
            TransferData["Palette" + i] = 0;
        }

        TransferData["AILevel"] = 2;
        TransferData["SelectedStage"] = Random.Range(0, 5);
        TransferData["Gimmick"] = false;

        LoadLevel("PF_Gameplay");
    }

    /// <summary>
    /// The rules can be changed in the local versus modes, the ones whose setup shows the rules.
    /// </summary>
    public static bool CanAlterRules()
    {
        return SelectedMode == "Versus" || SelectedMode == "Practice" || SelectedMode == "Doubles";
    }

    /// <summary>
    /// Stage gimmicks are offered in the local modes played by the standard rules, the only mode the
    /// Training gimmick works with (PF_EnvironmentTraining casts the mode to PF_GameModeStandard).
    /// </summary>
    public static bool CanUseGimmick()
    {
        return CanAlterRules();
    }
}
