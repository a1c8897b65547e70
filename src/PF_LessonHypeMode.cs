/*
 * Hype meter lesson: three explanation pages, then a challenge that presets player 0's super value
 * and enables every input, including hype. The first hype frame completes the lesson. The
 * hype-frame delegate is hooked in BeginLesson and removed in ExitLesson.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PF_LessonHypeMode : PF_TutorialLesson
{
    private void Awake()
    {
        lessonText = new string[3];
        lessonText[0] = PF_Language.TUTORIAL_HYPEMETER_01;
        lessonText[1] = PF_Language.TUTORIAL_HYPEMETER_02;
        lessonText[2] = PF_Language.TUTORIAL_HYPEMETER_03;
        challengeText = PF_Language.TUTORIAL_HYPEMETER_CHALLENGE;
        tipText = PF_Language.TUTORIAL_HYPEMETER_TIP;
        title = PF_Language.TUTORIAL_HYPEMETER_TITLE;
    }

    // Use this for initialization
    void Start()
    {

    }

    public override PF_Tutorial.Lesson LessonType()
    {
        return PF_Tutorial.Lesson.HYPE_METER;
    }

    public override void BeginLesson()
    {
        PF_GameplayManager.Players[0].HypeFrameDelegate += HypeUsed;
    }

    public override bool StartChallenge()
    {
        base.StartChallenge();

        // The meter starts each challenge from a fixed 0.75.
        PF_GameplayManager.Players[0].SetSuper(0.75f);

        Owner.Ui.inputDisplay.ShowInputs(true, true, true, true, true);

        return true;
    }

    public override void ExitLesson()
    {
        PF_GameplayManager.Players[0].HypeFrameDelegate -= HypeUsed;
    }

    /// <summary>
    /// There is no counter: a single hype frame ends the lesson.
    /// </summary>
    void HypeUsed()
    {
        Owner.CompleteLesson(this);
    }

    public override IEnumerator EnableInput()
    {
        yield return new WaitForSeconds(0.1f);

        PF_GameplayManager.Players[0].AttackEnabled = true;
        PF_GameplayManager.Players[0].SwapEnabled = true;
        PF_GameplayManager.Players[0].CancelSwapEnabled = true;
        PF_GameplayManager.Players[0].HypeEnabled = true;
        PF_GameplayManager.Players[0].MovementEnabled = true;
    }
}
