/*
 * Wave crashing lesson. While the component is enabled, Update counts down waveTimer and fires a
 * volley of waves from the environment character, one per playfield row. The first volley comes
 * timeBeforeFirstWave seconds in, and later ones every timeBetweenWaves seconds. A volley counts
 * as survived only if player 0's TakeHitDelegate did not fire before the next volley. Three
 * survived volleys complete the lesson.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PF_LessonWaveCrashing : PF_TutorialLesson
{
    public float timeBetweenWaves = 7;
    public float timeBeforeFirstWave = 2;
    float waveTimer;
    public float waveSpeed = 1.5f;

    int waveCount;
    int numberOfWaves = 3;

    /// <summary>
    /// Starts true, so the first volley has nothing before it to score. FireWave clears it after
    /// each volley, and CharacterHit sets it.
    /// </summary>
    bool characterHit = true;



    private void Awake()
    {
        lessonText = new string[2];
        lessonText[0] = PF_Language.TUTORIAL_WAVECRASHING_01;
        lessonText[1] = PF_Language.TUTORIAL_WAVECRASHING_02;
        challengeText = PF_Language.TUTORIAL_WAVECRASHING_CHALLENGE;
        tipText = PF_Language.TUTORIAL_WAVECRASHING_TIP;
        title = PF_Language.TUTORIAL_WAVECRASHING_TITLE;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Adding the interval instead of resetting the timer keeps the frame overshoot from adding
        // up. For example, a timer at -0.02 becomes 6.98.
        waveTimer -= Time.deltaTime;
        if (waveTimer <= 0)
        {
            FireWave();
            waveTimer += timeBetweenWaves;
        }
    }

    public override PF_Tutorial.Lesson LessonType()
    {
        return PF_Tutorial.Lesson.CRASHING;
    }

    public override void BeginLesson()
    {

    }

    public override bool StartChallenge()
    {
        base.StartChallenge();

        // PF_Tutorial.CharacterHit invokes this delegate whenever player 0 is hit.
        PF_GameplayManager.Players[0].TakeHitDelegate += CharacterHit;

        PF_TutorialUI.instance.ShowProgressCounter(0, numberOfWaves);

        waveCount = 0;
        // Resets scoring so that a new challenge starts at zero and does not count a volley before
        // the first one.
        characterHit = true;
        waveTimer = timeBeforeFirstWave;

        Owner.Ui.inputDisplay.ShowInputs(true, true, false, true, true);

        return true;
    }

    public override void ExitLesson()
    {
        PF_GameplayManager.Players[0].TakeHitDelegate -= CharacterHit;
    }

    /// <summary>
    /// Each call scores the previous volley before firing a new one. With the defaults, volleys
    /// fire at 2, 9 and 16 seconds, and each is scored when the next call runs. At 23 seconds the
    /// third clean volley completes the lesson, and no fourth volley is fired.
    /// </summary>
    void FireWave()
    {
        PF_GameplayManager.Playfield.ClearBarriers();
        if (!characterHit)
        {
            waveCount++;
            PF_TutorialUI.instance.UpdateProgressCounter(waveCount, numberOfWaves);
            if (waveCount >= numberOfWaves)
            {
                Owner.CompleteLesson(this);
                return;
            }
        }


        // Each wave is spawned at column Width - 3 of its row and fired at waveSpeed.
        for (int y = 0; y < PF_GameplayManager.Playfield.Height; y++)
        {
            PF_Wave w = Instantiate(Owner.environmentCharacter.wavePrefab).GetComponent<PF_Wave>();
            w.SetCell(PF_GameplayManager.Playfield.GetCell(PF_GameplayManager.Playfield.Width - 3, y));
            w.FireWave(Owner.environmentCharacter, PF_GameplayManager.Playfield.GetCell(PF_GameplayManager.Playfield.Width - 3, y), waveSpeed, 6);

        }

        characterHit = false;

    }

    void CharacterHit()
    {
        characterHit = true;
    }

    public override IEnumerator EnableInput()
    {
        yield return new WaitForSeconds(0.1f);

        PF_GameplayManager.Players[0].MovementEnabled = true;
        PF_GameplayManager.Players[0].AttackEnabled = true;
        PF_GameplayManager.Players[0].SwapEnabled = true;
        PF_GameplayManager.Players[0].CancelSwapEnabled = true;
        PF_GameplayManager.Players[0].HypeEnabled = false;
    }
}
