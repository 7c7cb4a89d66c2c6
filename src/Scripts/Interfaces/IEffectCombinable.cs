/// <summary>
/// An effect that can take in another effect of its kind instead of running twice.
/// </summary>
public interface IEffectCombinable
{
    bool CombineEffect(BaseEffect other);
}
