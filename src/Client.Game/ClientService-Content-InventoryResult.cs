/*
 * Result codes for the item, shop and upgrade replies in IClientService. Success is 0, and each
 * other member names a failure or cancel reason. The enum is tagged IgnoreEnumValidation from
 * Gravity.ExcelSerializer.
 */
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    [IgnoreEnumValidation]
    public enum InventoryResult
    {
        Success,
        InvalidInstanceID,
        InvalidItemType,
        InvalidItemID,
        InvalidAmount,
        InvalidPayment,
        InvalidWeaponID,
        InvalidFragmentID,
        NotEnoughGold,
        NotEnoughRuble,
        NotEnoughFragment,
        NeedStarUpgrade,
        AlreadyBought,
        ReachItemMaxCount,
        ReachMaxLevel,
        ReachMaxStarLevel,
        NeedOnline,
        PurchaseFailed,
        PurchaseCanceled,
    }
}
