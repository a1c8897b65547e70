/*
 * Final lesson: one explanation page and a title, with no challenge text. BeginLesson unlocks the
 * "TUTORIAL" achievement, and because nothing is hooked, ExitLesson has nothing to undo.
 */
using UnityEngine;

public class PF_LessonGraduation : PF_TutorialLesson
{
    private void Awake()
    {
        lessonText = new string[1];
        lessonText[0] = PF_Language.TUTORIAL_GRADUATION;
        title = PF_Language.TUTORIAL_GRADUATION_TITLE;
    }

    // Use this for initialization
    void Start()
    {

    }

    public override PF_Tutorial.Lesson LessonType()
    {
        return PF_Tutorial.Lesson.GRADUATION;
    }

    public override void BeginLesson()
    {
        PF_UnlockManager.UnlockAchievement("TUTORIAL");
    }

    public override void ExitLesson()
    {

    }
}
