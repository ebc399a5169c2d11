// Stand-in for the Unity engine (UnityEngine): input, set by the host before each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static Vector3 pointer;
        static bool button, buttonBefore;
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();

        /// <summary>Pointer position in screen pixels.</summary>
        public static Vector3 mousePosition => pointer;

        public static bool GetMouseButton(int b) => b == 0 && button;
        public static bool GetMouseButtonDown(int b) => b == 0 && button && !buttonBefore;
        public static bool GetMouseButtonUp(int b) => b == 0 && !button && buttonBefore;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldBefore.Contains(key);

        // ---- the host's side ----

        public static void SetMousePosition(Vector3 screenPosition) => pointer = screenPosition;
        public static void SetMouseButton(bool down) => button = down;
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) held.Add(key);
            else held.Remove(key);
        }

        internal static void Reset()
        {
            pointer = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            button = buttonBefore = false;
            held.Clear();
            heldBefore.Clear();
        }

        /// <summary>What is held now counts as held before the next frame, so Down and Up last one frame.</summary>
        internal static void EndFrame()
        {
            buttonBefore = button;
            heldBefore.Clear();
            heldBefore.UnionWith(held);
        }
    }

    public enum KeyCode
    {
        Space = 32, A = 97, D = 100, S = 115, W = 119,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
    }
}
