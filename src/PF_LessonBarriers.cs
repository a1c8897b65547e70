/*
 * Barriers lesson, completed as soon as any playfield barrier reaches a height of three. The check
 * is hooked to the playfield-updated delegate in BeginLesson, so it listens from the explanation
 * pages onward, and ExitLesson unhooks it. During the challenge, attack, swap, cancel-swap and
 * movement are enabled, but hype is not.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PF_LessonBarriers : PF_TutorialLesson
{


    private void Awake()
    {
        lessonText = new string[2];
        lessonText[0] = PF_Language.TUTORIAL_BARRIERS_01;
        lessonText[1] = PF_Language.TUTORIAL_BARRIERS_02;
        challengeText = PF_Language.TUTORIAL_BARRIERS_CHALLENGE;
        tipText = PF_Language.TUTORIAL_BARRIERS_TIP;
        title = PF_Language.TUTORIAL_BARRIERS_TITLE;
    }

    // Use this for initialization
    void Start()
    {

    }

    public override PF_Tutorial.Lesson LessonType()
    {
        return PF_Tutorial.Lesson.BARRIERS;
    }

    public override void BeginLesson()
    {
        PF_GameplayManager.Playfield.PlayfieldUpdatedDelegate += CheckBarriers;
    }

    public override bool StartChallenge()
    {
        base.StartChallenge();

        Owner.Ui.inputDisplay.ShowInputs(true, true, false, true, true);

        return true;
    }

    public override void ExitLesson()
    {
        PF_GameplayManager.Playfield.PlayfieldUpdatedDelegate -= CheckBarriers;
    }

    /// <summary>
    /// The first barrier with Height of 3 or more ends the scan. Returning right away keeps
    /// CompleteLesson from being called twice in one pass, while a barrier of height 2 counts for
    /// nothing.
    /// </summary>
    void CheckBarriers()
    {
        foreach (PF_Barrier b in PF_GameplayManager.Playfield.AllBarriers)
        {
            if(b.Height >= 3)
            {
                Owner.CompleteLesson(this);
                return;
            }
        }
    }

    /// <summary>
    /// After 0.1 seconds this enables every input except hype.
    /// </summary>
    public override IEnumerator EnableInput()
    {
        yield return new WaitForSeconds(0.1f);

        PF_GameplayManager.Players[0].AttackEnabled = true;
        PF_GameplayManager.Players[0].SwapEnabled = true;
        PF_GameplayManager.Players[0].CancelSwapEnabled = true;
        PF_GameplayManager.Players[0].HypeEnabled = false;
        PF_GameplayManager.Players[0].MovementEnabled = true;
    }
}
