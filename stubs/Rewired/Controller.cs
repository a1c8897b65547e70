// Stand-in for the Rewired input library, written for this project from the game's calls.
// It is not Rewired: it keeps the few members the game uses and does their work in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2 }

    public enum ControllerElementType { Axis = 0, Button = 1 }

    public enum Pole { Positive = 0, Negative = 1 }

    /// <summary>Keyboard keys, named as Unity's KeyCode names them.</summary>
    public enum KeyboardKeyCode
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        Return, Escape, Backspace, Tab, Space, Delete, Insert, Home, End, PageUp, PageDown,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        Comma, Period, Slash, Backslash, Semicolon, Quote, BackQuote, Minus, Equals, LeftBracket, RightBracket,
    }

    /// <summary>
    /// A connected input device. Its element values for the current and the previous frame are
    /// what players read through their maps; the host sets them through HostInput.
    /// </summary>
    public class Controller
    {
        internal static readonly string[] JoystickButtons =
            { "A", "B", "X", "Y", "LB", "RB", "Back", "Start", "DPadUp", "DPadDown", "DPadLeft", "DPadRight" };
        internal static readonly string[] JoystickAxes = { "LeftStickX", "LeftStickY" };

        internal Dictionary<string, float> cur = new Dictionary<string, float>(), prev = new Dictionary<string, float>();
        internal readonly Dictionary<string, float> held = new Dictionary<string, float>();
        internal readonly HashSet<string> pressed = new HashSet<string>();
        internal int lastActive = -1;
        internal bool connected = true;
        internal readonly string hostName;

        public int id { get; }
        public string name { get; }
        public ControllerType type { get; }

        internal Controller(ControllerType type, int id, string name, string hostName)
        {
            this.type = type;
            this.id = id;
            this.name = name;
            this.hostName = hostName;
        }

        /// <summary>True on the frame any button of this controller goes down.</summary>
        public bool GetAnyButtonDown() => FirstButtonDown() != null;

        internal string FirstButtonDown()
        {
            foreach (KeyValuePair<string, float> e in cur)
            {
                Canonical(type, e.Key, out bool axis);
                if (!axis && e.Value > 0.5f && Value(e.Key, false) <= 0.5f) return e.Key;
            }
            return null;
        }

        internal float Value(string element, bool now)
        {
            return (now ? cur : prev).TryGetValue(element, out float v) ? v : 0f;
        }

        /// <summary>
        /// This frame's values: the held elements and axes plus the one-frame presses. A press of
        /// a button that was down last frame waits one frame, so that it is seen going down again.
        /// </summary>
        internal void Advance(int frame)
        {
            (prev, cur) = (cur, prev);
            cur.Clear();
            foreach (KeyValuePair<string, float> e in held) cur[e.Key] = e.Value;
            List<string> later = pressed.Where(e => !cur.ContainsKey(e) && Value(e, false) > 0.5f).ToList();
            foreach (string e in pressed) if (!cur.ContainsKey(e) && !later.Contains(e)) cur[e] = 1f;
            pressed.Clear();
            pressed.UnionWith(later);
            if (cur.Count > 0) lastActive = frame;
        }

        /// <summary>The element's canonical name on a controller of this type, or null if it has none.</summary>
        internal static string Canonical(ControllerType type, string element, out bool isAxis)
        {
            isAxis = false;
            if (string.IsNullOrEmpty(element)) return null;
            if (type == ControllerType.Keyboard)
            {
                string key = Enum.GetNames(typeof(KeyboardKeyCode))
                    .FirstOrDefault(n => string.Equals(n, element, StringComparison.OrdinalIgnoreCase));
                return key == "None" ? null : key;
            }
            if (type != ControllerType.Joystick) return null;
            string axis = JoystickAxes.FirstOrDefault(n => string.Equals(n, element, StringComparison.OrdinalIgnoreCase));
            isAxis = axis != null;
            return axis ?? JoystickButtons.FirstOrDefault(n => string.Equals(n, element, StringComparison.OrdinalIgnoreCase));
        }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(ControllerType.Keyboard, 0, "Keyboard", "kb") { }
    }

    public sealed class Mouse : Controller
    {
        internal Mouse() : base(ControllerType.Mouse, 0, "Mouse", "mouse") { }
    }

    /// <summary>A gamepad, with two vibration motors whose levels last for the duration they were set for.</summary>
    public sealed class Joystick : Controller
    {
        readonly float[] level = new float[2];
        readonly float[] until = new float[2];

        internal Joystick(int id, int number) : base(ControllerType.Joystick, id, "Gamepad " + number, "joy" + number) { }

        public int vibrationMotorCount => level.Length;

        /// <summary>Sets a motor's level (0-1) for duration seconds of unscaled time; 0 or less keeps it on.</summary>
        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            if (motorIndex < 0 || motorIndex >= level.Length) return;
            level[motorIndex] = Math.Clamp(motorLevel, 0f, 1f);
            until[motorIndex] = duration > 0 ? InputCore.Now + duration : float.PositiveInfinity;
        }

        public float GetVibration(int motorIndex)
        {
            if (motorIndex < 0 || motorIndex >= level.Length) return 0f;
            return InputCore.Now < until[motorIndex] ? level[motorIndex] : 0f;
        }
    }

    public sealed class ControllerStatusChangedEventArgs : EventArgs
    {
        public Controller controller { get; }
        public string name => controller.name;
        public int controllerId => controller.id;
        public ControllerType controllerType => controller.type;

        internal ControllerStatusChangedEventArgs(Controller controller)
        {
            this.controller = controller;
        }
    }
}
