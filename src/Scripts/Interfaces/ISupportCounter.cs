/// <summary>
/// An enemy that the player can counter (the counter battle). A counter target is an enemy that
/// takes damage: the bosses hand themselves out as IEnemy and IDamageable through this.
/// </summary>
public interface ISupportCounter : IEnemy, IDamageable
{
    IDamageable DamageInstance { get; }

    int CounterMaxCount { get; }

    float CounterTimeSpan { get; }

    bool IsCountered { get; set; }

    CounterInputType InputType { get; }

    void OnCounterStart();

    void OnCounterEnd(bool success);
}
