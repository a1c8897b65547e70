/*
 * Runs the settings screen. Left and right change the highlighted setting: volume sliders move in
 * steps of 0.1, screen sizes step through a wrap-around list, and fullscreen toggles. Size and
 * fullscreen take effect only when Submit is pressed on their row, while Exit writes the chosen
 * size, the fullscreen flag and both volumes to PlayerPrefs. SFXSliderChange and MusicSliderChange
 * pass slider values to AudioManager, and Back returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class PF_OptionsMenu : MenuBase
{
    public enum MenuOptions
    {
        CONTROLS,
        RESOLUTION,
        FULLSCREEN,
        SFX,
        MUSIC
    }

    /// <summary>
    /// Set in Awake; PF_MainMenu and PF_HowToPlayOptions-style menus reach this menu through it.
    /// </summary>
    public static PF_OptionsMenu instance;

    /// <summary>
    /// Minimum seconds between the preview sounds played while the SFX slider moves.
    /// </summary>
    public float sfxSoundDelay = .5f;
    private float sfxTimer;

    /// <summary>
    /// Seconds between repeated steps while left or right is held.
    /// </summary>
    public float volumeChangeDelay = .5f;
    protected float volumeChangeTimer;

    //Resolution and Fullscreen
    public Slider sfxSlider;
    public Slider musicSlider;
    /// <summary>
    /// Screen sizes offered, built once in Start: only sizes that match a supported aspect ratio,
    /// with each width and height listed once.
    /// </summary>
    private List<Resolution> resolutionsList = new List<Resolution>();
    public TextMeshProUGUI resolution;
    public TextMeshProUGUI fullScreenStatus;

    private Resolution selectedResolution;
    private int selectedResolutionIndex;
    private bool setFullscreen;

    private void Awake()
    {
        instance = this;

        base.Awake();
    }

    private void Start()
    {
        base.Start();
        sfxTimer = sfxSoundDelay;

        //Resolution and Fullscreen
        for(int i = 0; i < Screen.resolutions.Length; i++)
        {
            for(int j = 0; j < GameManager.SupportedAspectRatios.Length; j++)
            {
                // Approximately compares within a tiny tolerance, so 1920x1080 (1.777...) matches
                // a 16:9 entry (16/9 = 1.777...). The break keeps a resolution that matches two
                // ratios from being added twice, and a size already listed at another refresh rate
                // is not added again.
                if (Mathf.Approximately((float)Screen.resolutions[i].width / (float)Screen.resolutions[i].height, GameManager.SupportedAspectRatios[j].x / GameManager.SupportedAspectRatios[j].y)
                    && !resolutionsList.Exists(r => r.width == Screen.resolutions[i].width && r.height == Screen.resolutions[i].height))
                {
                    resolutionsList.Add(Screen.resolutions[i]);
                    break;
                }
            }
        }
    }

    public override void Enter()
    {
        base.Enter();

        //Resolution and Fullscreen
        resolution.text = Screen.width + " x " + Screen.height;
        // selectedResolution starts as the current screen size. If that size is not in
        // resolutionsList, selectedResolutionIndex keeps its previous value and the next step
        // counts from there.
        selectedResolution.height = Screen.height;
        selectedResolution.width = Screen.width;

        for(int i = 0; i < resolutionsList.Count; i++)
        {
            if(selectedResolution.height == resolutionsList[i].height)
            {
                if(selectedResolution.width == resolutionsList[i].width)
                {
                    selectedResolutionIndex = i;
                    break;
                }
            }
        }

        // Sliders are loaded from AudioManager's current volumes each time the menu opens.
        sfxSlider.value = AudioManager.SfxVolume;
        musicSlider.value = AudioManager.MusicVolume;
        setFullscreen = Screen.fullScreen;

        UpdateFullscreenLabel();
    }

    public override void Exit()
    {
        base.Exit();

        // Saves the size picked in the menu, whether or not it was applied with Submit.
        PlayerPrefs.SetInt("ScreenWidth", selectedResolution.width);
        PlayerPrefs.SetInt("ScreenHeight", selectedResolution.height);
        PlayerPrefs.SetInt("Fullscreen", setFullscreen ? 1 : 0);

        PlayerPrefs.SetFloat("MusicVolume", musicSlider.value);
        PlayerPrefs.SetFloat("SFXVolume", sfxSlider.value);
    }

    public override void OptionSelected(int option)
    {
        switch (option)
        {
            default:
                break;

            case (int)MenuOptions.CONTROLS:
                Exit();
                PF_ControlMappingMenu.instance.Enter();
                break;

            // Applies the chosen size together with the pending fullscreen flag.
            case (int)MenuOptions.RESOLUTION:
                Screen.SetResolution(selectedResolution.width, selectedResolution.height, setFullscreen);
                break;

            case (int)MenuOptions.FULLSCREEN:
                Screen.fullScreen = setFullscreen;
                break;
        }
    }

    public void Update()
    {
        base.Update();
        sfxTimer -= Time.deltaTime;
    }

    public override void ReceiveInput()
    {
        base.ReceiveInput();

        // h comes from the first player with a nonzero horizontal axis. Back is checked for each
        // player up to and including that one, and a Back press leaves at once.
        float h = 0;
        foreach (Rewired.Player player in players)
        {
            if (player.GetButtonDown("Back"))
            {
                ExitPressed();
                return;
            }

            h = player.GetAxis("Horizontal");
            if (h != 0)
            {
                break;
            }
        }

        // A release sets the timer to 0, so a push steps at once and then once per
        // volumeChangeDelay of realTimeDelta. With a delay of 0.5, holding right for 1.2 s steps
        // at 0, 0.5 and 1.0 s.
        if (h < -.2f)
        {
            volumeChangeTimer -= realTimeDelta;

            if (volumeChangeTimer <= 0)
            {
                volumeChangeTimer = volumeChangeDelay;

                ShiftLeft();
            }
        }
        else if (h > .2f)
        {
            volumeChangeTimer -= realTimeDelta;

            if (volumeChangeTimer <= 0)
            {
                volumeChangeTimer = volumeChangeDelay;

                ShiftRight();
            }
        }
        else
        {
            volumeChangeTimer = 0;
        }
    }

    public void ShiftLeft()
    {
        switch (curSelection)
        {
            default:
                break;

            case (int)MenuOptions.SFX:
                // Steps are 0.1, clamped to 0..1; for example, 0.05 minus 0.1 gives 0.
                sfxSlider.value = Mathf.Clamp01(sfxSlider.value - .1f);
                break;

            case (int)MenuOptions.MUSIC:
                musicSlider.value = Mathf.Clamp01(musicSlider.value - .1f);
                break;

            case (int)MenuOptions.RESOLUTION:
                UpdateResolutionSetting(false);
                break;

            case (int)MenuOptions.FULLSCREEN:
                // This is a toggle, so left and right do the same thing; only the label changes
                // until Submit.
                setFullscreen = !setFullscreen;
                UpdateFullscreenLabel();
                break;
        }
    }

    public void ShiftRight()
    {
        // Restarts the repeat delay here as well, so the next held step is a full
        // volumeChangeDelay away.
        volumeChangeTimer = volumeChangeDelay;

        switch (curSelection)
        {
            default:
                break;

            case (int)MenuOptions.SFX:
                sfxSlider.value = Mathf.Clamp01(sfxSlider.value + .1f);
                break;

            case (int)MenuOptions.MUSIC:
                musicSlider.value = Mathf.Clamp01(musicSlider.value + .1f);
                break;

            case (int)MenuOptions.RESOLUTION:
                UpdateResolutionSetting(true);
                break;

            case (int)MenuOptions.FULLSCREEN:
                setFullscreen = !setFullscreen;
                UpdateFullscreenLabel();
                break;
        }
    }

    public void UpdateFullscreenLabel()
    {
        fullScreenStatus.text = setFullscreen ? "Yes" : "No";
    }

    public void UpdateResolutionSetting(bool right)
    {
        // An empty list leaves nothing to step through.
        if(resolutionsList.Count < 1)
        {
            return;
        }

        if(right)
        {
            selectedResolutionIndex++;
        }
        else
        {
            selectedResolutionIndex--;
        }

        // Wraps at both ends: left from index 0 goes to the last size, and right from the last
        // goes to 0.
        if(selectedResolutionIndex < 0)
        {
            selectedResolutionIndex = resolutionsList.Count - 1;
        }
        else if(selectedResolutionIndex >= resolutionsList.Count)
        {
            selectedResolutionIndex = 0;
        }

        selectedResolution = resolutionsList[selectedResolutionIndex];

        resolution.text = selectedResolution.width + " x " + selectedResolution.height;
    }

    /// <summary>
    /// Volume is applied on every change. The confirm sound plays at most once per sfxSoundDelay
    /// because sfxTimer is counted down in Update, so a fast drag gives one sound per delay rather
    /// than one per step.
    /// </summary>
    public void SFXSliderChange()
    {
        AudioManager.SetSFXVolume(sfxSlider.value);

        if(sfxTimer <= 0)
        {
            AudioManager.PlayOneShot2D(PF_SoundBank.OptionConfirmed);
            sfxTimer = sfxSoundDelay;
        }
    }

    /// <summary>
    /// Music volume changes play no preview sound.
    /// </summary>
    public void MusicSliderChange()
    {
        AudioManager.SetMusicVolume(musicSlider.value);
    }

    public override void ChangeSelected(int s)
    {
        if(s != curSelection)
            AudioManager.PlayOneShot2D(moveCursorSound);

        curSelection = s;

        // The cursor moves only for an index within optionObjects, but curSelection is stored even
        // when the index is out of range.
        if (cursor && optionObjects.Length > 0 && curSelection < optionObjects.Length && curSelection >= 0)
        {
            cursor.GetComponent<RectTransform>().SetParent(optionObjects[s].transform);
            cursor.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        }
    }

    public void ExitPressed()
    {
        Exit();
        PF_MainMenu.instance.Enter();
    }
}
