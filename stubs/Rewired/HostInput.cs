// Stand-in for the Rewired input library, written for this project from the game's calls.
// It is not Rewired: it keeps the few members the game uses and does their work in memory.
//
// HostInput is how the host and the tests drive input. Controllers:
//   "kb"    the keyboard, always connected;
//   "joyN"  a joystick plugged in with ConnectJoystick ("joy1", "joy2", ... never reused).
// Elements (names are case-insensitive):
//   keyboard: Unity KeyCode-style key names: A..Z, Alpha0..Alpha9, Keypad0..Keypad9, KeypadEnter,
//             UpArrow, DownArrow, LeftArrow, RightArrow, Return, Escape, Backspace, Tab, Space,
//             Delete, Insert, Home, End, PageUp, PageDown, F1..F12, LeftShift, RightShift,
//             LeftControl, RightControl, LeftAlt, RightAlt, Comma, Period, Slash, Backslash,
//             Semicolon, Quote, BackQuote, Minus, Equals, LeftBracket, RightBracket
//             (see KeyboardKeyCode); every key is a button.
//   joystick: buttons A, B, X, Y, LB, RB, Back, Start, DPadUp, DPadDown, DPadLeft, DPadRight;
//             axes LeftStickX (-1 left, +1 right), LeftStickY (-1 down, +1 up).
// Timing: every change made between two frames is seen from the start of the next frame
// (Engine.BeforeFrame). Press makes a button down for exactly that one frame; Hold keeps it down
// (and is seen for at least one frame) until Release; SetAxis keeps the value until set again.
// A keyboard key pressed or held here is also a Unity key press (Engine.PressKey), held for Unity
// (Input.anyKey) until Release when held; a joystick button A, B, X, Y, LB, RB, Back, Start is
// JoystickButton0-7, as on real hardware.
using System;
using System.Linq;

namespace Rewired
{
    public static class HostInput
    {
        static readonly string[] UnityJoystickButtons = { "A", "B", "X", "Y", "LB", "RB", "Back", "Start" };

        /// <summary>Plugs a new joystick and returns its name; auto-assigned if configuration.autoAssignJoysticks.</summary>
        public static string ConnectJoystick()
        {
            InputCore.Ensure();
            Joystick j = new Joystick(InputCore.nextJoystickId++, InputCore.nextJoystickNumber++);
            InputCore.controllers.Add(j);
            if (InputCore.autoAssignJoysticks) InputCore.AutoAssign(j);
            return j.hostName;
        }

        /// <summary>Raises ReInput.ControllerPreDisconnectEvent, then takes the joystick from every player and unplugs it.</summary>
        public static void DisconnectJoystick(string controller)
        {
            Controller c = Find(controller);
            if (!(c is Joystick)) throw new ArgumentException("Only a joystick can be disconnected: " + controller);
            Action<ControllerStatusChangedEventArgs> handlers = InputCore.preDisconnect;
            if (handlers != null)
            {
                ControllerStatusChangedEventArgs args = new ControllerStatusChangedEventArgs(c);
                foreach (Action<ControllerStatusChangedEventArgs> h in handlers.GetInvocationList())
                {
                    InputCore.Raise(() => h(args));
                }
            }
            foreach (Player p in InputCore.AllPlayers) p.controllers.RemoveController(c);
            c.connected = false;
            InputCore.controllers.Remove(c);
        }

        public static void Press(string controller, string element)
        {
            Controller c = Find(controller);
            string e = Button(c, element);
            c.pressed.Add(e);
            if (UnityKey(c, e, out UnityEngine.KeyCode k)) UnityEngine.Engine.PressKey(k);
        }

        public static void Hold(string controller, string element)
        {
            Controller c = Find(controller);
            string e = Button(c, element);
            if (!c.held.ContainsKey(e) && UnityKey(c, e, out UnityEngine.KeyCode k)) { UnityEngine.Engine.PressKey(k); UnityEngine.Input.holding.Add(k); }
            c.held[e] = 1f;
            c.pressed.Add(e);
        }

        public static void Release(string controller, string element)
        {
            Controller c = Find(controller);
            string e = Button(c, element);
            if (c.held.Remove(e) && UnityKey(c, e, out UnityEngine.KeyCode k)) UnityEngine.Input.holding.Remove(k);
        }

        /// <summary>Sets an axis (clamped to -1..1) until it is set again.</summary>
        public static void SetAxis(string controller, string axis, float value)
        {
            Controller c = Find(controller);
            string e = Controller.Canonical(c.type, axis, out bool isAxis);
            if (e == null || !isAxis) throw new ArgumentException("No axis " + axis + " on " + controller);
            value = Math.Clamp(value, -1f, 1f);
            if (value == 0f) c.held.Remove(e); else c.held[e] = value;
        }

        static Controller Find(string controller)
        {
            InputCore.Ensure();
            Controller c = InputCore.controllers.FirstOrDefault(x => x.hostName == controller && x.type != ControllerType.Mouse);
            if (c == null) throw new ArgumentException("No controller " + controller + " (kb, or a connected joyN)");
            return c;
        }

        static string Button(Controller c, string element)
        {
            string e = Controller.Canonical(c.type, element, out bool isAxis);
            if (e == null || isAxis) throw new ArgumentException("No button " + element + " on " + c.hostName);
            return e;
        }

        /// <summary>The Unity key of a keyboard key or joystick button, if it has one.</summary>
        static bool UnityKey(Controller c, string element, out UnityEngine.KeyCode code)
        {
            code = UnityEngine.KeyCode.None;
            int i = Array.IndexOf(UnityJoystickButtons, element);
            if (c.type == ControllerType.Joystick && i < 0) return false;
            return Enum.TryParse(c.type == ControllerType.Joystick ? "JoystickButton" + i : element, out code);
        }
    }
}
