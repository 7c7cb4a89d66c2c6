// Stand-in for Unity's Outline (UnityEngine.UI): a text or image outline effect (nothing is drawn).
namespace UnityEngine.UI
{
    public class Outline : Shadow
    {
    }
}
