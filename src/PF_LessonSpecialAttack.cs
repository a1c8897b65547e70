/*
 * Special attack lesson: the board is recolored from a fixed grid, and player 0's attack commands
 * are cancelled unless the block under them matches the color of their first special and its group
 * is at least that special's cost. The first attack frame completes the lesson. The attack-command
 * and attack-frame delegates are hooked in BeginLesson and removed in ExitLesson.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PF_LessonSpecialAttack : PF_TutorialLesson
{
    private void Awake()
    {
        lessonText = new string[3];
        lessonText[0] = PF_Language.TUTORIAL_SPECIALATTACK_01;
        lessonText[1] = PF_Language.TUTORIAL_SPECIALATTACK_02;
        lessonText[2] = PF_Language.TUTORIAL_SPECIALATTACK_03; 
        challengeText = PF_Language.TUTORIAL_SPECIALATTACK_CHALLENGE;
        tipText = PF_Language.TUTORIAL_SPECIALATTACK_TIP;
        title = PF_Language.TUTORIAL_SPECIALATTACK_TITLE;
    }


    // Use this for initialization
    void Start()
    {

    }

    public override PF_Tutorial.Lesson LessonType()
    {
        return PF_Tutorial.Lesson.SPECIAL_ATTACK;
    }

    public override void BeginLesson()
    {
        PF_GameplayManager.Players[0].AttackCommandDelegate += AttackCommandCallback;
        PF_GameplayManager.Players[0].AttackFrameDelegate += AttackCompleteCallback;
    }

    public override bool StartChallenge()
    {
        base.StartChallenge();

        // The board is recolored from the 6-row, 12-column grid below.
        PF_GameplayManager.Playfield.AssignAllBlockColors(challengeColors);

        Owner.Ui.inputDisplay.ShowInputs(true, true, false, true, true);

        return true;
    }

    public override void ExitLesson()
    {
        PF_GameplayManager.Players[0].AttackCommandDelegate -= AttackCommandCallback;
        PF_GameplayManager.Players[0].AttackFrameDelegate -= AttackCompleteCallback;
    }

    /// <summary>
    /// Only Specials[0] is checked. For example, with a cost of 4, a matching group of 3 still has
    /// AttackQ cleared, while a matching group of 4 or more is let through.
    /// </summary>
    void AttackCommandCallback()
    {
        PF_Special s = PF_GameplayManager.Players[0].Specials[0];
        if (!PF_GameplayManager.Players[0].CurCell.block.ColorEquals(s.color) || PF_GameplayManager.Players[0].CurCell.block.GroupSize < s.cost)
        {
            PF_GameplayManager.Players[0].AttackQ = false;
            return;
        }
    }

    /// <summary>
    /// There is no counter: the first attack frame ends the lesson.
    /// </summary>
    void AttackCompleteCallback()
    {
        Owner.CompleteLesson(this);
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

    #region Initial Data
    /// <summary>
    /// A 6-row, 12-column grid passed whole to AssignAllBlockColors.
    /// </summary>
    int[,] challengeColors = new int[,] {
        { 0, 3, 1, 1, 3, 3, 3, 2, 1, 0, 3, 0 },
        { 1, 1, 4, 2, 2, 1, 1, 0, 1, 2, 1, 1 },
        { 3, 1, 0, 2, 2, 2, 0, 0, 2, 2, 4, 2 },
        { 3, 0, 0, 0, 1, 1, 3, 0, 1, 2, 2, 1 },
        { 4, 4, 4, 2, 4, 4, 4, 3, 4, 4, 4, 4 },
        { 1, 3, 1, 3, 2, 0, 3, 3, 1, 2, 0, 0 } };
    #endregion
}
