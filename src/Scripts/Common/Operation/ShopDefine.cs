/// <summary>
/// WeaponDetails casts shop ConsumeType values to this enum and uses the member names as icon
/// sprite names.
/// </summary>
public enum ConsumeTypeAll
{
    icon_item_gold,
    icon_diamonds,
    Icon_money
}
