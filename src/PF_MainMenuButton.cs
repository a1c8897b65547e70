/*
 * Makes a menu button select itself on mouse hover. Awake adds an EventTrigger whose PointerEnter
 * handler calls the target menu's ChangeSelected with this button's buttonValue.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PF_MainMenuButton : MonoBehaviour
{

    /// <summary>
    /// PF_MainMenu uses this value both as the index into its nodes on hover and as the MenuOptions
    /// value it acts on.
    /// </summary>
    public int buttonValue;
    private Button button;

    private EventTrigger trigger;

    public MenuBase target;

    private void Awake()
    {
        button = GetComponent<Button>();

        trigger = gameObject.AddComponent<EventTrigger>();

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerEnter;
        entry.callback = new EventTrigger.TriggerEvent();
        entry.callback.AddListener((BaseEventData baseEventData) =>
        {
            target.ChangeSelected(buttonValue);
        });

        trigger.triggers.Add(entry);
    }

    private void Start()
    {

    }

    private void Update()
    {

    }
}
