/*
 * Two-option start menu: both choices set Photon offline mode, store "Versus" or "Doubles" as the
 * game mode, close this menu and open game setup. Awake publishes the static instance.
 */
using Rewired;
using UnityEngine;

public class PF_ConventionMenu : MenuBase
{
    public static PF_ConventionMenu instance;

    private int playerOneController;

    public static int PlayerOneController
    {
        // Reads through instance, so it works only after Awake has run.
        get { return instance.playerOneController; }
    }

    public enum MenuOptions
    {
        SINGLES,
        DOUBLES,
    }

    void Awake()
    {
        instance = this;
        base.Awake();
    }
    
    void Update()
    {
        UpdateRealTimeDelta();
        ReceiveInput();
    }

    public override void OptionSelected(int option)
    {
        // SaveController runs for every option, even one that no case handles.
        SaveController();
        switch (option)
        {
            case (int)MenuOptions.SINGLES:
                PhotonNetwork.offlineMode = true;
                GameManager.SelectedMode = "Versus";
                Exit();
                PF_GameSetupUI.instance.Enter();
                break;
            case (int)MenuOptions.DOUBLES:
                PhotonNetwork.offlineMode = true;
                GameManager.SelectedMode = "Doubles";
                Exit();
                PF_GameSetupUI.instance.Enter();
                break;
            default: break;
        }
    }
}
