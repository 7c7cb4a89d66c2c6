// Stand-in for the Unity engine's TrailRenderer (a trail behind a moving object; no trail points are kept here).
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        // Removes the trail's points; none are recorded here.
        public void Clear()
        {
        }
    }
}
