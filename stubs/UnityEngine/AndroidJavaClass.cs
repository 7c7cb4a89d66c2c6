// Stand-in for the Unity engine's AndroidJavaClass (a Java class on Android). There is no Android here:
// calls answer as AndroidJavaObject's do.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
