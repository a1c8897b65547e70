/*
 * Tutorial lesson where the player must attack block groups of three colors in a fixed order.
 * BeginLesson hooks player 0's attack-command and attack-frame delegates and the playfield-updated
 * delegate, and ExitLesson removes the same three. StartChallenge recolors the board from a fixed
 * grid and outlines the groups of the current target color. Any attack command aimed at another
 * color is cancelled by clearing AttackQ. Each finished attack moves attackCount on to the next
 * color until all three are done, and then the lesson reports completion to its owner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PF_LessonAttack : PF_TutorialLesson
{

    /// <summary>
    /// Index into attackColors of the color the player must attack next; it also serves as the
    /// progress count.
    /// </summary>
    int attackCount;


    private void Awake()
    {
        // These pages are the explanation the owner steps through on Submit before the challenge
        // starts.
        lessonText = new string [2];
        lessonText[0] = PF_Language.TUTORIAL_ATTACKING_01;
        lessonText[1] = PF_Language.TUTORIAL_ATTACKING_02;
        challengeText = PF_Language.TUTORIAL_ATTACKING_CHALLENGE;
        tipText = PF_Language.TUTORIAL_ATTACKING_TIP;
        title = PF_Language.TUTORIAL_ATTACKING_TITLE;
    }

    // Use this for initialization
    void Start()
    {

    }

    public override PF_Tutorial.Lesson LessonType()
    {
        return PF_Tutorial.Lesson.ATTACKING;
    }

    public override void BeginLesson()
    {
        PF_GameplayManager.Players[0].AttackCommandDelegate += AttackCommandCallback;
        PF_GameplayManager.Players[0].AttackFrameDelegate += AttackCompleteCallback;
        PF_GameplayManager.Playfield.PlayfieldUpdatedDelegate += HighlightCurrentColorGroup;
    }

    public override bool StartChallenge()
    {
        // Every block is recolored from the 6-row, 12-column grid below before the first target
        // group is outlined.
        PF_GameplayManager.Playfield.AssignAllBlockColors(challengeColors);

        base.StartChallenge();
        

        // The outline is deferred to the end of the frame instead of being drawn directly, so it
        // is applied after the rest of this frame's updates.
        StartCoroutine(HighlightDelay(attackColors[attackCount]));

        PF_TutorialUI.instance.ShowProgressCounter(0, numberOfAttacks);

        Owner.Ui.inputDisplay.ShowInputs(true, false, false, false, true);

        return true;
    }

    /// <summary>
    /// After 0.1 seconds this enables only movement and attack, and leaves swap, cancel-swap and
    /// hype off.
    /// </summary>
    public override IEnumerator EnableInput()
    {
        yield return new WaitForSeconds(0.1f);

        PF_GameplayManager.Players[0].MovementEnabled = true;
        PF_GameplayManager.Players[0].AttackEnabled = true;
        PF_GameplayManager.Players[0].SwapEnabled = false;
        PF_GameplayManager.Players[0].CancelSwapEnabled = false;
        PF_GameplayManager.Players[0].HypeEnabled = false;
    }

    public override void ExitLesson()
    {
        PF_GameplayManager.Players[0].AttackCommandDelegate -= AttackCommandCallback;
        PF_GameplayManager.Players[0].AttackFrameDelegate -= AttackCompleteCallback;
        PF_GameplayManager.Playfield.PlayfieldUpdatedDelegate -= HighlightCurrentColorGroup;

    }

    void AttackCommandCallback()
    {
        // If the block under player 0 does not match the current target color, AttackQ is cleared
        // and the attack is dropped. A matching color leaves the command untouched.
        if (!PF_GameplayManager.Players[0].CurCell.block.ColorEquals(attackColors[attackCount]))
        {
            PF_GameplayManager.Players[0].AttackQ = false;
            return;
        }
    }
    /// <summary>
    /// For example, after the second attack attackCount goes from 1 to 2, the counter shows 2/3 and
    /// PURPLE is outlined. After the third attack it reaches 3 and the lesson completes.
    /// </summary>
    void AttackCompleteCallback()
    {
        attackCount++;

        PF_TutorialUI.instance.UpdateProgressCounter(attackCount, numberOfAttacks);

        if (attackCount < numberOfAttacks)
        {
            HighlightColorGroup(attackColors[attackCount]);
        }
        else
        {
            Owner.CompleteLesson(this);
        }
    }
    IEnumerator HighlightDelay(PF_Block.BlockColor color)
    {
        yield return new WaitForEndOfFrame();

        HighlightColorGroup(color);
    }

    /// <summary>
    /// Runs on each playfield update, so the outlines are redrawn after the board changes.
    /// </summary>
    void HighlightCurrentColorGroup()
    {
        HighlightColorGroup(attackColors[attackCount]);
    }

    /// <summary>
    /// Groupings are refreshed first so GroupSize is current. Only left-side blocks of the given
    /// color in groups of three or more get outlined.
    /// </summary>
    void HighlightColorGroup(PF_Block.BlockColor color)
    {
        PF_GameplayManager.Playfield.UpdateBlockGroupings();

        for (int i = 0; i < PF_Playfield.LeftSideCells.Count; i++)
        {
            PF_Block b = PF_Playfield.LeftSideCells[i].block;
            if(b != null && b.ColorEquals(color) && b.GroupSize >= 3)
            {
                b.UpdateOutlines(PF_Block.BlockColor.NONE);
            }
        }
    }

    #region Initial Data
    /// <summary>
    /// Must not exceed attackColors.Length, because attackCount indexes that array while it is
    /// below this value.
    /// </summary>
    int numberOfAttacks = 3;

    /// <summary>
    /// A 6-row, 12-column grid passed whole to AssignAllBlockColors.
    /// </summary>
    int[,] challengeColors = new int [,] { { 0, 0, 1, 1, 3, 3, 3, 2, 1, 0, 3, 0 },
    { 1, 1, 4, 2, 2, 1, 1, 0, 1, 2, 1, 1 },
    { 3, 1, 1, 2, 2, 2, 0, 0, 2, 2, 4, 2 },
    { 3, 3, 3, 3, 1, 1, 3, 0, 1, 2, 2, 1 },
    { 4, 4, 4, 0, 4, 4, 4, 3, 4, 4, 4, 4 },
    { 0, 0, 0, 0, 2, 2, 3, 3, 1, 2, 0, 0 } };

    PF_Block.BlockColor[] attackColors = new PF_Block.BlockColor[] { PF_Block.BlockColor.BLUE, PF_Block.BlockColor.YELLOW, PF_Block.BlockColor.PURPLE };
    #endregion
}
