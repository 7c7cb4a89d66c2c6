// Stand-in for the Unity engine's Input: no keyboard, mouse or touch here, so nothing is ever pressed or touched.
namespace UnityEngine
{
    public static class Input
    {
        public static int touchCount { get { return 0; } }

        public static Touch[] touches { get { return new Touch[0]; } }

        public static bool GetKey(KeyCode key) { return false; }

        public static bool GetKeyUp(KeyCode key) { return false; }

        public static bool GetButton(string buttonName) { return false; }

        public static float GetAxisRaw(string axisName) { return 0f; }
    }
}
