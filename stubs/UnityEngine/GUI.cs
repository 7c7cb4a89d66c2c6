// Stand-in for the Unity engine's immediate-mode GUI (GUI): nothing is drawn and no event comes in.
namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static void DragWindow() { }
    }
}
