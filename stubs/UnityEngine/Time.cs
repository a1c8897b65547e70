// Stand-in for Unity's UnityEngine (not Unity): Time (virtual 1/60 s frames), Input (keys pressed through Engine.PressKey) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Frame time. Every frame lasts 1/60 s of unscaled time; deltaTime is that times timeScale.</summary>
    public static class Time
    {
        static float scale = 1f;
        /// <summary>
        /// Each frame lasts a fixed Engine.FrameTime scaled by timeScale. Unity measures deltaTime
        /// from real elapsed time instead.
        /// </summary>
        public static float deltaTime { get; private set; } = Engine.FrameTime;
        public static float unscaledDeltaTime { get; private set; } = Engine.FrameTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get { return (float)Engine.timeD; } }
        /// <summary>
        /// This counts virtual unscaled frame time. In Unity, realtimeSinceStartup follows the wall
        /// clock and keeps growing between frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)Engine.unscaledTimeD; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return scale; } set { scale = value < 0 ? 0 : value; } }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Engine.FrameTime;
            deltaTime = Engine.FrameTime * scale;
            Engine.timeD += (double)Engine.FrameTime * scale;
            Engine.unscaledTimeD += Engine.FrameTime;
        }

        internal static void ResetAll()
        {
            scale = 1f; frameCount = 0; fixedDeltaTime = 0.02f;
            deltaTime = unscaledDeltaTime = Engine.FrameTime;
        }
    }

    /// <summary>Legacy input: keys pressed with Engine.PressKey are down (and held) for exactly the next frame;
    /// keys in holding (Rewired.HostInput.Hold until Release) are held every frame.</summary>
    public static class Input
    {
        internal static HashSet<KeyCode> pending = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> holding = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();

        internal static void BeginFrame()
        {
            down = pending; held = new HashSet<KeyCode>(pending); held.UnionWith(holding); pending = new HashSet<KeyCode>();
        }
        internal static void EndFrame() { down = new HashSet<KeyCode>(); held = new HashSet<KeyCode>(); }
        internal static void Clear() { pending.Clear(); holding.Clear(); down.Clear(); held.Clear(); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        /// <summary>Forgets every key for the rest of the frame.</summary>
        public static void ResetInputAxes() { down.Clear(); held.Clear(); }
    }

    /// <summary>
    /// Only the listed keys exist here. Unity's KeyCode has more members, such as the per-joystick
    /// buttons Joystick1Button0 and onward.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, LeftCommand = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313,
        Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6,
        JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13,
        JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
    }
}
