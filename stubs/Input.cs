// Stand-in for the Unity engine: input that the host sets between frames. A key or mouse button is
// "down" or "up" in the first frame after it changes (both, if it is pressed and released before that
// frame); the mouse movement axes last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftShift = 304, LeftControl = 306,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly string[] movements = { "Mouse X", "Mouse Y", "Mouse ScrollWheel" };

        public static Vector3 mousePosition { get; set; }
        public static void SetKey(KeyCode key, bool down)
        {
            if (!down && held.Contains(key) && !before.Contains(key)) tapped.Add(key);
            if (down) held.Add(key); else held.Remove(key);
        }
        public static void SetAxis(string name, float value) => axes[name] = value;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key) || tapped.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key) || tapped.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        /// <summary>
        /// Both return the value the host set, with no smoothing; Unity's GetAxis eases keyboard
        /// axes toward their target, while GetAxisRaw jumps to it.
        /// </summary>
        public static float GetAxisRaw(string name) => GetAxis(name);

        internal static void EndFrame()
        {
            before.Clear();
            before.UnionWith(held);
            tapped.Clear();
            foreach (string m in movements) axes.Remove(m);
        }
        internal static void Clear()
        {
            held.Clear(); before.Clear(); tapped.Clear(); axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum CursorLockMode { None, Locked }
    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }
}
