/// <summary>
/// A user of pooled particles that gives them back on request.
/// </summary>
public interface IParticleUser
{
    void RecycleParticle();
}
