/// <summary>
/// Something that an attack can hurt.
/// </summary>
public interface IDamageable
{
    /// <summary>Takes the damage; answers whether it was taken.</summary>
    bool Damage(DamageArgs args);
}
