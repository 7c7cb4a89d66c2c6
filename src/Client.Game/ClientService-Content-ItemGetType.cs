/*
 * Two ways an item is obtained. Numbering starts at 1, so the default value 0 names no member.
 */
namespace Gravity.IxvoVia
{
    public enum ItemGetType
    {
        RMB = 1,
	    Exchange = 2,
    }
}
