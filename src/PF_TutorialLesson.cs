using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for one tutorial lesson. Subclasses fill lessonText, tipText, challengeText and title,
/// which are exposed read-only.
/// </summary>
public abstract class PF_TutorialLesson : MonoBehaviour
{

    private PF_Tutorial owner;
    protected string[] lessonText;
    protected string tipText;
    protected string challengeText;
    protected string title;

    public PF_Tutorial Owner
    {
        get
        {
            return owner;
        }

        set
        {
            owner = value;
        }
    }

    public string[] LessonText
    {
        get
        {
            return lessonText;
        }
    }

    public string TipText
    {
        get
        {
            return tipText;
        }
    }

    public string ChallengeText
    {
        get
        {
            return challengeText;
        }
    }

    public string Title
    {
        get
        {
            return title;
        }
    }

    public abstract PF_Tutorial.Lesson LessonType();

    /// <summary>
    /// Call this when the lesson should begin
    /// </summary>
    public abstract void BeginLesson();

    /// <summary>
    /// Call this when the lesson should stop
    /// </summary>
    public abstract void ExitLesson();

    /// <summary>
    /// Starts a challenge within the lesson if there is one and lets the tutorial controller know if this lesson has a challenge
    /// </summary>
    /// <returns></returns>
    public virtual bool StartChallenge()
    {
        // By default a lesson has no challenge. Input for all players is turned back on after a
        // 0.1 s wait, and false tells the caller there is nothing to run.
        StartCoroutine(EnableInput());
        return false;
    }

    public virtual IEnumerator EnableInput()
    {
        yield return new WaitForSeconds(.1f);
        PF_InputManager.EnableAllInputAll();
    }
}
