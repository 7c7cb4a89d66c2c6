/*
 * Builds the text of a bundle offer panel from configuration. Start reads shop entry 500018,
 * writes a price line whose price depends on the device's operator type, then looks up the linked
 * package and joins its items into one description line. Awake must run first because it finds the
 * two Text components that Start writes to. SetPackage turns one package item into text, and
 * OpenDropBundle, exposed through OpenDropBundleCommand, opens the benefits bundle popup.
 */
using UnityEngine;
using System;
using Gravity.DataBinding;
using UnityEngine.UI;
using Gravity.IxvoVia;
using gamedef;
using Gravity;

namespace Assets.Scripts.UI
{
	public class PackageController : MonoBehaviour {

        /// <summary>
        /// Shop entry read in Start; its Price array and LinkItemID drive all text on the panel.
        /// </summary>
        public const uint shopID = 500018;

        /// <summary>
        /// Stays null until Start assigns it; the private setter keeps other code from replacing
        /// it.
        /// </summary>
        public ICommand OpenDropBundleCommand { get; private set; }

        Text content;
        Text desc;

        void Awake()
        {
            // Desc is searched under Context, not the whole panel, so the prefab must nest Desc
            // inside Context.
            content = UITools.RecursiveSearch(transform,"Context").GetComponent<Text>();
            desc = UITools.RecursiveSearch(content.transform, "Desc").GetComponent<Text>();
        }

        void Start()
        {
            var shopDefine = ShopConfigHelper.Instance.Get(shopID);

            // The command is created before this object is registered as a binding source, so it
            // already exists when the source is added.
            OpenDropBundleCommand = new RelayCommand(OpenDropBundle);

            BindUtility.AddSource(this, "PackageController");



            // None and CM both read Price[0], CU reads Price[1] and CT reads Price[2], so Price
            // needs three entries for CT. Any other operator value leaves content.text as set in
            // the prefab.
            switch (SDKManager.Instance.OperatorType)
            {
                case SDKManager.OperatorTypeEnum.None:
                    content.text = string.Format("仅需{0}元即可获得:", shopDefine.Price[0]);
                    break;
                case SDKManager.OperatorTypeEnum.CM:
                    content.text = string.Format("仅需{0}元即可获得:", shopDefine.Price[0]);
                    break;
                case SDKManager.OperatorTypeEnum.CU:
                    content.text = string.Format("仅需{0}元即可获得:", shopDefine.Price[1]);
                    break;
                case SDKManager.OperatorTypeEnum.CT:
                    content.text = string.Format("仅需{0}元即可获得:", shopDefine.Price[2]);
                    break;
            }

            PackageDefine packDefine = PackageConfigHelper.Instance.Get(shopDefine.LinkItemID);
            // The three fields are parallel '/'-separated lists whose segment i describes the same
            // item; the count and ID lists are indexed by the type list's length, so they need at
            // least as many segments.
            string[] type = packDefine.DataType.Split('/');
            string[] num = packDefine.DataCount.Split('/');
            string[] id = packDefine.DataID.Split('/');

            string text = string.Empty;
            // Example: DataType "Currency/Pet" with DataCount "100/1" gives "<currency
            // name>×100,<pet name>×1." A type that SetPackage skips still gets the comma before
            // it, which leaves an empty slot between commas.
            for (int i = 0; i < type.Length; i++)
            {
                if (i != 0)
                    text += ",";

                SetPackage(type[i], id[i], num[i], ref text);

                if (i== type.Length-1)
                {
                    text += ".";
                }
            }

            desc.text = text;
            
        }
	
        void OpenDropBundle()
        {
            PopManager.Instance.PopItem(PopupCondition.Other, PackageCategoryFlag.BenefitsBundle);
        }


        /// <summary>
        /// Appends "&lt;name&gt;×&lt;count&gt;" to des. Currency, Heart and Weapon names come from
        /// the currency table and the other listed types from their own tables; None, Gachabox,
        /// Package, FeatureUnlock, SpecialItem and unknown types append nothing. itemCount is
        /// copied as written, not parsed.
        /// </summary>
        private static void SetPackage(string itemType, string itemID, string itemCount, ref string des)
        {
            ItemType type = DataLoader.GetType<ItemType>(itemType);
            switch (type)
            {
                case ItemType.None:
                    break;
                case ItemType.Currency:
                    CurrencyDefine currency = CurrencyConfigHelper.Instance.Get(itemID);
                    des += currency.Name + "×" + itemCount;
                    break;
                case ItemType.Heart:
                    CurrencyDefine heart = CurrencyConfigHelper.Instance.Get(itemID);
                    des += heart.Name + "×" + itemCount;
                    break;
                case ItemType.Character:
                    ActorDefine actor = ActorConfigHelper.Instance.Get(itemID);
                    des += actor.Name + "×" + itemCount;
                    break;
                case ItemType.PowerUpItem:
                    PowerUpDefine powerUp = PowerUpConfigHelper.Instance.Get(itemID);
                    des += powerUp.Name + "×" + itemCount;
                    break;
                case ItemType.PickUpItem:
                    PickUpItemsDefine pickUp = PickUpItemsConfigHelper.Instance.Get(itemID);
                    des += pickUp.Name + "×" + itemCount;
                    break;
                case ItemType.Mecha:
                    MechaDefine mecha = MechaConfigHelper.Instance.Get(itemID);
                    des += mecha.Name + "×" + itemCount;
                    break;
                case ItemType.Pet:
                    PetDefine pet = PetConfigHelper.Instance.Get(itemID);
                    des += pet.Name + "×" + itemCount;
                    break;
                case ItemType.Fragment:
                    FragmentDefine fragment = FragmentConfigHelper.Instance.Get(itemID);
                    des += fragment.Name + "×" + itemCount;
                    break;
                case ItemType.Gachabox:
                    break;
                case ItemType.Package:
                    break;
                case ItemType.FeatureUnlock:
                    break;
                case ItemType.SpecialItem:
                    break;
                case ItemType.Weapon:
                    CurrencyDefine weapon = CurrencyConfigHelper.Instance.Get(itemID);
                    des += weapon.Name + "×" + itemCount;
                    break;
                default:
                    break;
            }
        }

       



    }
}
