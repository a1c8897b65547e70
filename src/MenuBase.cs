using System.Collections.Generic;
using Rewired;
using UnityEngine;

/// <summary>
/// Base of the menus: a list of option objects with a cursor, moved with menuAxis and confirmed
/// with Submit by any of the players. Menus are opened with Enter and closed with Exit, which show
/// and hide their object. Timing uses unscaled time, so menus work while Time.timeScale is 0.
/// </summary>
public abstract class MenuBase : MonoBehaviour
{
    /// <summary>
    /// Rewired players whose input drives the menu: every player but the system player, in id
    /// order, unless a menu sets its own list.
    /// </summary>
    protected List<Player> players;

    public GameObject[] optionObjects;
    public GameObject cursor;
    public int curSelection;

    protected float changeTimer;
    /// <summary>
    /// Seconds between cursor steps while a direction is held.
    /// </summary>
    public float changeDelay = 0.3f;
    protected float realTimeDelta;
    public string menuAxis = "Vertical";

    public AudioClip moveCursorSound;
    public AudioClip chooseSelectionSound;

    /// <summary>
    /// Id of the Rewired player who last confirmed an option in this menu.
    /// </summary>
    protected int controllerWithFocus;

    protected void Awake()
    {
        players = new List<Player>(ReInput.players.GetPlayers(false));
    }

    protected void Start()
    {
        changeTimer = 0;
        realTimeDelta = 0;
    }

    protected void Update()
    {
        UpdateRealTimeDelta();
        ReceiveInput();
    }

    protected void UpdateRealTimeDelta()
    {
        realTimeDelta = Time.unscaledDeltaTime;
    }

    /// <summary>
    /// The first player pushing menuAxis moves the selection to the next shown option, wrapping at
    /// the ends, and again every changeDelay while held. On a vertical axis pushing up moves back.
    /// Every player pressing Submit confirms the current option.
    /// </summary>
    public virtual void ReceiveInput()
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

        if (Mathf.Abs(f) > 0.2f)
        {
            changeTimer -= realTimeDelta;
            if (changeTimer <= 0 && optionObjects.Length > 0)
            {
                changeTimer = changeDelay;
                int count = optionObjects.Length;
                int s = curSelection;
                do s = (s + (f > 0 ? 1 : -1) + count) % count;
                while (!optionObjects[s].activeSelf && s != curSelection);
                ChangeSelected(s);
            }
        }
        else
        {
            changeTimer = 0;
        }

        foreach (Player p in players)
        {
            if (p.GetButtonDown("Submit"))
            {
                controllerWithFocus = p.id;
                OptionSelected();
            }
        }
    }

    public virtual void ChangeSelected(int s)
    {
        if (s != curSelection)
            AudioManager.PlayOneShot2D(moveCursorSound);

        curSelection = s;

        if (cursor && optionObjects.Length > 0 && curSelection < optionObjects.Length && curSelection >= 0)
        {
            cursor.GetComponent<RectTransform>().SetParent(optionObjects[s].transform);
            cursor.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        }
    }

    public virtual void OptionSelected()
    {
        OptionSelected(curSelection);
    }

    /// <summary>
    /// Target of a UI button's click; the menus that take it confirm the current option.
    /// </summary>
    public virtual void OptionSelected(MonoBehaviour comp)
    {
        OptionSelected(curSelection);
    }

    public abstract void OptionSelected(int option);

    public virtual void Enter()
    {
        gameObject.SetActive(true);
    }

    public virtual void Exit()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hands the controller that confirmed to the next scene as TransferData["RewiredController"],
    /// where game setup and the tutorial give it to player 0.
    /// </summary>
    protected void SaveController()
    {
        GameManager.TransferData["RewiredController"] = ReInput.players.GetPlayer(controllerWithFocus).controllers.GetLastActiveController();
    }
}
