namespace Gravity.IxvoVia
{
    /// <summary>
    /// A part of a mecha (PlayerCharacter names it PartLocation).
    /// </summary>
    public enum MechaPart
    {
        None = 0,
    }
}
