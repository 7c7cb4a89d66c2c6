// Stand-in for the Unity engine's AudioClip (a sound asset; no audio data is loaded here).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Length in seconds; a clip here holds no samples.
        public float length { get { return 0f; } }
    }
}
