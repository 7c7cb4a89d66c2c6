// Stand-in for the Unity engine's immediate-mode GUI layout (GUILayout): nothing is drawn and no event comes in.
namespace UnityEngine
{
    public static class GUILayout
    {
        // The window stays where it is; its contents are not run because nothing is drawn.
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            return screenRect;
        }

        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }

        public static void Label(string text, params GUILayoutOption[] options) { }

        // No key is typed, so the text comes back unchanged.
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }

        // No click comes in, so a button is never pressed.
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
    }
}
