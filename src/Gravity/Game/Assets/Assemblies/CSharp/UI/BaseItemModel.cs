/*
 * Base bindable item whose ItemType, ItemID, IconName and Name are virtual, with empty defaults
 * and setters that discard values, for subclasses to override. ItemCount and the static
 * GetItemCount share one switch that resolves how many of an item the player holds. Currency reads
 * gold or diamond from the player character, power-up items come from the bag's power-up
 * dictionary, fragments come from the bag manager, and every other type yields zero. The instance
 * method uses the model's own type and ID; the static one takes them as arguments.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;


public class BaseItemModel : BindableObject
{
    public virtual Gravity.IxvoVia.ItemType ItemType
    {
        get
        {
            // With the default None, ItemCount falls through to zero.
            return ItemType.None;
        }

        set
        {
        }
    }

    public virtual string ItemID
    {
        get
        {
            return string.Empty;
        }

        set
        {
        }
    }

    public virtual string IconName
    {
        get
        {
            return string.Empty;
        }

        set
        {
        }
    }


    public virtual string Name
    {
        get
        {
            return string.Empty;
        }

        set
        {
        }
    }

    public int ItemCount()
    {
        GameStateManager gameStateManager = GameStateManager.Instance;
        BagManager bagManager = BagManager.Instance;
        int result = 0;
        // The switch reads the virtual ItemType and ItemID, so a subclass's overrides choose the
        // branch and the lookup key.
        switch (ItemType)
        {
            case ItemType.Currency:
                CurrencyItemData currencyItemData = GameDataSet.Instance.GetCurrencyItemData(ItemID);
                // An unknown currency ID returns zero, as does a currency type other than gold or
                // diamond.
                if (currencyItemData != null)
                {
                    CurrencyType currencyType = currencyItemData.CurrencyType;

                    PlayerCharacter playerCharacter = PlayerCharacter.Instance;

                    switch (currencyType)
                    {
                        case CurrencyType.Gold:
                            result = (int)playerCharacter.Gold;
                            break;

                        case CurrencyType.Diamond:
                            result = (int)playerCharacter.Diamond;
                            break;

                        default:
                            result = 0;
                            break;
                    }
                }
                break;

            // Types with an empty case keep the initial zero, the same as the default branch.
            case ItemType.Heart:
                break;

            case ItemType.Character:
                break;

            case ItemType.PowerUpItem:
                GameShopPowerUpItemModel gameShopPowerUpItemModel = null;
                // A power-up ID missing from the dictionary leaves the result at zero.
                if (bagManager.PowerUpItemDic.TryGetValue(ItemID, out gameShopPowerUpItemModel))
                {
                    result = gameShopPowerUpItemModel.Count;
                }
                break;

            case ItemType.PickUpItem:
                result = 0;
                break;

            case ItemType.Mecha:
                break;
            case ItemType.Pet:
                break;
            case ItemType.Fragment:
                result = bagManager.GetFragmentItemCount(ItemID);
                break;
            case ItemType.Gachabox:
                break;
            case ItemType.Package:
                break;
            case ItemType.FeatureUnlock:
                break;
            case ItemType.SpecialItem:
                break;
            default:
                break;
        }

        return result;
    }

    /// <summary>
    /// Same lookup as ItemCount without an instance; for example, (Fragment, id) returns
    /// BagManager's fragment count for id.
    /// </summary>
    public static int GetItemCount(ItemType itemType, string itemID)
    {
        GameStateManager gameStateManager = GameStateManager.Instance;
        BagManager bagManager = BagManager.Instance;
        int result = 0;
        // Keep this switch in step with the one in ItemCount, since the two must give the same
        // counts for the same type and ID.
        switch (itemType)
        {
            case ItemType.Currency:
                CurrencyItemData currencyItemData = GameDataSet.Instance.GetCurrencyItemData(itemID);
                if (currencyItemData != null)
                {
                    CurrencyType currencyType = currencyItemData.CurrencyType;

                    PlayerCharacter playerCharacter = PlayerCharacter.Instance;

                    switch (currencyType)
                    {
                        case CurrencyType.Gold:
                            result = (int)playerCharacter.Gold;
                            break;

                        case CurrencyType.Diamond:
                            result = (int)playerCharacter.Diamond;
                            break;

                        default:
                            result = 0;
                            break;
                    }
                }
                break;

            case ItemType.Heart:
                break;

            case ItemType.Character:
                break;

            case ItemType.PowerUpItem:
                GameShopPowerUpItemModel gameShopPowerUpItemModel = null;
                if (bagManager.PowerUpItemDic.TryGetValue(itemID, out gameShopPowerUpItemModel))
                {
                    result = gameShopPowerUpItemModel.Count;
                }
                break;

            case ItemType.PickUpItem:
                result = 0;
                break;

            case ItemType.Mecha:
                break;
            case ItemType.Pet:
                break;
            case ItemType.Fragment:
                result = bagManager.GetFragmentItemCount(itemID);
                break;
            case ItemType.Gachabox:
                break;
            case ItemType.Package:
                break;
            case ItemType.FeatureUnlock:
                break;
            case ItemType.SpecialItem:
                break;
            default:
                break;
        }

        return result;
    }
}
