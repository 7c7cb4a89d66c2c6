/*
 * Three level tiers, Normal, Elite and Boss, numbered 0 to 2.
 */
namespace Gravity.IxvoVia
{
	public enum LevelCategory
	{
		Normal,
		Elite,
		Boss,
	}
}
