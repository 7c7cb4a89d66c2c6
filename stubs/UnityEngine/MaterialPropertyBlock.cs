// Stand-in for the Unity engine's MaterialPropertyBlock (per-draw material values).
namespace UnityEngine
{
    public class MaterialPropertyBlock
    {
    }
}
