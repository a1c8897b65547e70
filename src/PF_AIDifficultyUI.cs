/*
 * Lets player 0 cycle the AI difficulty through EASY, NORMAL and HARD with the horizontal axis,
 * then confirm it into GameManager.TransferData under "AILevel". Activate resets the choice to
 * NORMAL and re-arms input. Update polls Rewired through ReceiveInput, which steps the level with
 * a hold-to-repeat timer and routes Submit to DifficultyConfirmed. Confirming hides the arrows,
 * disables this component and shows the start label on PF_GameSetupUI; BackOut reverses those
 * steps and deselects the practice AI character.
 */
using DG.Tweening;
using UnityEngine;

public class PF_AIDifficultyUI : MonoBehaviour {

    public TMPro.TextMeshProUGUI aiLevelText;
    /// <summary>
    /// Index into the labels of SetAILevel (0 EASY, 1 NORMAL, 2 HARD), kept between 0 and
    /// MAX_AI_LEVEL by the wrap in AILevelChanged.
    /// </summary>
    private int aiLevel = 1;
    private const int MAX_AI_LEVEL = 2;
    public float changeDelay = .5f;
    private bool submitEnabled = true;
    /// <summary>
    /// Seconds left before a held direction steps again; it is zeroed whenever the axis is neutral,
    /// so a fresh press acts on its first frame.
    /// </summary>
    private float playerInputTimer;
    public GameObject arrows;
    public GameObject leftArrow;
    public GameObject rightArrow;

    public void Activate()
    {
        aiLevel = 1;
        SetAILevel(aiLevel);
        gameObject.SetActive(true);
        enabled = true;

        //Reset player input timer
        playerInputTimer = changeDelay;
        arrows.SetActive(true);
        submitEnabled = true;
    }

    void Update()
    {
        ReceiveInput();
    }

    private void AILevelChanged(int change)
    {
        aiLevel += change;

        if (change < 0)
        {
            // DOKill(true) completes any running punch first, so rapid presses restart from the
            // arrow's normal scale instead of stacking scale offsets.
            leftArrow.transform.DOKill(true);
            leftArrow.transform.DOPunchScale(new Vector3(.2f, .2f, .2f), .3f, 1, 0);
        }
        else
        {
            rightArrow.transform.DOKill(true);
            rightArrow.transform.DOPunchScale(new Vector3(.2f, .2f, .2f), .3f, 1, 0);
        }
        //Loop difficulty value
        if (aiLevel < 0)
        {
            // Wraps both ways: stepping left from 0 gives -1 and becomes 2 (HARD), and stepping
            // right from 2 gives 3 and becomes 0 (EASY).
            aiLevel = MAX_AI_LEVEL;
        }
        else if (aiLevel > MAX_AI_LEVEL)
        {
            aiLevel = 0;
        }

        SetAILevel(aiLevel);

        AudioManager.PlayOneShot2D(PF_SoundBank.instance.menuCycle);
    }

    private void SetAILevel(int level)
    {
        aiLevel = level;
        switch (aiLevel)
        {
            case 0:
                aiLevelText.text = "EASY";
                break;
            case 1:
                aiLevelText.text = "NORMAL";
                break;
            case 2:
                aiLevelText.text = "HARD";
                break;
            // Values outside 0 to 2 leave the label showing its previous text.
            default:
                break;
        }
    }

    public void DifficultyConfirmed()
    {
        GameManager.TransferData["AILevel"] = aiLevel;

        arrows.SetActive(false);
        enabled = false;
        PF_GameSetupUI.instance.ShowStartGameLabel(true, "");

        aiLevelText.transform.DOKill(true);
        aiLevelText.transform.DOPunchScale(new Vector3(.2f, .2f, .2f), .3f, 1, 0);
        AudioManager.PlayOneShot2D(PF_SoundBank.instance.optionConfirmed);
        submitEnabled = false;

    }

    public void BackOut()
    {
        arrows.SetActive(true);
        enabled = true;
        PF_GameSetupUI.instance.ShowStartGameLabel(false, "");
        AudioManager.PlayOneShot2D(PF_SoundBank.instance.invalidSelection);
        submitEnabled = true;
        PF_GameSetupUI.instance.PracticeAIDeselectCharacter();
    }

    private void ReceiveInput()
    {
        float dpad = Rewired.ReInput.players.GetPlayer(0).GetAxis("Horizontal");
        int dpadDir = 0;
        if (dpad > .1f)
        {
            dpadDir = 1;
        }
        else if (dpad < -.1f)
        {
            dpadDir = -1;
        }
        else
        {
            //Clear player input timer if joysticks aren't being used
            playerInputTimer = 0;
        }
        if (dpadDir != 0)
        {
            // On the first held frame the timer, reset to 0 while neutral, drops below zero and
            // the level changes at once; adding changeDelay then spaces repeats, e.g. one step
            // every 0.5 s while the stick stays held.
            playerInputTimer -= Time.deltaTime;
            if (playerInputTimer < 0)
            {
                AILevelChanged(dpadDir);
                playerInputTimer += changeDelay;
            }
        }

        // Submit is read only before confirming and Back only after, so a single call never
        // handles both.
        if (submitEnabled)
        {
            if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("Submit"))
            {
                DifficultyConfirmed();
            }
        }
        else
        {
            if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("Back"))
            {
                BackOut();
            }
        }
    }

}
