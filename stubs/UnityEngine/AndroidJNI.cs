// Stand-in for the Unity engine's AndroidJNI (the Java native interface on Android; there is no Android here).
namespace UnityEngine
{
    public static class AndroidJNI
    {
        // Nothing to attach to; answers success.
        public static int AttachCurrentThread()
        {
            return 0;
        }
    }
}
