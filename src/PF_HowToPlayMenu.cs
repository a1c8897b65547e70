/*
 * Runs a paging help menu: the menu axis shifts a conveyor of objects back and forth with a repeat
 * delay, Submit triggers the selected option and Back leaves to the return menu or the main menu.
 * Selecting EXIT loads the main menu scene, and the remaining public methods open external web
 * pages.
 */
using Rewired;
using UnityEngine;

public class PF_HowToPlayMenu : MenuBase
{
    //References
    public ActivationSelector selector;
    public ObjectConveyor conveyor;
    private ObjectConveyor activeConveyor;

    public enum Options
    {
        EXIT
    }

    public GameObject scrollOptions;
    public MenuBase returnMenu;

    /// <summary>
    /// Falls back to components on this object when the selector or conveyor fields are unset,
    /// before MenuBase's Awake runs.
    /// </summary>
    private void Awake()
    {
        if (selector == null)
        {
            selector = GetComponent<ActivationSelector>();
        }

        if(conveyor == null)
        {
            conveyor = GetComponent<ObjectConveyor>();
        }
        base.Awake();
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
        conveyor.gameObject.SetActive(true);
        if (scrollOptions != null)
        {
            scrollOptions.SetActive(true);
        }
        activeConveyor = conveyor;
    }

    // Update is called once per frame
    new void Update()
    {
        base.Update();
    }

    public override void Enter()
    {
        GameManager.PlaySoundTrack(PF_SoundBank.instance.titleMusic,false);
        base.Enter();
    }

    public override void OptionSelected(int option)
    {

        AudioManager.PlayOneShot2D(PF_SoundBank.OptionConfirmed);
        if (option == (int)Options.EXIT)
        {
            Exit();
            GameManager.LoadLevel("PF_MainMenu");
        }
    }

    /// <summary>
    /// Leaves for returnMenu when one is set, otherwise for the main menu instance, without loading
    /// a scene.
    /// </summary>
    public void ExitPressed()
    {
        Exit();
        if(returnMenu == null)
        {
            PF_MainMenu.instance.Enter();
        } else
        {
            returnMenu.Enter();
        }
    }

    /// <summary>
    /// Takes the first nonzero axis value among players and inverts a vertical axis, so a positive
    /// vertical value pages back. While the value stays past a 0.01 dead zone, changeTimer counts
    /// down in real time and each expiry shifts one step and restarts the delay; releasing sets it
    /// to 0 so the next press shifts at once. Example: with changeDelay 0.3, holding right shifts
    /// on the first frame and then about every 0.3 seconds.
    /// </summary>
    public override void ReceiveInput()
    {
        float f = 0;
        foreach (Player p in players)
        {
            f = p.GetAxis(menuAxis);
            if (f != 0.0f)
            {
                break;
            }
        }
        if (menuAxis == "Vertical")
        {
            f *= -1f;
        }
        if (f < -0.01f)
        {
            changeTimer -= realTimeDelta;
            if (changeTimer <= 0)
            {
                
                changeTimer = changeDelay;
                BackPressed();
            }
        }
        else if (f > 0.01f)
        {
            changeTimer -= realTimeDelta;
            if (changeTimer <= 0)
            {
                
                changeTimer = changeDelay;
                NextPressed();
            }

        }
        else
        {
            changeTimer = 0;
        }

        // Submit and Back are checked for every player, so any player can confirm or leave.
        foreach (Player p in players)
        {
            if (p.GetButtonDown("Submit"))
            {
                OptionSelected();
            }

            if (p.GetButtonDown("Back"))
            {
                ExitPressed();
            }
        }
    }

    public void NextPressed()
    {
        AudioManager.PlayOneShot2D(PF_SoundBank.MenuCycle);
        activeConveyor.ShiftSelection(1);
    }

    public void BackPressed()
    {
        AudioManager.PlayOneShot2D(PF_SoundBank.MenuCycle);
        activeConveyor.ShiftSelection(-1);
    }

    /// <summary>
    /// Opens an external page in the system browser.
    /// </summary>
    public void GoToPatreon()
    {
        Application.OpenURL("https://www.patreon.com/samplestudio");
    }

    public void GoToFacebook()
    {
        Application.OpenURL("https://www.facebook.com/samplestudio");
    }

    public void GoToTwitter()
    {
        Application.OpenURL("https://twitter.com/samplestudio");
    }

    public void GoToDiscord()
    {
        Application.OpenURL("https://www.discord.gg/samplestudio");
    }


}
