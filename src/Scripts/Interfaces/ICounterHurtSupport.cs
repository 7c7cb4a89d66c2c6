/// <summary>
/// A counter target that plays its own hurt sequence during the boss counter.
/// </summary>
public interface ICounterHurtSupport
{
    bool NeedRotateCamera { get; }

    void UpdateAnimator(float deltaTime);

    void DoCoinExplode();

    void PlayCounterHurtAnimation();
}
