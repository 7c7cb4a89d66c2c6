// Stand-in for the Unity engine's AndroidJavaRunnable (code handed to Java to run; there is no Android here).
namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();
}
