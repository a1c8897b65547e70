using Rewired;
using UnityEngine;

/// <summary>
/// A button prompt that shows the glyph for the kind of controller a player uses: keyboardPrompt
/// for the keyboard and mouse, joystickPrompt for a pad.
/// </summary>
public class ControllerInputDisplay : MonoBehaviour
{
    public GameObject keyboardPrompt;
    public GameObject joystickPrompt;

    public void SetCurrentController(ControllerType type, string controllerName)
    {
        keyboardPrompt.SetActive(type != ControllerType.Joystick);
        joystickPrompt.SetActive(type == ControllerType.Joystick);
    }
}
