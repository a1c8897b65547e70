/*
 * Runs the How to Play submenu, a list whose cursor and description label follow the highlighted
 * entry. Submit either starts the tutorial scene offline or opens the rules or character bio page
 * held by PF_MainMenu, and Back returns to the main menu. Each of these paths calls Exit before
 * the next screen's Enter, so only one menu stays active.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class PF_HowToPlayOptions : MenuBase
{
    public enum MenuOptions
    {
        TUTORIAL,
        RULES,
        CHARACTERS,
        MAX
    }

    /// <summary>
    /// Scene name passed to GameManager.LoadLevel when the tutorial entry is chosen.
    /// </summary>
    public string tutorialScene = "PF_Gameplay";

    public static PF_HowToPlayOptions instance;

    public float sfxSoundDelay = .5f;
    private float sfxTimer = 0;

    public float volumeChangeDelay = .5f;
    protected float volumeChangeTimer = 0;

    [Multiline]
    public string[] modeDescriptions;

    public TMPro.TextMeshProUGUI descriptionLabel;

    private void Awake()
    {
        instance = this;

        base.Awake();
    }

    private void Start()
    {
        base.Start();
        sfxTimer = sfxSoundDelay;
    }

    /// <summary>
    /// Does not call base.Enter; input focus goes to the controller recorded by the main menu.
    /// </summary>
    public override void Enter()
    {
        gameObject.SetActive(true);

        controllerWithFocus = PF_MainMenu.PlayerOneController;
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void OptionSelected(int option)
    {
        switch (option)
        {
            default:
                break;

            case (int)MenuOptions.TUTORIAL:
                Exit();

                // Offline mode, the saved controller and the mode name are all set before
                // LoadLevel, so they are in place when the tutorial scene loads.
                PhotonNetwork.offlineMode = true;
                SaveController();
                GameManager.SelectedMode = "Tutorial";
                GameManager.LoadLevel(tutorialScene, false);
                break;

            case (int)MenuOptions.RULES:
                Exit();
                PF_MainMenu.instance.howToMenu.Enter();
                break;

            case (int)MenuOptions.CHARACTERS:
                Exit();
                PF_MainMenu.instance.characterBioMenu.Enter();
                break;
        }
    }

    public void Update()
    {
        base.Update();

        // Submit and Back are read from every player in the players list, so any of them can
        // confirm or leave.
        foreach (Player player in players)
        {

            if (player.GetButtonDown("Submit"))
            {
                OptionSelected();
            }

            if (player.GetButtonDown("Back"))
            {
                ExitPressed();
            }
        }

        sfxTimer -= Time.deltaTime;
    }

    /// <summary>
    /// The move sound plays only when the index really changes. The cursor is reparented only for
    /// an index inside optionObjects, and the label reads modeDescriptions at the same index, so
    /// that array follows MenuOptions order.
    /// </summary>
    public override void ChangeSelected(int s)
    {
        if(s != curSelection)
            AudioManager.PlayOneShot2D(moveCursorSound);

        curSelection = s;

        if (cursor && optionObjects.Length > 0 && curSelection < optionObjects.Length && curSelection >= 0)
        {
            cursor.GetComponent<RectTransform>().SetParent(optionObjects[s].transform);
            cursor.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        }

        descriptionLabel.text = modeDescriptions[s];
    }

    public void ExitPressed()
    {
        Exit();
        PF_MainMenu.instance.Enter();
    }
}
