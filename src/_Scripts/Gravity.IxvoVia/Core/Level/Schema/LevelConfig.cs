/*
 * Holds the price for resetting a level's challenge count, as one labelled field.
 */
using Gravity.ExcelSerializer;
namespace Gravity.IxvoVia
{
    public class LevelConfig
    {
        [DisplayName("重置关卡挑战次数价格")]
        public int ResetChallengeCountPrice;
    }
}
