// Stand-in for the Unity engine's Screen: a portrait phone screen of 1080x1920 pixels.
namespace UnityEngine
{
    /// <summary>
    /// These sizes are fixed, while Unity reports the screen the game runs on.
    /// </summary>
    public static class Screen
    {
        public static int width { get { return 1080; } }

        public static int height { get { return 1920; } }

        // Dots per inch of a 1080x1920 phone of about 4.6 inches.
        public static float dpi { get { return 480f; } }
    }
}
