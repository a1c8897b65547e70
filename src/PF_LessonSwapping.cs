/*
 * Swapping lesson: the challenge recolors the board, then steps through swapPositions two entries
 * at a time and outlines both blocks of the current pair. Swap commands are cancelled when the
 * cursor cell equals SwapCell or is not one of the pair's cells. Each swap frame advances to the
 * next pair until three swaps are done. The delegates are hooked in StartChallenge and removed in
 * ExitLesson.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PF_LessonSwapping : PF_TutorialLesson
{
    /// <summary>
    /// Number of swaps completed, which also selects the current pair in swapPositions.
    /// </summary>
    int swapCount;

    int numberOfSwaps = 3;

    /// <summary>
    /// Copy of the two cells of the current pair, compared against the cursor in
    /// SwapCommandCallback.
    /// </summary>
    IntVector2[] currentPair = new IntVector2[2];
    /// <summary>
    /// Set in the inspector. It needs at least numberOfSwaps × 2 = 6 entries, read as the pairs
    /// [0,1], [2,3] and [4,5].
    /// </summary>
    public IntVector2[] swapPositions;

    int[,] challengeColors = new int[,] { { 2, 1, 4, 4, 3, 1, 3, 2, 1, 0, 3, 0 },
                                                    { 1, 0, 2, 3, 1, 4, 1, 0, 1, 2, 1, 1 },
                                                    { 3, 1, 4, 2, 2, 4, 0, 1, 2, 3, 4, 2 },
                                                    { 3, 2, 2, 4, 1, 1, 3, 0, 1, 2, 2, 1 },
                                                    { 4, 1, 4, 2, 4, 0, 4, 3, 4, 4, 3, 4 },
                                                    { 0, 0, 1, 1, 2, 3, 3, 4, 1, 2, 0, 0 } };

    private void Awake()
    {
        lessonText = new string[2];
        lessonText[0] = PF_Language.TUTORIAL_SWAPPING_01;
        lessonText[1] = PF_Language.TUTORIAL_SWAPPING_02;
        challengeText = PF_Language.TUTORIAL_SWAPPING_CHALLENGE;
        tipText = PF_Language.TUTORIAL_SWAPPING_TIP;
        title = PF_Language.TUTORIAL_SWAPPING_TITLE;
    }

    // Use this for initialization
    void Start()
    {

    }

    public override PF_Tutorial.Lesson LessonType()
    {
        return PF_Tutorial.Lesson.SWAPPING;
    }

    public override void BeginLesson()
    {

    }

    public override bool StartChallenge()
    {
        base.StartChallenge();

        swapCount = 0;
        PF_TutorialUI.instance.ShowProgressCounter(0, numberOfSwaps);

        // Subscribed here rather than in BeginLesson, so these only run from the challenge until
        // ExitLesson.
        PF_GameplayManager.Players[0].SwapCommandDelegate += SwapCommandCallback;
        PF_GameplayManager.Players[0].SwapFrameDelegate += SwapFrameCallback;
        PF_GameplayManager.Playfield.PlayfieldUpdatedDelegate += HighlightCurrentSwapPair;

        PF_GameplayManager.Playfield.AssignAllBlockColors(challengeColors);

        // Loads the first pair from entries 0 and 1, because swapCount was just reset to 0.
        SetNextSwapPair();

        Owner.Ui.inputDisplay.ShowInputs(false, true, false, false, true);

        return true;
    }

    public override void ExitLesson()
    {
        PF_GameplayManager.Players[0].SwapCommandDelegate -= SwapCommandCallback;
        PF_GameplayManager.Players[0].SwapFrameDelegate -= SwapFrameCallback;
        PF_GameplayManager.Playfield.PlayfieldUpdatedDelegate -= HighlightCurrentSwapPair;
    }

    void SwapCommandCallback()
    {
        // A swap whose cursor cell is the same as SwapCell is cancelled first.
        if (PF_GameplayManager.Players[0].CurCell == PF_GameplayManager.Players[0].SwapCell)
        {
            PF_GameplayManager.Players[0].SwapQ = false;
            return;
        }

        bool passed = false;


        // Only the cursor cell's coordinates are matched against the pair. If neither pair cell
        // matches, SwapQ is cleared.
        for (int i = 0; i < currentPair.Length; i++)
        {
            if (currentPair[i].x == PF_GameplayManager.Players[0].CurCell.xCoord && currentPair[i].y == PF_GameplayManager.Players[0].CurCell.yCoord)
            { 
                passed = true;
            break;
            }
        }
        if (!passed)
        {
            PF_GameplayManager.Players[0].SwapQ = false;
            return;
        }
    }

    /// <summary>
    /// For example, the first swap frame moves swapCount from 0 to 1, shows 1/3, loads entries 2
    /// and 3, and outlines them. The third frame completes the lesson.
    /// </summary>
    void SwapFrameCallback()
    {

        swapCount++;

        PF_TutorialUI.instance.UpdateProgressCounter(swapCount, numberOfSwaps);

        if (swapCount >= numberOfSwaps)
        {
            Owner.CompleteLesson(this);
        }
        else
        {

            SetNextSwapPair();
            HighlightCurrentSwapPair();
        }
    }

    /// <summary>
    /// swapCount selects entries swapCount × 2 and swapCount × 2 + 1, so swapCount 2 reads entries
    /// 4 and 5.
    /// </summary>
    void SetNextSwapPair()
    {
        currentPair[0] = swapPositions[swapCount * 2];
        currentPair[1] = swapPositions[swapCount * 2 + 1];
    }

    /// <summary>
    /// Both cells must hold a block, because .block is dereferenced without a check. Groupings are
    /// refreshed before the outline is drawn.
    /// </summary>
    void HighlightCurrentSwapPair()
    {
        PF_GameplayManager.Playfield.UpdateBlockGroupings();
        PF_GameplayManager.Playfield.GetCell(currentPair[0].x, currentPair[0].y).block.OutlineBlock();
        PF_GameplayManager.Playfield.GetCell(currentPair[1].x, currentPair[1].y).block.OutlineBlock();
    }

    /// <summary>
    /// After 0.1 seconds this enables only movement and swapping.
    /// </summary>
    public override IEnumerator EnableInput()
    {
        yield return new WaitForSeconds(0.1f);

        PF_GameplayManager.Players[0].MovementEnabled = true;
        PF_GameplayManager.Players[0].AttackEnabled = false;
        PF_GameplayManager.Players[0].SwapEnabled = true;
        PF_GameplayManager.Players[0].CancelSwapEnabled = false;
        PF_GameplayManager.Players[0].HypeEnabled = false;
    }
}
