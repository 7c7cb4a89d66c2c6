/*
 * Maps a mecha item ID to its final runes product ID and final evolve product ID, next to an
 * unlabelled integer ItemRefID.
 */
using Gravity.ExcelSerializer;
namespace Gravity.IxvoVia {
    public class MechaProductData
    {
        public int ItemRefID;
        [DisplayName("机甲ItemID")]
        public string ItemID;
        [DisplayName("终极附魔ProductID")]
        public string FinalRunesProductID;
        [DisplayName("终极进化ProductID")]
        public string FinalEvolveProductID;

    }

}
