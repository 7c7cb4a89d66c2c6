/*
 * Runs the main menu: it tracks the selected character, lets the player cycle through the owned
 * list with wrap-around, and shows at most one upgrade offer in the bottom-middle row and one
 * bundle in the right column. Two static events drive it: ChangeCharacter runs OnActorChange,
 * which updates the shared selection in BagManager and LocalMode and then raises
 * UpdateMainMenuPackageButton, whose handler InitPackageButton picks both offers again. Each buy
 * handler passes LocalMode.CheckBuy a callback that applies the upgrade and raises the same event,
 * so the middle row moves on to the next unfinished step.
 */
using UnityEngine;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System.Collections.Generic;
using gamedef;
using Gravity;
using System;
using Gravity.DataBinding.UI;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Reachable through the static Instance property; Awake sets it and OnDestroy clears it.
/// </summary>
public

class MainMenuController : BindableMonoBehaviour
    {

        /// <summary>
        /// Member names must equal child object names under BottomMid, because Awake looks them up
        /// with ToString(); renaming either side breaks the lookup.
        /// </summary>
        public enum MiddleButton
        {
            ActorUpMax,
            ActorEvolveMax,
            WeaponEnchantMax,
            WeaponUpMax,
            PetUpMax,
        }

        /// <summary>
        /// Same rule as MiddleButton, for the children of RightPackage.
        /// </summary>
        public enum RightButton
        {
            AllCharacter,
            SpetBundle,
            WeaponBundle,
            DropPackage,
        }


        private Transform leftPackage;
        private Transform rightPackage;
        private Transform btnMiddle;

        private CharacterItemModel selectedItem;
        private GameObject leftUnlock;
        private GameObject rightUnlock;
        private GameObject left;
        private GameObject right;


		private static MainMenuController instance;

		/// <summary>
		/// Returns the cached instance; when it is null or destroyed (Unity's bool check on
		/// objects), FindObjectOfType searches the scene, and while none exists every call searches
		/// again.
		/// </summary>
		public static MainMenuController Instance
		{
			get{
				if(!instance)
				{
					instance = FindObjectOfType<MainMenuController>();
				}
				return instance;
			}
		}

        /// <summary>
        /// Middle offer object currently shown, kept so it can be hidden on the next refresh.
        /// </summary>
        private GameObject currentMid;

        private GameObject currentRight;

        private Button actorUpMax;
        private Button actorEvolveMax;
        private Button weaponEnchantMax;
        private Button weaponUpmax;
        private Button petUpMax;

        /// <summary>
        /// Price label under BottomMid, shared by every middle offer and rewritten whenever one is
        /// chosen.
        /// </summary>
        private Text upmaxPrice;

        private GameObject allCharacter;
        private GameObject spet;
        private GameObject weaponBundle;
        private GameObject dropPackage;

        private GameObject lockTag;

        private GameObject moreGames;

        private GameObject exchangeReward;

		private void Awake()
		{
			// Assigned first so Instance does not need to scan the scene once Awake has run.
			instance = this;

            leftPackage = UITools.RecursiveSearch(transform, "LeftPackage");
            rightPackage = UITools.RecursiveSearch(transform, "RightPackage");
            btnMiddle = UITools.RecursiveSearch(transform, "BottomMid");

            left = UITools.RecursiveSearch(transform, "GoLeft").gameObject;
            right = UITools.RecursiveSearch(transform, "GoRight").gameObject;
            leftUnlock = UITools.RecursiveSearch(transform, "StoryUnlockCharacter").gameObject;
            rightUnlock = UITools.RecursiveSearch(transform, "EndlessUnlockCharacter").gameObject;

            //btnMiddle
            actorUpMax = btnMiddle.FindChild(MiddleButton.ActorUpMax.ToString()).GetComponentInChildren<Button>();
            actorEvolveMax = btnMiddle.FindChild(MiddleButton.ActorEvolveMax.ToString()).GetComponentInChildren<Button>();
            weaponEnchantMax = btnMiddle.FindChild(MiddleButton.WeaponEnchantMax.ToString()).GetComponentInChildren<Button>();
            weaponUpmax = btnMiddle.FindChild(MiddleButton.WeaponUpMax.ToString()).GetComponentInChildren<Button>();
            petUpMax = btnMiddle.FindChild(MiddleButton.PetUpMax.ToString()).GetComponentInChildren<Button>();
            upmaxPrice = btnMiddle.Find("Price").GetComponent<Text>();

            //right
            allCharacter = rightPackage.FindChild(RightButton.AllCharacter.ToString()).gameObject;
            spet = rightPackage.FindChild(RightButton.SpetBundle.ToString()).gameObject;
            weaponBundle = rightPackage.FindChild(RightButton.WeaponBundle.ToString()).gameObject;
            dropPackage = rightPackage.FindChild(RightButton.DropPackage.ToString()).gameObject;

            lockTag = UITools.RecursiveSearch(transform, "MechaLock").gameObject;
            moreGames = UITools.RecursiveSearch(transform, "MoreGame").gameObject;
            exchangeReward = UITools.RecursiveSearch(transform, "TimeBox").gameObject;

            // Subscribed in Awake rather than OnEnable, so these static events still reach the
            // menu while it is disabled; OnDestroy removes both handlers.
            GlobleEvent.UpdateMainMenuPackageButton += InitPackageButton;
            GlobleEvent.ChangeCharacter += OnActorChange;

            // Starts with every middle and right child hidden; the dispatch in OnEnable then shows
            // the chosen ones.
            ResetPackageButton();
		}
		
		/// <summary>
		/// 开始
		/// </summary>
		private void Start()
		{
			UIEventListenerForUGUI.Get(left).onClick = ChangeLeft;
			UIEventListenerForUGUI.Get(right).onClick = ChangeRight;

            //重置按钮监听
            actorUpMax.onClick.RemoveAllListeners();
            // Listeners added from code are cleared before the handlers below are added, so one
            // click does not run a handler twice.
            actorEvolveMax.onClick.RemoveAllListeners();
            weaponEnchantMax.onClick.RemoveAllListeners();
            weaponUpmax.onClick.RemoveAllListeners();
            petUpMax.onClick.RemoveAllListeners();

            actorUpMax.onClick.AddListener(UpMaxCurrentCharacter);
            actorEvolveMax.onClick.AddListener(EvolveMaxCurrentCharacter);
            weaponEnchantMax.onClick.AddListener(RunesMaxCurrentWeapon);
            weaponUpmax.onClick.AddListener(UpMaxCurrentWeapon);
            petUpMax.onClick.AddListener(UpMaxCurrentPet);

            // Sets the lock markers for the character BagManager holds at startup, which must be
            // non-null here.
            CheckActorLock(BagManager.Instance.CurrentCharacterItem);

        }

        void OnEnable()
        {
            // selectedItem is still null the first time the menu is enabled, so this only runs on
            // later enables. OnActorChange ignores it when BagManager's current item is the same
            // object as selectedItem, so it acts only if the selection changed while the menu was
            // hidden.
            if (selectedItem != null)
            {
                if (BagManager.Instance.CurrentCharacterItem != null)
                {
                    GlobleEvent.DispatchChangeCharacter(BagManager.Instance.CurrentCharacterItem);
                }
            }

            // Both offers are picked again on every enable, from whatever BagManager holds now.
            GlobleEvent.DispatchUpdateMainMenuPackageButton(BagManager.Instance.CurrentCharacterItem);

            CheckSDK();
        }
        /// <summary>
        /// 重置礼包按钮
        /// </summary>
        private void ResetPackageButton()
        {
            // The Price label is also a child of BottomMid, so this hides it as well.
            for (int i = 0; i < btnMiddle.childCount; i++)
            {
                btnMiddle.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < rightPackage.childCount; i++)
            {
                rightPackage.GetChild(i).gameObject.SetActive(false);
            }
        }




        /// <summary>
        /// 检验sdk
        /// </summary>
        private void CheckSDK()
        {
            // All three offer areas are made visible here; the more-games and reward entries
            // follow the SDK flags.
            leftPackage.gameObject.SetActive(true);
            rightPackage.gameObject.SetActive(true);
            btnMiddle.gameObject.SetActive(true);

            moreGames.SetActive(SDKManager.Instance.IsShowMoreGames);
            exchangeReward.SetActive(SDKManager.Instance.IsShowReward);
        }

		public void OnDestroy()
		{
			instance = null;

            GlobleEvent.UpdateMainMenuPackageButton -= InitPackageButton;
            GlobleEvent.ChangeCharacter -= OnActorChange;
        }

        Action exitCall;
        
        

        #region 初始化

        /// <summary>
        /// Handler for ChangeCharacter. The reference check stops a repeated dispatch of the same
        /// object from repeating the server calls below. The new item's MechaID must have an entry
        /// in MechaItemDic, or the lookup throws.
        /// </summary>
        private void OnActorChange(CharacterItemModel item)
        {
            if (object.ReferenceEquals(item, selectedItem))
                return;

            if (selectedItem != null)
                selectedItem.IsSelect = false;

            selectedItem = item;

            // The selection is stored before the refresh steps, so later reads of
            // BagManager.Instance.CurrentCharacterItem, as in ChangeLeft, ChangeRight and the buy
            // handlers, use the new character.
            LocalMode.Instance.CurrentActor = selectedItem;

            BagManager.Instance.CurrentCharacterItem = selectedItem;
            selectedItem.IsSelect = true;

            // Raises change notifications for every bound property, so bound UI reads its values
            // again from the new selection.
            UpdateProperty();

            // The new flag is cleared on the server only for items that still carry it.
            if (selectedItem.IsNew)
            {
                ClientService.Instance.ServerService.RemoveItemNewFlag(selectedItem.ModelItemType, selectedItem.NestCharacterItemData.ItemID);
            }

            var mechaListNestData = BagManager.Instance.MechaItemDic[selectedItem.MechaID];
            // The avatar uses the mecha's star level, so the model shown matches its evolve state.
            CharacterCustomManager.GetInstance().ChangeRoleAvater(selectedItem.AssetName, mechaListNestData.StarLevel);

            ClientService.Instance.ServerService.SelectCharacter(item.ItemID);

            CheckActorLock(item);

            BagManager.Instance.UpdateFighting();


            //赋值角色对应的第一个礼包
            GlobleEvent.DispatchUpdateMainMenuPackageButton(item);
        }

        private void UpdateProperty()
        {
            NotifyAllPropertiesChanged();
        }
        #endregion








        /// <summary>
        /// Steps to the previous character and wraps to the last one: with 3 characters at index 0,
        /// index becomes -1 and then 2. The list must not be empty.
        /// </summary>
        void ChangeLeft(GameObject go)
        {
            int index = GetCurrentCharacterIndex();

            index--;

            if (index < 0)
            {
                index = BagManager.Instance.CharacterItemList.Count - 1;
            }

            CharacterItemModel characterItemModel = BagManager.Instance.CharacterItemList[index];

            GlobleEvent.DispatchChangeCharacter(characterItemModel);
        }

        /// <summary>
        /// Steps to the next character and wraps to the first: from index 2 of 3, index 3 becomes
        /// 0. Both arrows only dispatch the event; OnActorChange does the switch.
        /// </summary>
        void ChangeRight(GameObject go)
        {
            int index = GetCurrentCharacterIndex();

            index++;

            if (index >= BagManager.Instance.CharacterItemList.Count)
            {
                index = 0;
            }

            CharacterItemModel characterItemModel = BagManager.Instance.CharacterItemList[index];

            GlobleEvent.DispatchChangeCharacter(characterItemModel);
        }



        /// <summary>
        /// Matches the current character by ItemID, not by reference; if it is not in the list, 0
        /// is returned and the arrows move from the first slot.
        /// </summary>
        private int GetCurrentCharacterIndex()
        {
            ObservableList<CharacterItemModel> characterItemList = BagManager.Instance.CharacterItemList;
            for (int i = 0; i < characterItemList.Count; i++)
            {
                if (characterItemList[i].ItemID == BagManager.Instance.CurrentCharacterItem.ItemID)
                {
                    return i;
                }
            }

            return 0;
        }



        /// <summary>
        /// 检查当前角色是否锁定
        /// </summary>
        public void CheckActorLock(CharacterItemModel current)
        {
            // A locked character shows the lock tag and StoryUnlockCharacter.
            // EndlessUnlockCharacter appears only once the unlocked level node's NodeId is 6 or
            // more, and an unlocked character hides all three.
            if (current.IsLock)
            {
                lockTag.gameObject.SetActive(true);
                leftUnlock.gameObject.SetActive(true);
                if (GameStateManager.Instance.CurrentUnlockedLevelNode.NodeId < 6)
                {
                    rightUnlock.gameObject.SetActive(false);
                }
                else
                {
                    rightUnlock.SetActive(true);
                }
            }
            else
            {
                lockTag.gameObject.SetActive(false);
                leftUnlock.gameObject.SetActive(false);
                rightUnlock.gameObject.SetActive(false);
            }
        }



        /// <summary>
        /// 设置按钮礼包
        /// </summary>
        /// <param name="item"></param>
        private void InitPackageButton(CharacterItemModel item)
        {
            // Handler for UpdateMainMenuPackageButton; the right column does not depend on item.
            SetMidPackage(item);
            SetRightPackage();
        }

        /// <summary>
        /// Shows the first unfinished step in this order: character level, mecha star level, weapon
        /// runes, weapon level, pet level. Each step shows its button's parent object and the price
        /// of its shop entry, then returns. A locked character, or no current pet once the weapon
        /// steps are done, leaves the row empty.
        /// </summary>
        private void SetMidPackage(CharacterItemModel cha)
        {
            for (int i = 0; i < btnMiddle.childCount; i++)
            {
                btnMiddle.GetChild(i).gameObject.SetActive(false);
            }
            if (cha.IsLock)
                return;

            if (currentMid != null)
            {
                currentMid.SetActive(false);
            }


            //角色强化
            if (!cha.IsLevelMax)
            {
                currentMid = actorUpMax.transform.parent.gameObject;
                currentMid.SetActive(true);
                // Character level, weapon level and pet level all use shop entry 800002u, evolve
                // uses 800003u and runes 800001u. The buy handlers read the same IDs, so the label
                // and the charge match.
                var shopDefine = ShopConfigHelper.Instance.Get(800002u);
                upmaxPrice.text = string.Format("{0}元购买", LocalMode.GetPriceByOperator(shopDefine.Price));
                upmaxPrice.gameObject.SetActive(true);
                return;
            }
            
            //角色觉醒
            MechaItemModel mecha = BagManager.Instance.MechaItemDic[cha.MechaID];
            if (!mecha.IsMaxStarLevel)
            {
                currentMid = actorEvolveMax.transform.parent.gameObject;
                currentMid.SetActive(true);
                var shopDefine = ShopConfigHelper.Instance.Get(800003u);
                upmaxPrice.text = string.Format("{0}元购买", LocalMode.GetPriceByOperator(shopDefine.Price));
                upmaxPrice.gameObject.SetActive(true);
                return;
            }
            //判断是否符文满级

            if (!CheckWeaponRunesIsMax(cha))
            {
                currentMid = weaponEnchantMax.transform.parent.gameObject;
                currentMid.SetActive(true);
                var shopDefine = ShopConfigHelper.Instance.Get(800001u);
                upmaxPrice.text = string.Format("{0}元购买", LocalMode.GetPriceByOperator(shopDefine.Price));
                upmaxPrice.gameObject.SetActive(true);
                return;
            }

            if (!CheckWeaponIsMax(cha))
            {
                currentMid = weaponUpmax.transform.parent.gameObject;
                currentMid.SetActive(true);
                var shopDefine = ShopConfigHelper.Instance.Get(800002u);
                upmaxPrice.text = string.Format("{0}元购买", LocalMode.GetPriceByOperator(shopDefine.Price));
                upmaxPrice.gameObject.SetActive(true);
                return;
            }

            var petItem = BagManager.Instance.CurrentPetItem;
            if (petItem == null)
            {
                return;
            }

            if (!petItem.IsMaxLevel)
            {
                currentMid = petUpMax.transform.parent.gameObject;
                currentMid.SetActive(true);
                var shopDefine = ShopConfigHelper.Instance.Get(800002u);
                upmaxPrice.text = string.Format("{0}元购买", LocalMode.GetPriceByOperator(shopDefine.Price));
                upmaxPrice.gameObject.SetActive(true);
                return;
            }

            upmaxPrice.gameObject.SetActive(false);
        }

        /// <summary>
        /// 判断武器是否满级
        /// </summary>
        /// <returns></returns>
        private bool CheckWeaponIsMax(CharacterItemModel character)
        {
            //获取当前武器
            var actor = DataLoader.Instance.GetActor(character.ItemID);
            // Takes the weapon equipped on the character's actor and compares its config Level
            // with MaxLevel; save data for that equipped weapon must exist.
            SaveDataManager.WeaponData weaponData = BaseSingleton<SaveDataManager>.Instance.GetEquipWeapon(actor.ID); ;
            var weapon = WeaponConfigHelper.Instance.Get(weaponData.weaponID);
            if (weapon.Level >= weapon.MaxLevel)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断符文是否满级
        /// </summary>
        /// <param name="character"></param>
        /// <returns></returns>
        private bool CheckWeaponRunesIsMax(CharacterItemModel character)
        {
            //获取当前武器
            var actor = DataLoader.Instance.GetActor(character.ItemID);
            SaveDataManager.WeaponData weaponData = BaseSingleton<SaveDataManager>.Instance.GetEquipWeapon(actor.ID); ;
            var weapon = WeaponConfigHelper.Instance.Get(weaponData.weaponID);

            SaveDataManager.SkillMagicData currentSaveSkillMagicData = BaseSingleton<SaveDataManager>.Instance.GetSkillMagicDataByWeaponID(weapon.ItemID);
            // Missing rune save data counts as not maxed, so the runes offer is shown for a weapon
            // that has none yet.
            if (currentSaveSkillMagicData == null)
            {
                return false;
            }
            SkillMagicDefine currentSkillMagicDefine = SkillMagicConfigHelper.Instance.Get(currentSaveSkillMagicData.skillMagicID);

            if (currentSkillMagicDefine.Level >= currentSkillMagicDefine.MaxLevel)
                return true;

            return false;
        }

        /// <summary>
        /// 设置右边的礼包
        /// </summary>
        public void SetRightPackage()
        {
            // Picks the first goal not yet met: any locked character, then any locked pet, then a
            // weapon bundle not fully owned, and otherwise the drop package. An empty list counts
            // as all bought.
            for (int i = 0; i < rightPackage.childCount; i++)
            {
                rightPackage.GetChild(i).gameObject.SetActive(false);
            }

            if (!CheckActorAllBuy())
            {
                currentRight = allCharacter;
                currentRight.SetActive(true);
                return;
            }

            if (!CheckPetAllBuy())
            {
                currentRight = spet;
                currentRight.SetActive(true);
                return;
            }

            if (!CheckWeaponPackageBuy())
            {
                currentRight = weaponBundle;
                currentRight.SetActive(true);
                return;
            }

            currentRight = dropPackage;
            currentRight.SetActive(true);
        }

        private bool CheckActorAllBuy()
        {
            ObservableList<CharacterItemModel> characterList = BagManager.Instance.CharacterItemList;

            for (int i = 0; i < characterList.Count; i++)
            {
                if (characterList[i].IsLock)
                {
                    return false;
                }
            }
            return true;
        }

        private bool CheckPetAllBuy()
        {
            ObservableList<PetItemModel> petList = BagManager.Instance.PetItemList;
            for (int i = 0; i < petList.Count; i++)
            {
                if (petList[i].IsLock)
                    return false;
            }

            return true;
        }

        private bool CheckWeaponPackageBuy()
        {
            // The bundle counts as owned only if every weapon ID in the WeaponBundle package's
            // '/'-separated DataID has save data; one missing ID puts the bundle on offer. Each
            // segment must parse as uint, or Parse throws.
            var packageDefien = DataLoader.Instance.GetPackage("WeaponBundle");

            List<string> weaponList = DataLoader.GetSplitList(packageDefien.DataID, '/');
            for (int i = 0; i < weaponList.Count; i++)
            {
                SaveDataManager.WeaponData saveData = BaseSingleton<SaveDataManager>.Instance.GetCurrentWeaponData(uint.Parse(weaponList[i]));
                if (saveData == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 角色强化至最高
        /// </summary>
        private void UpMaxCurrentCharacter()
        {
            // The character is captured at click time, so the callback upgrades that character
            // even if the selection changes before it runs.
            var currentItem = BagManager.Instance.CurrentCharacterItem;

            var shopDefine = ShopConfigHelper.Instance.Get(800002u);

            // The price comes from the shop entry for the current operator, as in SetMidPackage's
            // label. The callback applies the upgrade and raises the event again, so the next step
            // is offered.
            LocalMode.Instance.CheckBuy(LocalMode.GetPriceByOperator(shopDefine.Price), (CurrencyType)shopDefine.ConsumeType, () => {

                LocalServerService.Instance.UpgradeCharacterLevelMax(currentItem.ItemID);
                GlobleEvent.DispatchUpdateMainMenuPackageButton(currentItem);
            }, shopDefine.ShopPoint);

            

        }

        /// <summary>
        /// 角色进阶至最高
        /// </summary>
        private void EvolveMaxCurrentCharacter()
        {

            var shopDefine = ShopConfigHelper.Instance.Get(800003u);

            // The callback reads the current character when it runs. It does nothing, not even the
            // refresh, unless the character, its mecha entry and ownership of that mecha are all
            // present.
            LocalMode.Instance.CheckBuy(LocalMode.GetPriceByOperator(shopDefine.Price), (CurrencyType)shopDefine.ConsumeType, () => 
            {
                if (BagManager.Instance != null)
                {
                    var characterItem = BagManager.Instance.CurrentCharacterItem;

                    if (characterItem != null)
                    {
                        if (BagManager.Instance.MechaItemDic.ContainsKey(characterItem.MechaID))
                        {
                            var mecha = BagManager.Instance.MechaItemDic[characterItem.MechaID];

                            if (mecha.IsOwnItem)
                            {
                                ClientService.Instance.ServerService.UpgradeMechaStarLevel(mecha.ItemID, true);

                                GlobleEvent.DispatchUpdateMainMenuPackageButton(characterItem);
                            }
                        }
                    }
                }
            }, shopDefine.ShopPoint);


        }

        /// <summary>
        /// 武器符文满级
        /// </summary>
        private void RunesMaxCurrentWeapon()
        {
            var shopDefine = ShopConfigHelper.Instance.Get(800001u);

            LocalMode.Instance.CheckBuy(LocalMode.GetPriceByOperator(shopDefine.Price), (CurrencyType)shopDefine.ConsumeType, () => 
            {
                var currentItem = BagManager.Instance.CurrentCharacterItem;

                //获取当前武器
                var actor = DataLoader.Instance.GetActor(currentItem.ItemID);
                SaveDataManager.WeaponData weaponData = BaseSingleton<SaveDataManager>.Instance.GetEquipWeapon(actor.ID); ;
                var weapon = WeaponConfigHelper.Instance.Get(weaponData.weaponID);


                // With no saved rune data, the lookup starts from the weapon's lowest-level entry
                // at 0, so the next step still has a current entry to work from.
                SaveDataManager.SkillMagicData currentSaveSkillMagicData = BaseSingleton<SaveDataManager>.Instance.GetSkillMagicDataByWeapon(weapon.ItemID);
                if (currentSaveSkillMagicData == null)
                {
                    SkillMagicDefine skillMagicDefine = SkillMagicConfigHelper.Instance.GetLowestLevelSkillMagic(weapon.ItemID);
                    currentSaveSkillMagicData = new SaveDataManager.SkillMagicData(skillMagicDefine.ID, 0);
                }

                SkillMagicDefine currentSkillMagicDefine = SkillMagicConfigHelper.Instance.Get(currentSaveSkillMagicData.skillMagicID);


                // The entry that GetSkillMagicHighLevel returns for the current item is saved as
                // the weapon's rune state.
                SkillMagicDefine nextSkillMagicDefine = SkillMagicConfigHelper.Instance.GetSkillMagicHighLevel(currentSkillMagicDefine.ItemID);

                BaseSingleton<SaveDataManager>.Instance.SaveSkillMagicData(new SaveDataManager.SkillMagicData(nextSkillMagicDefine.ID, 0));

                GlobleEvent.DispatchUpdateMainMenuPackageButton(currentItem);
            }, shopDefine.ShopPoint);


        }

        /// <summary>
        /// 武器升满级
        /// </summary>
        private void UpMaxCurrentWeapon()
        {
            var shopDefine = ShopConfigHelper.Instance.Get(800002u);

            LocalMode.Instance.CheckBuy(LocalMode.GetPriceByOperator(shopDefine.Price), (CurrencyType)shopDefine.ConsumeType, () => 
            {
                var currentItem = BagManager.Instance.CurrentCharacterItem;

                //获取当前武器
                var actor = DataLoader.Instance.GetActor(currentItem.ItemID);
                SaveDataManager.WeaponData weaponData = BaseSingleton<SaveDataManager>.Instance.GetEquipWeapon(actor.ID); ;
                var weapon = WeaponConfigHelper.Instance.Get(weaponData.weaponID);

                // The entry that GetWeaponHighLevel returns for this weapon's ItemID is passed to
                // LevelUpWeaponData.
                WeaponDefine nextWeaponDefine = WeaponConfigHelper.Instance.GetWeaponHighLevel(weapon.ItemID);

                BaseSingleton<SaveDataManager>.Instance.LevelUpWeaponData(nextWeaponDefine.ID);

                GlobleEvent.DispatchUpdateMainMenuPackageButton(currentItem);

            }, shopDefine.ShopPoint);


           
        }

        /// <summary>
        /// 宠物升满级
        /// </summary>
        private void UpMaxCurrentPet()
        {
            // Captured at click time, like the character in UpMaxCurrentCharacter; SetMidPackage
            // only shows this button when CurrentPetItem is non-null.
            var petItem = BagManager.Instance.CurrentPetItem;

            var shopDefine = ShopConfigHelper.Instance.Get(800002u);

            LocalMode.Instance.CheckBuy(LocalMode.GetPriceByOperator(shopDefine.Price), (CurrencyType)shopDefine.ConsumeType, () => 
            {
                LocalServerService.Instance.UpgradePetLevelMax(petItem.NestPetItemData.ItemID);

                // Refreshes with the current character, because the middle row is chosen per
                // character.
                GlobleEvent.DispatchUpdateMainMenuPackageButton(BagManager.Instance.CurrentCharacterItem);

            }, shopDefine.ShopPoint);

            
        }

    }
