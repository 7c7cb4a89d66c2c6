// Stand-in for the Unity engine's ParticleSystemRenderer (how a ParticleSystem is drawn; values kept).
namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer
    {
    }
}
