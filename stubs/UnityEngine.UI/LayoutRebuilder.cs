// Stand-in for Unity's LayoutRebuilder (UnityEngine.UI): nothing is laid out here, so a rebuild request has nothing to do.
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}
