/*
 * Movement lesson: during the challenge, player 0 must finish a move on each of three fixed cells
 * in turn. The positionHighlight cursor marks the current target. positionsHit chooses the next
 * target and drives the progress counter. The movement-complete delegate is hooked in BeginLesson
 * and removed in ExitLesson, and only movement is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PF_LessonMovement : PF_TutorialLesson
{
    private void Awake()
    {
        lessonText = new string[1];
        lessonText[0] = PF_Language.TUTORIAL_MOVEMENT_01;
        challengeText = PF_Language.TUTORIAL_MOVEMENT_CHALLENGE;
        tipText = PF_Language.TUTORIAL_MOVEMENT_TIP;
        title = PF_Language.TUTORIAL_MOVEMENT_TITLE;
    }

    // Use this for initialization
    void Start()
    {

    }

    public override PF_Tutorial.Lesson LessonType()
    {
        return PF_Tutorial.Lesson.MOVEMENT;
    }

    public override void BeginLesson()
    {
        PF_GameplayManager.Players[0].MovementCompleteDelegate += MovementCompleteCallback;
    }

    public override bool StartChallenge()
    {
        base.StartChallenge();

        // Reset so that the challenge always starts at the first target cell.
        positionsHit = 0;
        HighlightNextPosition();

        PF_TutorialUI.instance.ShowProgressCounter(0, numberOfPositions);

        Owner.Ui.inputDisplay.ShowInputs(false, false, false, false, true);

        return true;
    }

    public override void ExitLesson()
    {
        PF_GameplayManager.Players[0].MovementCompleteDelegate -= MovementCompleteCallback;
        // The target cursor is hidden once the lesson ends.
        positionHighlight.gameObject.SetActive(false);
    }

    /// <summary>
    /// positionsHit picks the cell: 0 gives GetCell(1, 4), 1 gives GetCell(4, 1), and 2 gives
    /// GetCell(4, 4). Any other value leaves target null and does not move the cursor.
    /// </summary>
    void HighlightNextPosition()
    {
        PF_GameplayManager.Playfield.UpdateBlockGroupings();
        target = null;
        switch (positionsHit)
        {
            case 0:
                target = PF_GameplayManager.Playfield.GetCell(1, 4);
                break;
            case 1:
                target = PF_GameplayManager.Playfield.GetCell(4, 1);
                break;
            case 2:
                target = PF_GameplayManager.Playfield.GetCell(4, 4);
                break;
        }
        if (target != null)
        {
            positionHighlight.SetCell(target);
        }
    }

    /// <summary>
    /// For example, the second hit moves positionsHit from 1 to 2, shows 2/3 on the counter and
    /// highlights GetCell(4, 4). The third hit reaches numberOfPositions, refreshes groupings and
    /// completes the lesson.
    /// </summary>
    void DestinationHit()
    {
        positionsHit++;

        PF_TutorialUI.instance.UpdateProgressCounter(positionsHit, numberOfPositions);

        if (positionsHit < numberOfPositions)
        {
            HighlightNextPosition();
        }
        else
        {
            PF_GameplayManager.Playfield.UpdateBlockGroupings();
            Owner.CompleteLesson(this);
        }
    }

    /// <summary>
    /// Cell references are compared, so only a move that ends exactly on the target counts.
    /// </summary>
    public void MovementCompleteCallback()
    {
        if(PF_GameplayManager.Players[0].CurCell == target)
        {
            DestinationHit();
        }
    }

    public override IEnumerator EnableInput()
    {
        yield return new WaitForSeconds(0.1f);

        PF_GameplayManager.Players[0].MovementEnabled = true;
    }


    int positionsHit;
    int numberOfPositions = 3;
    PF_Cell target;

    /// <summary>
    /// Must be assigned in the inspector, because both HighlightNextPosition and ExitLesson use it.
    /// </summary>
    public PF_SwapCursor positionHighlight;
}
