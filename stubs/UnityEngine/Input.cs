// Stand-in for Unity's Input, KeyCode, Time, Cursor, Application and SceneManager: plain state that the
// stand-in's Host drives (keys, mouse buttons, axes, scroll, time, scene loads, quitting).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Escape = 27,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 304,
        Mouse0 = 323, Mouse1
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static Vector2 s_Scroll;

        internal static void Press(KeyCode k) { if (s_Held.Add(k)) s_Down.Add(k); }
        internal static void Release(KeyCode k) { if (s_Held.Remove(k)) s_Up.Add(k); }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            s_Scroll = Vector2.zero;
        }

        internal static void Reset()
        {
            s_Held.Clear();
            s_Axes.Clear();
            EndFrame();
        }

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        /// <summary>
        /// An axis name that was never set gives 0 in this stub, and the value is returned exactly
        /// as set. Unity throws an ArgumentException for an axis that is not set up, and smooths
        /// GetAxis over frames.
        /// </summary>
        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float v) ? v : 0;
        /// <summary>
        /// Gives the same value as GetAxis here, while Unity's GetAxisRaw is the unsmoothed
        /// reading.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0;
        public static Vector2 mouseScrollDelta => s_Scroll;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public enum RuntimePlatform { LinuxPlayer = 13, Android = 11 }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer in this stub, whatever machine runs it, while Unity reports the
        /// platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static void Quit() => Host.RequestQuit();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Rebuilds scene <paramref name="sceneBuildIndex"/> from its registered builder at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.RequestLoad(sceneBuildIndex);
    }
}
