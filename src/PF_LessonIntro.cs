/*
 * Opening lesson that only supplies two explanation pages and a title for the tutorial to page
 * through. It has no challenge or tip text, and its begin and exit hooks do nothing.
 */
using UnityEngine;

public class PF_LessonIntro : PF_TutorialLesson
{
    private void Awake()
    {
        lessonText = new string[2];
        lessonText[0] = PF_Language.TUTORIAL_INTRO_01;
        lessonText[1] = PF_Language.TUTORIAL_INTRO_02; 
        title = PF_Language.TUTORIAL_INTRO_TITLE;
    }

    // Use this for initialization
    void Start()
    {

    }

    public override PF_Tutorial.Lesson LessonType()
    {
        return PF_Tutorial.Lesson.INTRO;
    }

    public override void BeginLesson()
    {

    }

    public override void ExitLesson()
    {

    }
}
