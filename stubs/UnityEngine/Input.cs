// Stand-in for UnityEngine.Input (answers from state the host sets), KeyCode, Touch, TouchPhase and DeviceOrientation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>(), lastButtons = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Vector3 mouse, accel;
        static Touch[] touchList = new Touch[0];
        static string[] joysticks = new string[0];
        static DeviceOrientation orientation;

        // ---- host setters ----
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        public static void SetButton(string name, bool down) { if (down) buttons.Add(name); else buttons.Remove(name); }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetMousePosition(Vector3 position) { mouse = position; }
        public static void SetTouches(Touch[] touches) { touchList = touches ?? new Touch[0]; }
        public static void SetAcceleration(Vector3 acceleration) { accel = acceleration; }
        public static void SetDeviceOrientation(DeviceOrientation value) { orientation = value; }
        public static void SetJoystickNames(params string[] names) { joysticks = names ?? new string[0]; }

        internal static void EndFrame()
        {
            lastKeys.Clear(); lastKeys.UnionWith(keys);
            lastButtons.Clear(); lastButtons.UnionWith(buttons);
        }
        internal static void Reset()
        {
            keys.Clear(); lastKeys.Clear(); buttons.Clear(); lastButtons.Clear(); axes.Clear();
            mouse = accel = Vector3.zero; touchList = new Touch[0]; joysticks = new string[0];
            orientation = DeviceOrientation.Unknown;
        }

        // ---- the game's side ----
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyNamed(name)); }
        /// <summary>
        /// An unknown button name is simply false here, whereas Unity throws an ArgumentException
        /// for a button that is not set up in the input settings.
        /// </summary>
        public static bool GetButton(string name) { return buttons.Contains(name); }
        public static bool GetButtonDown(string name) { return buttons.Contains(name) && !lastButtons.Contains(name); }
        /// <summary>
        /// An axis the host never set reads 0 here, whereas Unity throws an ArgumentException for
        /// an axis missing from the input settings; the host's value comes back exactly as set,
        /// with no smoothing.
        /// </summary>
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
        /// <summary>
        /// Returns exactly what GetAxis returns, so the two never differ here, unlike Unity, where
        /// GetAxis smooths keyboard and joystick input and GetAxisRaw does not.
        /// </summary>
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static Vector3 mousePosition { get { return mouse; } }
        public static Vector3 acceleration { get { return accel; } }
        public static DeviceOrientation deviceOrientation { get { return orientation; } }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }

        static KeyCode KeyNamed(string name)
        {
            string n = name.Trim().ToLowerInvariant();
            if (n.Length == 1 && char.IsDigit(n[0])) return KeyCode.Alpha0 + (n[0] - '0');
            if (n.Length == 3 && n[0] == '[' && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
            if (n == "up" || n == "down" || n == "left" || n == "right") n += "arrow";
            KeyCode k;
            if (Enum.TryParse(n.Replace(" ", ""), true, out k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public struct Touch
    {
        public Touch(int fingerId, Vector2 position, TouchPhase phase) : this()
        {
            this.fingerId = fingerId; this.position = position; this.phase = phase; tapCount = 1;
        }
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim, DoubleQuote, Hash, Dollar, Ampersand = 38, Quote, LeftParen, RightParen, Asterisk, Plus, Comma, Minus, Period, Slash,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon, Semicolon, Less, Equals, Greater, Question, At,
        LeftBracket = 91, Backslash, RightBracket, Caret, Underscore, BackQuote,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightApple, LeftApple, LeftWindows, RightWindows, AltGr, Help = 315, Print, SysReq, Break, Menu,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6,
        JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13,
        JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
    }
}
