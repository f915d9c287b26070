// Stand-in for Unity's Input: reads the state the host sets (keys, axes/buttons, mouse, tilt, touches).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // Keys pressed for the coming frame, axis/button values held until changed, buttons that just became non-zero.
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> buttonsDown = new HashSet<string>();
        internal static List<Touch> touches = new List<Touch>();

        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => keysDown.Contains(KeyCode.Mouse0 + button);

        /// <summary>
        /// An axis the host never set reads as 0 in this stub, unlike Unity, which throws for an
        /// axis that is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        /// <summary>
        /// This gives the same value as GetAxis in this stub, unlike Unity, whose raw value skips
        /// the smoothing it applies to GetAxis.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0f;
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);

        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        internal static void SetAxis(string name, float value)
        {
            if (GetAxis(name) == 0f && value != 0f) buttonsDown.Add(name);
            axes[name] = value;
        }

        // After a frame: "down" states end; ended touches lift, new ones become stationary.
        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonsDown.Clear();
            touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touches.Count; i++)
            {
                Touch t = touches[i];
                if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved) t.phase = TouchPhase.Stationary;
                touches[i] = t;
            }
        }

        internal static void Reset()
        {
            keysDown.Clear();
            axes.Clear();
            buttonsDown.Clear();
            touches.Clear();
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }
    }
}
