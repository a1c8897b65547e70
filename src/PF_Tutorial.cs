/*
 * Game mode that runs the tutorial. PrepareRound builds the playfield, player 0 and its
 * controller, and half a second later calls PF_GameplayManager.StartGame. StartGame opens lesson
 * 0. Each lesson moves from EXPLANATION pages (Submit advances) to CHALLENGE (the lesson component
 * is enabled and Submit is off until the lesson calls CompleteLesson), then to WRAPUP (a tip is
 * shown and Submit continues). The next lesson is then chosen by enum order, and GRADUATION loads
 * the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PF_Tutorial : PF_GameMode
{
	/// <summary>
	/// Each lesson gets this tutorial as Owner and starts disabled, so its Update runs only while
	/// its challenge is active.
	/// </summary>
	void Start ()
    {
        for (int i = 0; i < lessons.Length; i++)
        {
            lessons[i].Owner = this;
            lessons[i].enabled = false;
        }

        // The environment character goes on the right side; it is the source of the waves in the
        // crashing lesson.
        environmentCharacter.SetSide(PF_Character.Side.RIGHT);
    }

    // Update is called once per frame
    void Update()
    {
        // Submit is ignored while continueEnabled is false, which is the case during challenges.
        if(continueEnabled && Rewired.ReInput.players.GetPlayer(0).GetButtonDown("Submit"))
        {
            AdvanceTutorialPressed();
        }
	}


    /// <summary>
    /// A hit here deals no damage: it only invokes the target's TakeHitDelegate and reports
    /// success.
    /// </summary>
    public override bool CharacterHit(PF_Character target, PF_Character attacker)
    {
        target.TakeHitDelegate();

        return true;
    }

    public override void CreateGame()
    {
        // Two player slots are created, and the right team receives only the environment
        // character.
        PF_GameplayManager.Players = new PF_Character[2];
        PF_GameplayManager.SetTeamSize(1);
        PF_GameplayManager.Teams[PF_GameplayManager.RIGHT].AddCharacter(environmentCharacter);

        PF_EnvironmentManager.instance.SetupEnvironment(PF_Environment.EnvironmentType.TRAINING, false);
    }

    public override void PrepareRound()
    {
        Factory.DestroyAll();

        ui = GetComponentInChildren<PF_TutorialUI>();

        PF_Playfield.Setup(playfieldWidth, playfieldHeight);

        PF_GameplayManager.instance.NumHumanPlayers = 0;   

        //set up and show characters
        PF_GameplayManager.InitializePlayer(tutorialCharacter, 0, PF_Character.Side.LEFT);

        PF_GameplayManager.Players[0].MovementEnabled = false;

        // Every controller is removed from every Rewired player, and then player 0 gets only the
        // controller stored in GameManager.TransferData under "RewiredController".
        foreach (Rewired.Player p in Rewired.ReInput.players.GetPlayers())
        {
            p.controllers.ClearAllControllers();
        }

        Rewired.ReInput.players.GetPlayer(0).controllers.AddController((Rewired.Controller)GameManager.TransferData["RewiredController"], true);
        PF_GameplayManager.Players[0].RewiredPlayer = Rewired.ReInput.players.GetPlayer(0);

        // The count goes from 0 to 1 here, so the attract-mode UI below stays hidden.
        PF_GameplayManager.instance.NumHumanPlayers++;
        // The loop breaks after the first controller, so only that controller's type and name go
        // to the UI.
        foreach (Rewired.Controller c in PF_GameplayManager.Players[0].RewiredPlayer.controllers.Controllers)
        {
            ui.SetControllerType(c.type, c.name);
            break;
        }


        curLevel = 0;

        PF_UI.UpdateLevelFill(0f);
        PF_UI.UpdateLevelLabel(0);

        PF_UI.instance.playerHuds[0].hypeLabel.text = PF_GameplayManager.Players[0].GetHypeText();
        PF_UI.instance.attractModeUI.SetActive(PF_GameplayManager.instance.NumHumanPlayers == 0);
        PF_UI.instance.playerHuds[0].ShowRoundMarkers(0);
        PF_UI.ShowLevel(false);

        PF_UI.IntroCameraMotion();

        PF_GameplayManager.Players[0].SpeedMod = 1;

        initialized = true;

        ui.HideAllTextBoxes();

        StartCoroutine(StartGameDelay());
    }

    IEnumerator StartGameDelay()
    {
        yield return new WaitForSeconds(0.5f);
        PF_GameplayManager.StartGame();

    }

    public override void StartGame()
    {
        BeginLesson(0);
        continueEnabled = true;
    }

    public override void WrapupGame()
    {
        
    }

    public override void EndGame()
    {

    }

    /// <summary>
    /// The new block takes the blockColor of a random object drawn from randomBlock, and it is
    /// placed in the cell immediately.
    /// </summary>
    public override PF_Block SpawnBlock(PF_Cell c)
    {
        PF_Block b = Factory.Instantiate(blockPrefab).GetComponent<PF_Block>();

        b.SetColorInitial(randomBlock.GetRandomObject().GetComponent<PF_Block>().blockColor, false, false);
        b.SetCellImmediate(c);

        return b;
    }

    public override void SetPause(bool pause)
    {
        PF_UI.ShowPause(pause);
    }

    /// <summary>
    /// The order of these values is the lesson order. MAX follows GRADUATION and is never reached,
    /// because GRADUATION exits the tutorial.
    /// </summary>
    public enum Lesson { INTRO, MOVEMENT, ATTACKING, SWAPPING, CRASHING, SPECIAL_ATTACK, BARRIERS, HYPE_METER, GRADUATION, MAX}
    public enum LessonState { EXPLANATION, CHALLENGE, WRAPUP}

    /// <summary>
    /// Resets the page index and state, lets the lesson hook its delegates, and shows page 0, so
    /// LessonText needs at least one entry. It also clears any barriers left from the previous
    /// lesson.
    /// </summary>
    void BeginLesson(int l)
    {
        lessonTextIndex = 0;
        currentLessonState = LessonState.EXPLANATION;
        currentLesson = lessons[l];

        currentLesson.BeginLesson();

        ui.HideAllTextBoxes();
        ui.ShowTextBox(currentLesson.LessonText[0], currentLesson.Title);

        PF_GameplayManager.Playfield.ClearBarriers();
    }

    /// <summary>
    /// Called by a lesson when its goal is met. Disabling the lesson stops its Update. Because the
    /// state is still CHALLENGE, AdvanceTutorial then moves to WRAPUP.
    /// </summary>
    public void CompleteLesson(PF_TutorialLesson l)
    {
        l.ExitLesson();
        l.enabled = false;

        ui.HideChallengePopup(true);
        ui.ShowChallengeCompletePopup();

        AdvanceTutorial();
    }

    void AdvanceTutorialPressed(MonoBehaviour comp = null)
    {
        // Presses are dropped while the UI is mid-transition.
        if (ui.Transition)
            return;

        AdvanceTutorial();
    }

    /// <summary>
    /// For a lesson with two pages, the first Submit raises the index to 1 and shows page 2. The
    /// second Submit raises it to 2, which is at least Length, so the challenge starts. If
    /// StartChallenge returns false, the tutorial moves straight on to the next lesson.
    /// </summary>
    void AdvanceTutorial()
    {
        switch (currentLessonState)
        {
            case LessonState.EXPLANATION:

                lessonTextIndex++;


                if (lessonTextIndex >= currentLesson.LessonText.Length) //if done with explanation, start challenge
                {
                    //BEGIN CHALLENGE
                    if (currentLesson.StartChallenge())
                    {
                        EnterChallengeState();
                    }
                    else
                    {
                        ProceedToNextLesson();

                    }
                }
                else
                {

                    ui.UpdateTextBox(currentLesson.LessonText[lessonTextIndex]);
                }
                break;
            case LessonState.CHALLENGE:
                EnterWrapupState();
                break;
            case LessonState.WRAPUP:
                ProceedToNextLesson();
                break;
        }
    }

    IEnumerator StartChallengeDelay()
    {
        yield return new WaitForSeconds(0.1f);
        //BEGIN CHALLENGE
        EnterChallengeState();
    }

    void ProceedToNextLesson()
    {
        ui.HideAllTextBoxes();

        if (currentLesson.LessonType() == Lesson.GRADUATION)
        {
            ExitTutorial();
        }
        else
        {
            // The next lesson is taken by enum value + 1 as an array index, so lessons[i] must
            // have the LessonType with value i.
            BeginLesson((int)(currentLesson.LessonType()) + 1);
        }
    }

    /// <summary>
    /// Enabling the lesson starts its Update. Turning continueEnabled off keeps Submit from
    /// skipping the challenge.
    /// </summary>
    void EnterChallengeState()
    {
        currentLessonState = LessonState.CHALLENGE;
        ui.HideTextBox(true);
        ui.HideTipPopup();
        ui.ShowChallengePopup(currentLesson.ChallengeText);
        currentLesson.enabled = true;

        continueEnabled = false;
    }

    /// <summary>
    /// Player 0 is frozen while the tip is shown, and Submit is re-enabled so the player can move
    /// on to the next lesson.
    /// </summary>
    void EnterWrapupState()
    {
        currentLessonState = LessonState.WRAPUP;

        ui.ShowTipPopup(currentLesson.TipText);
        PF_GameplayManager.Players[0].MovementEnabled = false;

        continueEnabled = true;
    }

    void ExitTutorial()
    {
        GameManager.LoadLevel("PF_MainMenu", false);
    }

    PF_TutorialUI ui;
    public PF_TutorialUI Ui { get { return ui; } }

    int lessonTextIndex;
    LessonState currentLessonState;
    PF_TutorialLesson currentLesson;

    public GameObject tutorialCharacter;
    public PF_Character environmentCharacter;
    public PF_TutorialLesson[] lessons;

    bool continueEnabled = true;

}
