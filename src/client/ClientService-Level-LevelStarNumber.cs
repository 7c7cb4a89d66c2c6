/*
 * Star count from None to Three with explicit values 0 to 3, so casting to int yields the count.
 */
namespace Gravity.IxvoVia
{
    public enum LevelStarNumber
    {
        None = 0,
        One = 1,
        Two = 2,
        Three = 3,
    }
}
