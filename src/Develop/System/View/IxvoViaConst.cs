/// <summary>Constants of the run screens.</summary>
public static class IxvoViaConst
{
    /// <summary>Diamonds (rubles) that one revive costs: the price of the revive shop row 600001.</summary>
    public const long ReviveSingleRuble = 2;
}
