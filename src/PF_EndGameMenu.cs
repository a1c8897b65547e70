/*
 * End-of-game menu: Continue either reloads the level (when NewGame is set) or resets it, and Exit
 * loads the main menu. Menu input is paused while the pause menu is showing.
 */
using UnityEngine;

public class PF_EndGameMenu : MenuBase
{
    public GameObject exitGameOption;
    private bool newGame;

    public bool NewGame
    {
        get { return newGame; }
        set { newGame = value; }
    }

    public enum Options
    {
        CONTINUE,
        EXIT
    }

    public override void Enter()
    {
        gameObject.SetActive(true);
    }

    private void Update()
    {
        // Skipping base.Update while paused stops this menu and the pause menu from both reading
        // input.
        if (!PF_PauseMenu.instance.gameObject.activeSelf)
        {
            base.Update();
        }
    }

    public override void OptionSelected(int option)
    {
        // Selections that arrive while the menu is hidden are ignored.
        if (!gameObject.activeSelf) return;
        switch (option)
        {
            case (int)Options.CONTINUE:
                if(newGame)
                {
                    Exit();
                    PF_UI.instance.ReloadLevel();
                }
                else
                {
                    Exit();
                    PF_UI.instance.ResetLevel();
                }
                break;
            case (int)Options.EXIT:
                Exit();
                GameManager.LoadLevel("PF_MainMenu", false);
                break;
            default:
                return;
        }
    }
}
