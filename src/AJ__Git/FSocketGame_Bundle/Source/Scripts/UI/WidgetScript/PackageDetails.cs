/*
 * Shows one reward slot. ShowItemDetails finds the item's config entry for its type, gets a sprite
 * for that entry's IconName through ItemFlyManager, and then writes the count. Awake must run
 * first because it finds the Icon image and the Number text.
 */
using UnityEngine;
using Gravity.IxvoVia;
using gamedef;
using UnityEngine.UI;
using Gravity;
using Gravity.DataBinding.UI;

namespace Assets.Scripts.UI
{
	public class PackageDetails : MonoBehaviour {

        Image icon;
        Text number;

        void Awake()
        {
            icon = UITools.RecursiveSearch(transform, "Icon").GetComponent<Image>();
            number = UITools.RecursiveSearch(transform, "Number").GetComponent<Text>();
        }


        /// <summary>
        /// Only Character, Currency, Fragment, Heart, Pet, PickUpItem, PowerUpItem and SpecialItem
        /// change the icon, and Heart uses the currency lookup. Any other type keeps the sprite the
        /// image already had, so a reused slot keeps the previous item's icon.
        /// </summary>
        public void ShowItemDetails(string itemID,ItemType itemType,int count)
        {
            switch (itemType)
            {
                case ItemType.Character:
                    var actor = DataLoader.Instance.GetActor(itemID);
                    icon.sprite=ItemFlyManager.Instance.GetSprite(actor.IconName);
                    break;
                case ItemType.Currency:
                    var currency = DataLoader.Instance.GetCurrency(itemID);
                    icon.sprite = ItemFlyManager.Instance.GetSprite(currency.IconName);
                    break;
                case ItemType.Fragment:
                    var fragment = DataLoader.Instance.GetFragment(itemID);
                    icon.sprite = ItemFlyManager.Instance.GetSprite(fragment.IconName);
                    break;
                case ItemType.Heart:
                    var heart = DataLoader.Instance.GetCurrency(itemID);
                    icon.sprite = ItemFlyManager.Instance.GetSprite(heart.IconName);
                    break;
                case ItemType.Pet:
                    var pet = DataLoader.Instance.GetPet(itemID);
                    icon.sprite = ItemFlyManager.Instance.GetSprite(pet.IconName);
                    break;
                case ItemType.PickUpItem:
                    var pick = DataLoader.Instance.GetPickUp(itemID);
                    icon.sprite = ItemFlyManager.Instance.GetSprite(pick.IconName);
                    break;
                case ItemType.PowerUpItem:
                    var power = DataLoader.Instance.GetPowerUp(itemID);
                    icon.sprite = ItemFlyManager.Instance.GetSprite(power.IconName);
                    break;
                case ItemType.SpecialItem:
                    var special = DataLoader.Instance.GetSpecialItems(itemID);
                    icon.sprite = ItemFlyManager.Instance.GetSprite(special.IconName);
                    break;
            }

            // The count is written for every type; a count of 5 shows "×5".
            number.text = "×" + count;
        }

	}
}
