// Stand-in for Unity's GridLayoutGroup (UnityEngine.UI): a grid layout (no layout is done).
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
    }
}
