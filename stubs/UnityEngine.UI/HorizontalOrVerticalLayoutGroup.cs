// Stand-in for Unity's HorizontalOrVerticalLayoutGroup (UnityEngine.UI): a row or column layout (no layout is done).
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }
}
