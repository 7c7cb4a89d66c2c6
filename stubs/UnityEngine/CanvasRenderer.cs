// Stand-in for Unity's CanvasRenderer: the drawing part of a UI element; keeps whether it is culled (nothing is drawn).
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        public bool cull { get; set; }
    }
}
