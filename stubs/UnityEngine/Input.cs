// Stand-in for the Unity engine's Input: no keyboard, mouse or touch here, so nothing is touched; a key that the
// host presses for the user (the device's back key) is down and released within one frame.
namespace UnityEngine
{
    public static class Input
    {
        public static int touchCount { get { return 0; } }

        public static Touch[] touches { get { return new Touch[0]; } }

        static KeyCode pressedKey;
        static int pressedFrame = -1;

        // The host's press of a key: down and up in the next frame.
        internal static void Press(KeyCode key)
        {
            pressedKey = key;
            pressedFrame = Time.frameCount + 1;
        }

        public static bool GetKey(KeyCode key) { return key == pressedKey && Time.frameCount == pressedFrame; }

        public static bool GetKeyUp(KeyCode key) { return GetKey(key); }

        public static bool GetButton(string buttonName) { return false; }

        public static float GetAxisRaw(string axisName) { return 0f; }
    }
}
