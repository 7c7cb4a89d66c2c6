/*
 * Builds the game's static configuration tables once and serves them to the rest of the code
 * through one shared instance. Init must run before any lookup. It stores the DataManager and
 * calls LoadData, which reads rows from DataLoader, ClientDataLoader, DataManager containers and
 * the config helper singletons. LoadData converts raw rows (enum names held as text,
 * slash-separated lists, time span text) into typed objects and indexes them into public
 * dictionaries keyed by item ID, mission ID, enum value and similar keys. The Get methods then
 * look keys up in those dictionaries: most log and return null on a miss, while the hint-text
 * methods fall back to the enum's name or an empty string. A duplicate key or unparsable text
 * during loading throws and stops LoadData part way through.
 */
using Gravity.GameLog;
using Lanvilia;
using Lanvilia.Debug;
using Lanvilia.NetWork;
using Lanvilia.NetWork.Protocol;
using Lanvilia.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using Gravity.LuckDraw;
using Gravity.ExcelSerializer;
using UnityEngine;


namespace Gravity.IxvoVia
{
    /// <summary>
    /// Every table is a public field, so callers can read or even replace a dictionary directly.
    /// The getters add only miss logging and, for a few of them, a fallback value.
    /// </summary>
    public class GameDataSet
    {
        /// <summary>
        /// This runs in the static field initializer, where GetCurrentMethod is the type
        /// initializer of GameDataSet. DeclaringType therefore resolves to GameDataSet, and log
        /// lines are tagged with this class.
        /// </summary>
        private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns the object held by Nested; the first read runs Nested's type initializer, which
        /// constructs it. The object has no tables until Init has been called on it.
        /// </summary>
        public static GameDataSet Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        #region 系统使用

        public string channelID;

        #endregion

        #region 道具数据

        /// <summary>
        /// Most item tables here are filled by LoadData from DataLoader lists, keyed by each row's
        /// own ItemID. They are replaced by fresh dictionaries whenever LoadData runs again.
        /// </summary>
        public Dictionary<string, CurrencyItemData> currencyItemDataDictionary;
        public Dictionary<string, HeartItemData> heartItemDataDictionary;
        public Dictionary<string, PowerUpItemData> powerUpItemDataDictionary;
        public Dictionary<string, PickUpItemData> pickUpItemDataDictionary;
        public Dictionary<string, FragmentItemData> fragmentItemDataDictionary;
        public Dictionary<string, CollectWayItemData> collectWayItemDictionary;
        public Dictionary<string, PackageItemData> packageItemDataDictionary;
        public Dictionary<string, FeatureUnlockItemData> featureUnlockItemDataDictionary;
        public Dictionary<string, SpecialItemData> specialItemDataDictionary;
        /// <summary>
        /// Unlike the other item tables, this one uses an int ItemID as its key, so
        /// GetReviveItemData takes an int.
        /// </summary>
        public Dictionary<int, ReviveItemData> reviveItemDataDictionary;
        public Dictionary<string, PickUpItemUpgradeData> pickUpItemUpgradeDataDictionary;

        public Dictionary<string, IAPData> iapDataDictionary;
        /// <summary>
        /// Holds the dictionary returned by DataLoader.LoadShop unchanged, keyed by shop item ID.
        /// GetShopItemData(PackageCategoryFlag) scans its values instead of using the key.
        /// </summary>
        public Dictionary<int, ShopItemData> shopItemDataDictionary;

        public Dictionary<string, CharacterItemData> characterItemDataDictionary;
        /// <summary>
        /// Holds the same CharacterItemData objects as characterItemDataDictionary, keyed by their
        /// Character enum value instead of ItemID. Both dictionaries are filled in the same loop.
        /// </summary>
        public Dictionary<CharacterEnum, CharacterItemData> characterItemEnumDictionary;
        public Dictionary<string, CharacterItemUpgradeData> characterItemUpgradeDataDictionary;
        public Dictionary<string, WeaponItemData> WeaponItemDataDictionary;


        public Dictionary<string, MechaItemData> MechaItemDataDictionary;
        public Dictionary<string, MechaItemUpgradeData> MechaItemUpgradeDataDictionary;
        /// <summary>
        /// Holds the MechaEvolveUpgradeData rows from LoadMechaEvolve and is read through
        /// GetMechaEvolveUpgradeData.
        /// </summary>
        public Dictionary<string, MechaEvolveUpgradeData> MechaItemStarUpgradeDataDictionary;
        //遗物
        public Dictionary<string, MechaRunesData> MechaRunesDataDictionary;
        /// <summary>
        /// Keyed by each product row's ItemRefID. The private dictionary below holds the same
        /// objects keyed by ItemID, so both keys must be unique across the rows.
        /// </summary>
        public Dictionary<int, MechaProductData> MechaProductDataDictionary;
        /// <summary>
        /// Serves only GetMechaProductData(string); it is rebuilt alongside
        /// MechaProductDataDictionary on every load.
        /// </summary>
        private Dictionary<string, MechaProductData> MechaProductItemIDDic;

        public Dictionary<string, PetItemData> petItemDataDictionary;
        public Dictionary<string, PetItemUpgradeData> petItemUpgradeDataDictionary;
        public Dictionary<string, PetItemStarUpgradeData> petItemStarUpgradeDataDictionary;

        /// <summary>
        /// After LoadData this holds exactly three entries: NormalPet, AdvancePet and TutorialPet.
        /// Any other GachaboxType misses in GetGachabox.
        /// </summary>
        public Dictionary<GachaboxType, Gachabox> gachaboxDictionary;
        /// <summary>
        /// After LoadData this holds four entries: FreeGachabox, CollectGachabox, PurchaseGachaboxA
        /// and PurchaseGachaboxB, each built from a normal pool, a special pool and a config.
        /// </summary>
        public Dictionary<TimeGachaboxType, TimeGachabox> timeGachaboxDictionary;

        #endregion

        #region KPI數據

        /// <summary>
        /// Keyed by each config's Type. GetKPIConfig and GetKPIConfigData both read this table.
        /// </summary>
        public Dictionary<KPIType, KPIConfig> kpiConfigDictionary;

        #endregion

        #region 主線任務数据

        public Dictionary<int, StorylineMissionData> storylineMissionDataDictionary;

        #endregion

        #region 日常任務數據

        public Dictionary<int, DailyMissionData> dailyMissionDataDictionary;
        public Dictionary<int, AchievementMissionData> achievementMissionDataDictionary;
        public Dictionary<int, StarMissionData> starMissionDataDictionary;
        public Dictionary<int, ActivityMissionData> activityMissionDataDictionary;
        public Dictionary<string, AchievementRewardData> achievementRewardDictionary;
        /// <summary>
        /// Groups the same DailyMissionData objects held in dailyMissionDataDictionary by
        /// MissionType. Each list keeps the order the rows came in.
        /// </summary>
        public Dictionary<DailyMissionType, List<DailyMissionData>> dailyMissionGroupDictionary;

        #endregion

        #region 關卡
        public Dictionary<int, LevelChapterData> levelChapterDataDictionary;
        public Dictionary<int, LevelData> levelDataDictionary;
        public Dictionary<int, LevelChapterStarItemData> levelChapterStarItemDataDictionary;
        /// <summary>
        /// Kept as the plain list returned by LoadLevelChallenge, with no lookup by key.
        /// </summary>
        public List<LevelConfig> levelConfigData;
        #endregion


        #region 逐日簽到數據

        public Dictionary<int, DailyRewardData> dailyRewardDataDictionary;
        /// <summary>
        /// Largest Day key in dailyRewardDataDictionary, not the number of entries: days {1, 2, 5}
        /// give 5.
        /// </summary>
        public int maxDailyRewardDays;
        public Gachabox dailyRewardGachaBox;

        #endregion

        #region VIP數據

        /// <summary>
        /// Keyed by each row's VipLevel, which is the value GetVipData expects.
        /// </summary>
        public Dictionary<int, VipData> vipDataDictionary;

        #endregion

        #region FeatureUnlock數據

        /// <summary>
        /// Filled from the UnlockMissions of the FeatureUnlockData container, keyed by MissionID.
        /// </summary>
        public Dictionary<int, FeatureUnlockMissionData> featureUnlockMissionDataDictionary;

        #endregion

        #region Product數據

        /// <summary>
        /// Keyed by the string form of each row's productID, so lookups must pass that same text.
        /// </summary>
        public Dictionary<string, ProductData> productDataDictionary;

        #endregion

        #region 天梯數據

        /// <summary>
        /// Keyed by each group's Group value; GetLadderGroupData returns null without logging when
        /// a group is absent.
        /// </summary>
        public Dictionary<LadderTournamentGroup, LadderGroupData> ladderGroupDataDictionary;
        public Dictionary<string, LadderMissionData> ladderMissionDataDictionary;

        #endregion

        #region 教學數據

        /// <summary>
        /// Rebuilt on every LoadData, unlike tutorialItemDictionary, which is loaded only once.
        /// </summary>
        public Dictionary<int, TutorialMissionData> tutorialMissionDic;
        /// <summary>
        /// Set from ClientDataLoader only while it is still null, so a later Init keeps the first
        /// result.
        /// </summary>
        public Dictionary<global::TutorialManager.TutorialTrigger, TutorialItemData> tutorialItemDictionary;

        #endregion

        #region CharacterSkill

        /// <summary>
        /// Filled together with every result-hint dictionary below from one HintTextItemContainer,
        /// and only while this field is still null.
        /// </summary>
        public Dictionary<string, HintTextItemData> hintTextItemDataDictionary;
        public Dictionary<string, ActiveSkillItemData> activeSkillItemDataDictionary;
        /// <summary>
        /// Keyed by each row's SkillID rather than an ItemID.
        /// </summary>
        public Dictionary<string, PetSkillData> petSkillItemDataDictionary;
        /// <summary>
        /// Holds PassivitySkillItemData from the SkillItemData container's PassivitySkillItems,
        /// keyed by ItemID.
        /// </summary>
        public Dictionary<string, PassivitySkillItemData> suitSkillItemDataDictionary;

        /// <summary>
        /// Keyed by each info row's SkillType and loaded only once.
        /// </summary>
        public Dictionary<SkillType, ActiveSkillInfoItemData> activeSkillInfoDataDictionary;
        /// <summary>
        /// Keyed by each row's SkillType field, which holds a ModifyDataType value.
        /// </summary>
        public Dictionary<ModifyDataType, AbilitySkillInfoItemData> abilitySkillInfoDataDictionary;

        #endregion


        #region 提示文字

        /// <summary>
        /// Each result dictionary maps an outcome enum value to its hint row. The matching
        /// Get...HintText method returns the row's ItemText, or the enum name when the value is
        /// absent.
        /// </summary>
        public Dictionary<InventoryResult, HintTextItemData> inventoryResultHintItemDictionary;
        public Dictionary<PurchaseResult, HintTextItemData> purchaseResultHintItemDictionary;
        public Dictionary<DailyRewardResult, HintTextItemData> dailyRewardResultHintItemDictionary;
        public Dictionary<GachaboxResult, HintTextItemData> gachaboxResultHintDictionary;
        public Dictionary<HeartResult, HintTextItemData> heartResultHintDictionary;
        public Dictionary<SelectionResult, HintTextItemData> selectionResultHintDictionary;
        public Dictionary<MissionResult, HintTextItemData> missionResultHintDictionary;
        public Dictionary<LevelResult, HintTextItemData> levelResultHintDictionary;
        public Dictionary<RankResult, HintTextItemData> rankResultDictionary;
        public Dictionary<AccountResult, HintTextItemData> accountResultDictionary;
        public Dictionary<FriendResult, HintTextItemData> friendResultDictionary;
        public Dictionary<Gravity.Platform.PlatformType, HintTextItemData> PlatformTypeDictonary;

        #endregion

        #region 玩家名稱與頭像

        /// <summary>
        /// Loaded whole from Client/PlayerNameItemData, and only when still null.
        /// </summary>
        public PlayerNameItemContainer playerNameItems;
        /// <summary>
        /// The AvaterItems list of the Client/PlayerAvaterItemData container, loaded only when
        /// still null.
        /// </summary>
        public List<PlayerAvaterItemData> playerAvaterItemList;
        #endregion

        #region 天梯獎励列表
        /// <summary>
        /// Keyed by each reward's RewardID and rebuilt on every LoadData.
        /// </summary>
        public Dictionary<string, LadderRewardData> ladderGroupRewardDictionary;

        #endregion

        #region 攻擊目標類型數據
        /// <summary>
        /// Taken directly from ClientDataLoader.LoadAttack, keyed by attack data ID.
        /// </summary>
        public Dictionary<string, AttackData> attackDataDictionary;

        #endregion

        #region Gravity.CallKingdom

        //消息彈窗數據
        public Dictionary<int, FreePopUpData> freePopUpDataDictionary;

        /// <summary>
        /// Only the first row of LoadDefaultGameData; null when that list is empty.
        /// </summary>
        public CKGamePersonal defaultGamePersonal;
        #endregion

        #region 3.0
        /// <summary>
        /// Both advertisement dictionaries hold the same AdvertisementItem objects, one keyed by
        /// ItemID and one by Category.
        /// </summary>
        public Dictionary<string, AdvertisementItem> advertisementItemDictionary;
        public Dictionary<AdCategory, AdvertisementItem> advertisementItemCategoryDictionary;
        /// <summary>
        /// First entry of the container's RemoveAdsItems, or null when there are none.
        /// </summary>
        public RemoveAdsItem removeAdsTargetItem;
        #endregion

        #region 初始化

        /// <summary>
        /// Set by Init and used by LoadData to load containers from resource paths.
        /// </summary>
        private DataManager dm;

        /// <summary>
        /// Must be called before any getter, because every instance lookup reads a dictionary that
        /// stays null until LoadData assigns it. Calling it again reloads most tables but keeps the
        /// null-guarded ones.
        /// </summary>
        public void Init()
        {
            dm = DataManager.Instance;

            LoadData();
        }

        /// <summary>
        /// Runs the loaders in a fixed order and builds the tables. A throw from any step, such as
        /// a duplicate key, Enum.Parse on unknown text or an empty Max, stops the method there and
        /// leaves every later table as it was before the call.
        /// </summary>
        private void LoadData()
        {
            // Each table follows the same pattern: load a list, create a new dictionary, then Add
            // each row. Add throws ArgumentException on a repeated key, so one duplicate ItemID
            // aborts the rest of the load.
            List<CurrencyItemData> currencyItemList = DataLoader.Instance.LoadCurrency();
            currencyItemDataDictionary = new Dictionary<string, CurrencyItemData>();
            foreach (CurrencyItemData data in currencyItemList)
            {
                currencyItemDataDictionary.Add(data.ItemID, data);
            }

            List<WeaponItemData> weaponItemList = DataLoader.Instance.LoadWeapon();
            WeaponItemDataDictionary = new Dictionary<string, WeaponItemData>();
            foreach (WeaponItemData itemdata in weaponItemList)
            {
                WeaponItemDataDictionary.Add(itemdata.ItemID, itemdata);
            }

            // Both pickup lists are loaded before either dictionary is built; the item table and
            // the upgrade table are each keyed by their own row's ItemID.
            List<PickUpItemData> pickUpItemList = DataLoader.Instance.LoadPickUpItem();
            List<PickUpItemUpgradeData> pickUpItemLevelList = DataLoader.Instance.LoadPickUpLevel();
            pickUpItemDataDictionary = new Dictionary<string, PickUpItemData>();
            foreach (PickUpItemData pickUpItemData in pickUpItemList)
            {
                pickUpItemDataDictionary.Add(pickUpItemData.ItemID, pickUpItemData);
            }

            pickUpItemUpgradeDataDictionary = new Dictionary<string, PickUpItemUpgradeData>();
            foreach (PickUpItemUpgradeData pickUpItemLevelData in pickUpItemLevelList)
            {
                pickUpItemUpgradeDataDictionary.Add(pickUpItemLevelData.ItemID, pickUpItemLevelData);
            }

            List<PowerUpItemData> powerUpItemList = DataLoader.Instance.LoadPowerUp();
            powerUpItemDataDictionary = new Dictionary<string, PowerUpItemData>();
            foreach (PowerUpItemData powerUpItemData in powerUpItemList)
            {
                powerUpItemDataDictionary.Add(powerUpItemData.ItemID, powerUpItemData);
            }

            List<PackageItemData> packageItemList = DataLoader.Instance.LoadPackage();
            packageItemDataDictionary = new Dictionary<string, PackageItemData>();
            foreach (PackageItemData packageItemData in packageItemList)
            {
                packageItemDataDictionary.Add(packageItemData.ItemID, packageItemData);
            }

            List<SpecialItemData> specialItemList = DataLoader.Instance.LoadSpecialItem();
            specialItemDataDictionary = new Dictionary<string, SpecialItemData>();
            foreach (SpecialItemData specialItemData in specialItemList)
            {
                specialItemDataDictionary.Add(specialItemData.ItemID, specialItemData);
            }

            // Revive rows use an int ItemID, matching the int key of reviveItemDataDictionary.
            List<ReviveItemData> reviveItemList = DataLoader.Instance.LoadReviveItem();
            reviveItemDataDictionary = new Dictionary<int, ReviveItemData>();
            foreach (ReviveItemData itemData in reviveItemList)
            {
                reviveItemDataDictionary.Add(itemData.ItemID, itemData);
            }


            // Both character dictionaries are created before the loop that fills them together.
            characterItemDataDictionary = new Dictionary<string, CharacterItemData>();
            characterItemEnumDictionary = new Dictionary<CharacterEnum, CharacterItemData>();
            List<CharacterItemData> characterItemList = DataLoader.Instance.LoadActor();
            List<CharacterItemUpgradeData> characterItemUpgradeList = DataLoader.Instance.LoadActorLevel();
            foreach (CharacterItemData characterItemData in characterItemList)
            {
                characterItemDataDictionary.Add(characterItemData.ItemID, characterItemData);
                // This second Add requires each Character value to be unique too: two rows with
                // different ItemIDs but the same Character still throw.
                characterItemEnumDictionary.Add(characterItemData.Character, characterItemData);
            }

            characterItemUpgradeDataDictionary = new Dictionary<string, CharacterItemUpgradeData>();
            foreach (CharacterItemUpgradeData characterItemUpgradeData in characterItemUpgradeList)
            {
                characterItemUpgradeDataDictionary.Add(characterItemUpgradeData.ItemID, characterItemUpgradeData);
            }

            MechaItemContainer mechaValue = DataManager.Instance.Load<MechaItemContainer>("Common/MechaItemData");

            // Mecha rows, their level rows and their evolve rows are indexed separately, each by
            // its own ItemID.
            List<MechaItemData> mechaItemList = DataLoader.Instance.LoadMecha();
            MechaItemDataDictionary = new Dictionary<string, MechaItemData>();
            foreach (MechaItemData itemData in mechaItemList)
            {
                MechaItemDataDictionary.Add(itemData.ItemID, itemData);
            }

            List<MechaItemUpgradeData> mechaItemUploverList = DataLoader.Instance.LoadMechaLevel();
            MechaItemUpgradeDataDictionary = new Dictionary<string, MechaItemUpgradeData>();
            foreach (MechaItemUpgradeData item in mechaItemUploverList)
            {
                MechaItemUpgradeDataDictionary.Add(item.ItemID, item);
            }

            // Evolve rows are stored in the field named for star upgrades, which
            // GetMechaEvolveUpgradeData reads.
            List<MechaEvolveUpgradeData> mechaItemUpStarloverList = DataLoader.Instance.LoadMechaEvolve();
            MechaItemStarUpgradeDataDictionary = new Dictionary<string, MechaEvolveUpgradeData>();
            foreach (MechaEvolveUpgradeData item in mechaItemUpStarloverList)
            {
                MechaItemStarUpgradeDataDictionary.Add(item.ItemID, item);
            }
            //遗迹
            List<MechaRunesData> mechaRunesList = DataLoader.Instance.LoadMechaRunes();
            MechaRunesDataDictionary = new Dictionary<string, MechaRunesData>();
            foreach (MechaRunesData itemData in mechaRunesList)
            {
                MechaRunesDataDictionary.Add(itemData.ItemID, itemData);
            }

            // Each product row is added under two keys, ItemRefID (int) and ItemID (string). A
            // repeat of either key throws, even when the other key is new.
            List<MechaProductData> mechaProductList = DataLoader.Instance.LoadMechaProduct();
            MechaProductDataDictionary = new Dictionary<int, MechaProductData>();
            MechaProductItemIDDic = new Dictionary<string, MechaProductData>();
            foreach (MechaProductData item in mechaProductList)
            {
                MechaProductDataDictionary.Add(item.ItemRefID, item);
                MechaProductItemIDDic.Add(item.ItemID, item);
            }


            // All three pet lists are loaded first, then indexed into three tables keyed by
            // ItemID.
            List<PetItemData> petItemList = DataLoader.Instance.LoadPet();
            List<PetItemUpgradeData> petItemUpgradeList = DataLoader.Instance.LoadPetLevel();
            List<PetItemStarUpgradeData> petItemStarUpgradeList = DataLoader.Instance.LoadPetStar();
            petItemDataDictionary = new Dictionary<string, PetItemData>();
            foreach (PetItemData petItemData in petItemList)
            {
                petItemDataDictionary.Add(petItemData.ItemID, petItemData);
            }
            petItemUpgradeDataDictionary = new Dictionary<string, PetItemUpgradeData>();
            foreach (PetItemUpgradeData petItemUpgradeData in petItemUpgradeList)
            {
                petItemUpgradeDataDictionary.Add(petItemUpgradeData.ItemID, petItemUpgradeData);
            }
            petItemStarUpgradeDataDictionary = new Dictionary<string, PetItemStarUpgradeData>();
            foreach (PetItemStarUpgradeData petItemStarUpdograteData in petItemStarUpgradeList)
            {
                petItemStarUpgradeDataDictionary.Add(petItemStarUpdograteData.ItemID, petItemStarUpdograteData);
            }

            // Fragment rows and collect-way rows are separate tables; GetCollectWayItemData reads
            // the second.
            List<FragmentItemData> fragmentItemList = DataLoader.Instance.LoadFragment();
            List<CollectWayItemData> collectWayItemList = DataLoader.Instance.LoadCollectWay();
            fragmentItemDataDictionary = new Dictionary<string, FragmentItemData>();
            foreach (FragmentItemData fragmentItemData in fragmentItemList)
            {
                fragmentItemDataDictionary.Add(fragmentItemData.ItemID, fragmentItemData);
            }
            collectWayItemDictionary = new Dictionary<string, CollectWayItemData>();
            foreach (CollectWayItemData collectWayItemData in collectWayItemList)
            {
                collectWayItemDictionary.Add(collectWayItemData.ItemID, collectWayItemData);
            }

            // The shop loader already returns a dictionary, so it is stored without copying rows
            // one by one.
            Dictionary<int, ShopItemData> shopItemList = DataLoader.Instance.LoadShop();
            shopItemDataDictionary = shopItemList;

            timeGachaboxDictionary = new Dictionary<TimeGachaboxType, TimeGachabox>();
            TimeGachaboxContainer test = dm.Load<TimeGachaboxContainer>("Common/TimeGachaboxData");
            var rare = test.TimeGachaboxConfig;

            // Each TimeGachabox pairs the normal pool and the Special pool of one draw type, both
            // converted by GetConvertGachabox. Its config comes from the LuckDrawConfigHelper.Type
            // overload of GetGachaboxConfig, read for the normal type only.
            TimeGachabox _timeGachabox = new TimeGachabox(GetConvertGachabox(LuckDrawConfigHelper.Type.FreeGachabox),
                GetConvertGachabox(LuckDrawConfigHelper.Type.SpecialFreeGachabox), GetGachaboxConfig(LuckDrawConfigHelper.Type.FreeGachabox));
            timeGachaboxDictionary.Add(TimeGachaboxType.FreeGachabox, _timeGachabox);

            _timeGachabox = new TimeGachabox(GetConvertGachabox(LuckDrawConfigHelper.Type.CollectGachabox),
                GetConvertGachabox(LuckDrawConfigHelper.Type.SpecialCollectGachabox), GetGachaboxConfig(LuckDrawConfigHelper.Type.CollectGachabox));
            timeGachaboxDictionary.Add(TimeGachaboxType.CollectGachabox, _timeGachabox);

            _timeGachabox = new TimeGachabox(GetConvertGachabox(LuckDrawConfigHelper.Type.PurchaseGachaboxA),
                GetConvertGachabox(LuckDrawConfigHelper.Type.SpecialPurchaseGachaboxA), GetGachaboxConfig(LuckDrawConfigHelper.Type.PurchaseGachaboxA));
            timeGachaboxDictionary.Add(TimeGachaboxType.PurchaseGachaboxA, _timeGachabox);

            _timeGachabox = new TimeGachabox(GetConvertGachabox(LuckDrawConfigHelper.Type.PurchaseGachaboxB),
                GetConvertGachabox(LuckDrawConfigHelper.Type.SpecialPurchaseGachaboxB), GetGachaboxConfig(LuckDrawConfigHelper.Type.PurchaseGachaboxB));
            timeGachaboxDictionary.Add(TimeGachaboxType.PurchaseGachaboxB, _timeGachabox);

            GachaboxContainer gachabox = DataManager.Instance.Load<GachaboxContainer>("Common/GachaboxData");
            List<GachaboxConfig> gachaboxConfigs = gachabox.Configs;


            // Pet gachaboxes build their pools with the private GetGachabox(PetType) overload and
            // their config with the GachaboxType overload of GetGachaboxConfig, unlike the time
            // gachaboxes above.
            gachaboxDictionary = new Dictionary<GachaboxType, Gachabox>();
            gachaboxDictionary.Add(GachaboxType.NormalPet, new Gachabox(GetGachabox(LuckDrawConfigHelper.PetType.NormalPet),
                GetGachabox(LuckDrawConfigHelper.PetType.SpecialNormalPet), GetGachaboxConfig(GachaboxType.NormalPet)));
            gachaboxDictionary.Add(GachaboxType.AdvancePet, new Gachabox(GetGachabox(LuckDrawConfigHelper.PetType.AdvancePet),
                GetGachabox(LuckDrawConfigHelper.PetType.SpecialAdvancePet), GetGachaboxConfig(GachaboxType.AdvancePet)));
            // TutorialPet passes the same TutorialPet pool as both the normal and the special
            // list.
            gachaboxDictionary.Add(GachaboxType.TutorialPet, new Gachabox(GetGachabox(LuckDrawConfigHelper.PetType.TutorialPet),
            GetGachabox(LuckDrawConfigHelper.PetType.TutorialPet), GetGachaboxConfig(GachaboxType.TutorialPet)));

            #region KPI

            // KPI configs come from ClientDataLoader and are keyed by Type, so each KPIType may
            // appear only once.
            List<KPIConfig> kpiConfigList = ClientDataLoader.Instance.LoadKPI();

            kpiConfigDictionary = new Dictionary<KPIType, KPIConfig>();
            foreach (KPIConfig config in kpiConfigList)
            {
                kpiConfigDictionary.Add(config.Type, config);
            }
            #endregion

            // Only the StarMissions list of this container is used below; the other mission tables
            // come from the config helpers.
            MissionContainer missionData = dm.Load<MissionContainer>("Common/MissionData");

            dailyMissionDataDictionary = new Dictionary<int, DailyMissionData>();
            // This list is built once and reused both for the ID table here and for the
            // MissionType grouping below, so both tables share the same objects.
            List<DailyMissionData> dailyMission = GetDailyMissionData(DailyTaskConfigHelper.Type.DailyMissions);
            foreach (DailyMissionData data in dailyMission)
            {
                dailyMissionDataDictionary.Add(data.MissionID, data);
            }

            achievementMissionDataDictionary = new Dictionary<int, AchievementMissionData>();
            List<AchievementMissionData> achievementMission = GetAchievementMissionData();
            foreach (AchievementMissionData data in achievementMission)
            {
                achievementMissionDataDictionary.Add(data.MissionID, data);
            }

            // Reward keys are the part of each source ItemID before the first slash, as split in
            // GetAchievementRewardData.
            achievementRewardDictionary = new Dictionary<string, AchievementRewardData>();
            List<AchievementRewardData> achievementReward = GetAchievementRewardData();
            foreach (AchievementRewardData data in achievementReward)
            {
                achievementRewardDictionary.Add(data.ItemID, data);
            }


            // A list is created the first time a MissionType appears, then each mission is
            // appended. For example, missions m1(type A), m2(type B), m3(type A) give A: [m1, m3]
            // and B: [m2].
            dailyMissionGroupDictionary = new Dictionary<DailyMissionType, List<DailyMissionData>>();
            foreach (DailyMissionData dailyMissionData in dailyMission)
            {
                if (!dailyMissionGroupDictionary.ContainsKey(dailyMissionData.MissionType))
                {
                    List<DailyMissionData> list = new List<DailyMissionData>();
                    dailyMissionGroupDictionary.Add(dailyMissionData.MissionType, list);
                }
                dailyMissionGroupDictionary[dailyMissionData.MissionType].Add(dailyMissionData);
            }

            // Star missions are keyed by MissionID straight from the MissionData container.
            starMissionDataDictionary = new Dictionary<int, StarMissionData>();
            foreach (StarMissionData data in missionData.StarMissions)
            {
                starMissionDataDictionary.Add(data.MissionID, data);
            }

            // Activity missions come from the ActivityMissions set of DailyTaskConfigHelper,
            // converted by GetActivityMissionData.
            activityMissionDataDictionary = new Dictionary<int, ActivityMissionData>();
            List<ActivityMissionData> activityMission = GetActivityMissionData();
            foreach (ActivityMissionData dailyMissionData in activityMission)
            {
                activityMissionDataDictionary.Add(dailyMissionData.MissionID, dailyMissionData);
            }

            // Daily rewards are keyed by Day, so each day number may appear only once.
            List<DailyRewardData> dailyRewardList = DataLoader.Instance.LoadDailyRewards();

            dailyRewardDataDictionary = new Dictionary<int, DailyRewardData>();
            foreach (DailyRewardData data in dailyRewardList)
            {
                dailyRewardDataDictionary.Add(data.Day, data);
            }
            // Enumerable.Max throws InvalidOperationException when the reward list is empty, which
            // stops LoadData here.
            maxDailyRewardDays = dailyRewardDataDictionary.Keys.Max();

            List<VipData> vipList = DataLoader.Instance.LoadVIP();

            vipDataDictionary = new Dictionary<int, VipData>();
            foreach (VipData data in vipList)
            {
                vipDataDictionary.Add(data.VipLevel, data);
            }

            #region 關卡

            // Levels, chapter stars and chapters come from separate loaders; the challenge list is
            // kept as a list.
            List<LevelData> levelList = DataLoader.Instance.LoadLevelsData();
            List<LevelChapterStarItemData> levelChapterStarList = DataLoader.Instance.LoadLevelChapterStar();

            levelChapterDataDictionary = new Dictionary<int, LevelChapterData>();
            levelDataDictionary = new Dictionary<int, LevelData>();
            levelChapterStarItemDataDictionary = new Dictionary<int, LevelChapterStarItemData>();
            levelConfigData = DataLoader.Instance.LoadLevelChallenge();

            List<LevelChapterData> levelChapterList = DataLoader.Instance.LoadLevelChapter();
            foreach (LevelChapterData data in levelChapterList)
            {
                // Chapters are keyed by ChapterID, which GetLevelChapterData receives as its
                // levelID parameter.
                levelChapterDataDictionary.Add(data.ChapterID, data);
            }
            foreach (LevelData json in levelList)
            {
                levelDataDictionary.Add(json.LevelID, json);
            }
            foreach (LevelChapterStarItemData data in levelChapterStarList)
            {
                // Chapter star rows are keyed by MissionID rather than a chapter or level ID.
                levelChapterStarItemDataDictionary.Add(data.MissionID, data);
            }
            #endregion

            // Feature unlock missions come from the FeatureUnlockData container's UnlockMissions,
            // keyed by MissionID.
            FeatureUnlockContainer featureUnlockMissionData = DataManager.Instance.Load<FeatureUnlockContainer>("Common/FeatureUnlockData");
            featureUnlockMissionDataDictionary = new Dictionary<int, FeatureUnlockMissionData>();
            foreach (FeatureUnlockMissionData data in featureUnlockMissionData.UnlockMissions)
            {
                featureUnlockMissionDataDictionary.Add(data.MissionID, data);
            }

            List<HeartItemData> heartItemList = DataLoader.Instance.LoadHeart();
            heartItemDataDictionary = new Dictionary<string, HeartItemData>();
            foreach (HeartItemData data in heartItemList)
            {
                heartItemDataDictionary.Add(data.ItemID, data);
            }

            List<ProductData> productItemList = DataLoader.Instance.LoadProduct();
            productDataDictionary = new Dictionary<string, ProductData>();
            foreach (ProductData data in productItemList)
            {
                // The key is productID converted to text, so GetProductData must receive the same
                // string form.
                productDataDictionary.Add(data.productID.ToString(), data);
            }

            // Group rows are keyed by their Group value and mission rows by their string
            // MissionID. Reward rows are indexed further down into ladderGroupRewardDictionary.
            List<LadderGroupData> ladderGroupDataList = DataLoader.Instance.LoadGroup();
            List<LadderRewardData> ladderRewardDataList = DataLoader.Instance.LoadGroupReward();
            List<LadderMissionData> ladderMissionDataList = DataLoader.Instance.LoadGroupMission();
            ladderGroupDataDictionary = new Dictionary<LadderTournamentGroup, LadderGroupData>();
            ladderMissionDataDictionary = new Dictionary<string, LadderMissionData>();
            foreach (LadderGroupData data in ladderGroupDataList)
            {
                ladderGroupDataDictionary.Add(data.Group, data);
            }
            foreach (LadderMissionData data in ladderMissionDataList)
            {
                ladderMissionDataDictionary.Add(data.MissionID, data);
            }

            // From here, guarded blocks build only when the field is still null. A repeated Init
            // keeps the first tutorial item, skill, hint text, avatar and name data while the
            // unguarded tables are rebuilt.
            if (tutorialItemDictionary == null)
            {
                tutorialItemDictionary = ClientDataLoader.Instance.LoadTutorialItem();
            }

            // Tutorial missions are not guarded and are rebuilt on every load, keyed by MissionID.
            tutorialMissionDic = new Dictionary<int, TutorialMissionData>();
            List<TutorialMissionData> tutorialMissionDataList = ClientDataLoader.Instance.LoadTutorialMission();
            foreach (TutorialMissionData mData in tutorialMissionDataList)
            {
                tutorialMissionDic.Add(mData.MissionID, mData);
            }

            // This container supplies only the PassivitySkillItems used for
            // suitSkillItemDataDictionary.
            SkillItemContainer test2 = dm.Load<SkillItemContainer>("Common/SkillItemData");
            // The loader runs on every Init, even when the guard below skips building the table
            // from its result.
            List<ActiveSkillItemData> actorSkillLevelUpProperty = DataLoader.Instance.LoadActorSkillLevel();

            if (activeSkillItemDataDictionary == null)
            {
                activeSkillItemDataDictionary = new Dictionary<string, ActiveSkillItemData>();
                foreach (ActiveSkillItemData data in actorSkillLevelUpProperty)
                {
                    activeSkillItemDataDictionary.Add(data.ItemID, data);
                }
            }


            //被動技能資料
            if (suitSkillItemDataDictionary == null)
            {
                suitSkillItemDataDictionary = new Dictionary<string, PassivitySkillItemData>();
                foreach (PassivitySkillItemData data in test2.PassivitySkillItems)
                {
                    suitSkillItemDataDictionary.Add(data.ItemID, data);
                }
            }

            List<PetSkillData> petSkillLevelUpProperty = DataLoader.Instance.LoadPetSkillLevel();

            if (petSkillItemDataDictionary == null)
            {
                petSkillItemDataDictionary = new Dictionary<string, PetSkillData>();
                foreach (PetSkillData data in petSkillLevelUpProperty)
                {
                    // Pet skills use SkillID as their key, which is what GetPetSkillData looks up.
                    petSkillItemDataDictionary.Add(data.SkillID, data);
                }
            }

            List<ActiveSkillInfoItemData> actorSkillInfoProperty = ClientDataLoader.Instance.LoadActorSkill();

            if (activeSkillInfoDataDictionary == null)
            {
                activeSkillInfoDataDictionary = new Dictionary<SkillType, ActiveSkillInfoItemData>();
                foreach (ActiveSkillInfoItemData data in actorSkillInfoProperty)
                {
                    // Active skill info is keyed by SkillType, so each skill type maps to one info
                    // row.
                    activeSkillInfoDataDictionary.Add(data.SkillType, data);
                }
            }


            List<AbilitySkillInfoItemData> testProperty = ClientDataLoader.Instance.LoadAbilitySkill();

            if (abilitySkillInfoDataDictionary == null)
            {
                abilitySkillInfoDataDictionary = new Dictionary<ModifyDataType, AbilitySkillInfoItemData>();
                foreach (AbilitySkillInfoItemData data in testProperty)
                {
                    // Ability rows are keyed by their SkillType field, typed as ModifyDataType.
                    abilitySkillInfoDataDictionary.Add(data.SkillType, data);
                }
            }

            if (hintTextItemDataDictionary == null)
            {
                // All thirteen hint dictionaries come from one container in one block, guarded
                // only by hintTextItemDataDictionary. If that field is already set, none of the
                // others are reassigned.
                HintTextItemContainer hintTextItemContainer = dm.Load<HintTextItemContainer>("Client/HintTextItemData");
                hintTextItemDataDictionary = hintTextItemContainer.HintTextItems;
                inventoryResultHintItemDictionary = hintTextItemContainer.InventoryResultHintItems;
                purchaseResultHintItemDictionary = hintTextItemContainer.PurchaseResultHintItems;
                dailyRewardResultHintItemDictionary = hintTextItemContainer.DailyRewardResultHintItems;
                gachaboxResultHintDictionary = hintTextItemContainer.GachaboxResultHintItems;
                heartResultHintDictionary = hintTextItemContainer.HeartResultHintItems;
                selectionResultHintDictionary = hintTextItemContainer.SelectionResultHintItems;
                missionResultHintDictionary = hintTextItemContainer.MissionResultHintItems;
                levelResultHintDictionary = hintTextItemContainer.LevelResultHintItems;
                rankResultDictionary = hintTextItemContainer.RankResultHintItems;
                accountResultDictionary = hintTextItemContainer.AccountResultHintItems;
                friendResultDictionary = hintTextItemContainer.FriendResultItems;
                PlatformTypeDictonary = hintTextItemContainer.PlatformTypeItems;
            }

            if (playerAvaterItemList == null)
            {
                playerAvaterItemList = dm.Load<PlayerAvaterItemContainer>("Client/PlayerAvaterItemData").AvaterItems;
            }

            if (playerNameItems == null)
            {
                playerNameItems = dm.Load<PlayerNameItemContainer>("Client/PlayerNameItemData");
            }

            // Reward rows are keyed by RewardID and reloaded through their own LoadGroupReward
            // call.
            ladderGroupRewardDictionary = new Dictionary<string, LadderRewardData>();
            List<LadderRewardData> ladderGroupRewardList = DataLoader.Instance.LoadGroupReward();
            foreach (LadderRewardData data in ladderGroupRewardList)
            {
                ladderGroupRewardDictionary.Add(data.RewardID, data);
            }

            // The attack table is taken from the loader without re-indexing.
            attackDataDictionary = ClientDataLoader.Instance.LoadAttack();

            List<FreePopUpData> freeStarRewardList = ClientDataLoader.Instance.LoadFreeStarReward();

            freePopUpDataDictionary = new Dictionary<int, FreePopUpData>();
            foreach (FreePopUpData data in freeStarRewardList)
            {
                // Popup rows are keyed by StarNumber. RandomGetPopUpData only ever asks for keys 1
                // to 3.
                freePopUpDataDictionary.Add(data.StarNumber, data);
            }
            List<CKGamePersonal> CKGamePersonal = ClientDataLoader.Instance.LoadDefaultGameData();
            // Only the first default game row is kept; an empty list leaves defaultGamePersonal
            // null.
            defaultGamePersonal = CKGamePersonal.FirstOrDefault();

            AdvertisementContainer advertisementData = dm.Load<AdvertisementContainer>("Common/AdvertisementData");
            advertisementItemDictionary = new Dictionary<string, AdvertisementItem>();
            advertisementItemCategoryDictionary = new Dictionary<AdCategory, AdvertisementItem>();
            // Taken before the loop; an empty RemoveAdsItems list gives null.
            removeAdsTargetItem = advertisementData.RemoveAdsItems.FirstOrDefault();
            foreach (AdvertisementItem item in advertisementData.AdvertisementItems)
            {
                advertisementItemDictionary.Add(item.ItemID, item);
                // Each Category may appear only once across AdvertisementItems; a second item with
                // the same Category throws here.
                advertisementItemCategoryDictionary.Add(item.Category, item);
            }
        }

        #endregion

        #region 道具接口

        /// <summary>
        /// Shared lookup pattern: on a miss, TryGetValue leaves value null, and the miss is logged
        /// as a warning and null is returned, so callers must check the result. A null itemID
        /// throws ArgumentNullException from the dictionary.
        /// </summary>
        public CurrencyItemData GetCurrencyItemData(string itemID)
        {
            CurrencyItemData value;
            if (!currencyItemDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }

        public WeaponItemData GetWeaponItemData(string itemID)
        {
            WeaponItemData value;
            if (!WeaponItemDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }

        public PackageItemData GetPackageItemData(string itemID)
        {
            PackageItemData value;
            if (!packageItemDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }

        /// <summary>
        /// Scans every package for the first with a matching ItemCategory, so the cost grows with
        /// the table size. With several packages in one category, the result follows the
        /// dictionary's enumeration order.
        /// </summary>
        public PackageItemData GetPackageItemData(PackageCategoryFlag category)
        {
            PackageItemData value = packageItemDataDictionary.Values.FirstOrDefault(x => x.ItemCategory == category);
            if (value == null)
            {
                logger.Warn("Invalid PackageCategoryFlag {0}", category);
            }
            return value;
        }

        public FeatureUnlockItemData GetFeatureUnlockItemData(string itemID)
        {
            FeatureUnlockItemData value;
            if (!featureUnlockItemDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }

        public FragmentItemData GetFragmentItemData(string itemID)
        {
            FragmentItemData value;
            if (!fragmentItemDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }

        /// <summary>
        /// Unlike the other item lookups, a miss here is logged at error level rather than as a
        /// warning.
        /// </summary>
        public CollectWayItemData GetCollectWayItemData(string itemID)
        {
            CollectWayItemData value;
            if (!collectWayItemDictionary.TryGetValue(itemID, out value))
            {
                logger.Error("Invalid itemID {0}", itemID);
            }
            return value;
        }

        public PowerUpItemData GetPowerUpItemData(string itemID)
        {
            PowerUpItemData value;
            if (!powerUpItemDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }

        public PickUpItemData GetPickUpItemData(string itemID)
        {
            PickUpItemData value;
            if (!pickUpItemDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }

        public PickUpItemUpgradeData GetPickUpItemUpgradeData(string itemID)
        {
            PickUpItemUpgradeData value;
            if (!pickUpItemUpgradeDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }

        public IAPData GetIAPData(string iapID)
        {
            IAPData data;
            if (!iapDataDictionary.TryGetValue(iapID, out data))
            {
                logger.Warn("Invalid IAP ID {0}", iapID);
            }
            return data;
        }

        /// <summary>
        /// Looks up by the int key of the table returned by LoadShop.
        /// </summary>
        public ShopItemData GetShopItemData(int id)
        {
            ShopItemData data;
            if (!shopItemDataDictionary.TryGetValue(id, out data))
            {
                logger.Warn("Invalid ShopItem ID {0}", id);
            }
            return data;
        }

        /// <summary>
        /// Compares each shop item's ItemRef.ItemID with the flag's name text, so the ID must equal
        /// that enum name exactly. It returns the first match, or null without logging.
        /// </summary>
        public ShopItemData GetShopItemData(PackageCategoryFlag flag)
        {
            foreach (var item in shopItemDataDictionary)
            {
                if (item.Value.ItemRef.ItemID == flag.ToString())
                    return item.Value;
            }
            return null;
        }

        public HeartItemData GetHeartItemData(string itemID)
        {
            HeartItemData data;
            if (!heartItemDataDictionary.TryGetValue(itemID, out data))
            {
                logger.Warn("Invalid HeartItem ID {0}", itemID);
            }
            return data;
        }

        public CharacterItemData GetCharacterItemData(string itemID)
        {
            CharacterItemData value;
            if (!characterItemDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }

        /// <summary>
        /// Reads the Character-keyed table built alongside the ItemID table, so both overloads
        /// return the same object for a given character.
        /// </summary>
        public CharacterItemData GetCharacterItemData(CharacterEnum type)
        {
            CharacterItemData value;
            if (!characterItemEnumDictionary.TryGetValue(type, out value))
            {
                logger.Warn("Invalid CharacterEnum {0}", type);
            }
            return value;
        }

        public CharacterItemUpgradeData GetCharacterItemUpgradeData(string itemID)
        {
            CharacterItemUpgradeData value;
            if (!characterItemUpgradeDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }

        public MechaItemData GetMechaItemData(string itemID)
        {
            MechaItemData value;
            if (!MechaItemDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }

        public MechaItemUpgradeData GetMechaItemUpgradeData(string itemID)
        {
            MechaItemUpgradeData value;
            if (!MechaItemUpgradeDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }

        /// <summary>
        /// Reads the evolve rows stored in MechaItemStarUpgradeDataDictionary.
        /// </summary>
        public MechaEvolveUpgradeData GetMechaEvolveUpgradeData(string itemID)
        {
            MechaEvolveUpgradeData value;
            if (!MechaItemStarUpgradeDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }

        /// <summary>
        /// Despite its name, this returns the rune row itself from MechaRunesDataDictionary.
        /// </summary>
        public MechaRunesData GetMechaRunesUpgradeData(string itemID)
        {
            MechaRunesData value;
            if (!MechaRunesDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }
        /// <summary>
        /// Looks up by ItemRefID; the string overload below looks up the same objects by ItemID.
        /// </summary>
        public MechaProductData GetMechaProductData(int itemID)
        {
            MechaProductData value;
            if (!MechaProductDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        } 

        public MechaProductData GetMechaProductData(string itemID)
        {
            MechaProductData value;
            if (!MechaProductItemIDDic.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        } 

        public PetItemData GetPetItemData(string itemID)
        {
            PetItemData value;
            if (!petItemDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }

        public PetItemUpgradeData GetPetItemUpgradeData(string itemID)
        {
            PetItemUpgradeData value;
            if (!petItemUpgradeDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }

        public PetItemStarUpgradeData GetPetItemStarUpgradeData(string itemID)
        {
            PetItemStarUpgradeData value;
            if (!petItemStarUpgradeDataDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }

        /// <summary>
        /// This public overload reads the built gachaboxDictionary. The private overload taking a
        /// PetType builds entry lists during loading instead.
        /// </summary>
        public Gachabox GetGachabox(GachaboxType type)
        {
            Gachabox value;
            if (!gachaboxDictionary.TryGetValue(type, out value))
            {
                logger.Warn("Invalid GachaboxType {0}", type);
            }
            return value;
        }

        #endregion

        #region 主線任務


        public StorylineMissionData GetStorylineMissionData(int missionID)
        {
            StorylineMissionData data;
            if (!storylineMissionDataDictionary.TryGetValue(missionID, out data))
            {
                logger.Warn("Invalid mission ID {0}", missionID);
            }
            return data;
        }

        #endregion

        #region 日常任務

        /// <summary>
        /// Public lookup by ID; the private overload taking a DailyTaskConfigHelper.Type builds the
        /// list during loading.
        /// </summary>
        public DailyMissionData GetDailyMissionData(int missionID)
        {
            DailyMissionData data;
            if (!dailyMissionDataDictionary.TryGetValue(missionID, out data))
            {
                logger.Warn("Invalid mission ID {0}", missionID);
            }
            return data;
        }

        /// <summary>
        /// Public lookup by ID; the parameterless private overload builds the list from
        /// ConfigLoader during loading.
        /// </summary>
        public AchievementMissionData GetAchievementMissionData(int missionID)
        {
            AchievementMissionData data;
            if (!achievementMissionDataDictionary.TryGetValue(missionID, out data))
            {
                logger.Warn("Invalid mission ID {0}", missionID);
            }
            return data;
        }

        /// <summary>
        /// itemID must be the part of the source ID before the slash, because that part is the key.
        /// </summary>
        public AchievementRewardData GetAchievementRewardData(string itemID)
        {
            AchievementRewardData data;
            if (!achievementRewardDictionary.TryGetValue(itemID, out data))
            {
                logger.Warn("Invalid mission ID {0}", itemID);
            }
            return data;
        }

        /// <summary>
        /// Star missions come from the MissionData container rather than the config helpers.
        /// </summary>
        public StarMissionData GetStarMissionData(int missionID)
        {
            StarMissionData data;
            if (!starMissionDataDictionary.TryGetValue(missionID, out data))
            {
                logger.Warn("Invalid mission ID {0}", missionID);
            }
            return data;
        }

        public ActivityMissionData GetActivityMissionData(int missionID)
        {
            ActivityMissionData data;
            if (!activityMissionDataDictionary.TryGetValue(missionID, out data))
            {
                logger.Warn("Invalid mission ID {0}", missionID);
            }
            return data;
        }

        #endregion

        #region VIP

        /// <summary>
        /// level must match a row's VipLevel value; a missing level returns null.
        /// </summary>
        public VipData GetVipData(int level)
        {
            VipData data;
            if (!vipDataDictionary.TryGetValue(level, out data))
            {
                logger.Warn("Invalid level ID {0}", level);
            }
            return data;
        }
        #endregion

        #region KPI

        /// <summary>
        /// Same table and result as GetKPIConfigData; only the log text differs.
        /// </summary>
        public KPIConfig GetKPIConfig(KPIType type)
        {
            KPIConfig value;
            if (!kpiConfigDictionary.TryGetValue(type, out value))
            {
                logger.Warn("Invalid kpi type {0}", type);
            }
            return value;
        }

        #endregion

        #region 關卡

        /// <summary>
        /// The argument is matched against ChapterID keys, not level IDs.
        /// </summary>
        public LevelChapterData GetLevelChapterData(int levelID)
        {
            LevelChapterData data;
            if (!levelChapterDataDictionary.TryGetValue(levelID, out data))
            {
                logger.Warn("Invalid level ID {0}", levelID);
            }
            return data;
        }

        /// <summary>
        /// Same lookup as GetLeveData, except that this one logs through logger.
        /// </summary>
        public LevelData GetLevelData(int levelID)
        {
            LevelData data;
            if (!levelDataDictionary.TryGetValue(levelID, out data))
            {
                logger.Warn("Invalid level ID {0}", levelID);
            }
            return data;
        }

        /// <summary>
        /// Keys are chapter star MissionIDs, although the miss message mentions a level ID.
        /// </summary>
        public LevelChapterStarItemData GetLevelChapterStarItemData(int itemID)
        {
            LevelChapterStarItemData data;
            if (!levelChapterStarItemDataDictionary.TryGetValue(itemID, out data))
            {
                logger.Warn("Invalid level ID {0}", itemID);
            }
            return data;
        }
        #endregion

        #region 逐日簽到

        /// <summary>
        /// day must be one of the loaded Day values; maxDailyRewardDays gives the largest of them.
        /// </summary>
        public DailyRewardData GetDailyRewardData(int day)
        {
            DailyRewardData data;
            if (!dailyRewardDataDictionary.TryGetValue(day, out data))
            {
                logger.Warn("Invalid day {0}", day);
            }
            return data;
        }

        #endregion

        #region FeatureUnlock

        /// <summary>
        /// Reads the table filled from the FeatureUnlockData container.
        /// </summary>
        public FeatureUnlockMissionData GetFeatureUnlockMissionData(int missionID)
        {
            FeatureUnlockMissionData data;
            if (!featureUnlockMissionDataDictionary.TryGetValue(missionID, out data))
            {
                logger.Warn("Invalid missionID {0}", missionID);
            }
            return data;
        }

        #endregion

        #region Special item

        public SpecialItemData GetSpecialItemData(string itemID)
        {
            SpecialItemData data;
            if (!specialItemDataDictionary.TryGetValue(itemID, out data))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return data;
        }

        /// <summary>
        /// Revive items use an int key, unlike the string-keyed item tables.
        /// </summary>
        public ReviveItemData GetReviveItemData(int itemID)
        {
            ReviveItemData data;
            if (!reviveItemDataDictionary.TryGetValue(itemID, out data))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return data;
        }

        #endregion

        #region Product item

        /// <summary>
        /// Expects the string form of the numeric productID used as the key in LoadData.
        /// </summary>
        public ProductData GetProductData(string productID)
        {
            ProductData data;
            if (!productDataDictionary.TryGetValue(productID, out data))
            {
                logger.Warn("Invalid product ID {0}", productID);
            }
            return data;
        }

        #endregion

        #region 教學資料

        /// <summary>
        /// Reads tutorialMissionDic, which is rebuilt on every load.
        /// </summary>
        public TutorialMissionData GetTutorialData(int missionID)
        {
            TutorialMissionData data;
            if (!tutorialMissionDic.TryGetValue(missionID, out data))
            {
                logger.Warn("Invalid missionID {0}", missionID);
            }
            return data;
        }
        #endregion

        #region 抽盒相關
        /// <summary>
        /// Returns only the Config part of the stored TimeGachabox, with an early null return when
        /// the type is absent.
        /// </summary>
        public TimeGachaboxConfig GetTimeGachaboxConfig(TimeGachaboxType type)
        {
            TimeGachabox value;
            if (!timeGachaboxDictionary.TryGetValue(type, out value))
            {
                logger.Warn("Invalid Time Gachabox Type {0}", type);
                return null;
            }
            return value.Config;
        }

        /// <summary>
        /// Returns the whole TimeGachabox; null and a warning when the type is absent.
        /// </summary>
        public TimeGachabox GetTimeGachabox(TimeGachaboxType type)
        {
            TimeGachabox value;
            if (!timeGachaboxDictionary.TryGetValue(type, out value))
            {
                logger.Warn("Invalid Time Gachabox Type {0}", type);
            }
            return value;
        }
        #endregion

        #region KPI相關
        /// <summary>
        /// Identical lookup to GetKPIConfig, with a different warning text.
        /// </summary>
        public KPIConfig GetKPIConfigData(KPIType type)
        {
            KPIConfig value;
            if (!kpiConfigDictionary.TryGetValue(type, out value))
            {
                logger.Warn("Invalid type: {0}", type);
            }
            return value;
        }

        #endregion

        #region  HintText
        /// <summary>
        /// Static helper that returns the hint row's ItemText, or an empty string instead of null
        /// when the ID is unknown, so its result can go into UI text directly.
        /// </summary>
        public static string GetHintText(string itemID)
        {
            var instance = GameDataSet.Instance;
            if (instance == null)
                return string.Empty;

            HintTextItemData outData = null;
            if (!instance.hintTextItemDataDictionary.TryGetValue(itemID, out outData))
            {
                logger.Warn("HintText {0} is not exist.", itemID);
                return string.Empty;
            }

            return outData.ItemText;
        }

        /// <summary>
        /// The skill lookups log through UnityEngine.Debug directly rather than through logger, but
        /// still return null on a miss.
        /// </summary>
        public ActiveSkillItemData GetActiveSkillItemData(string itemID)
        {
            ActiveSkillItemData value;
            if (!activeSkillItemDataDictionary.TryGetValue(itemID, out value))
            {
                Debug.LogWarningFormat("Invalid itemID {0}", itemID);
            }
            return value;
        }

        public PassivitySkillItemData GetSuitSkillItemData(string itemID)
        {
            PassivitySkillItemData value;
            if (!suitSkillItemDataDictionary.TryGetValue(itemID, out value))
            {
                Debug.LogWarningFormat("Invalid itemID {0}", itemID);
            }
            return value;
        }

        /// <summary>
        /// value starts as null and stays null on a miss, which is then returned.
        /// </summary>
        public ActiveSkillInfoItemData GetActiveSkillInfoItemData(SkillType type)
        {
            ActiveSkillInfoItemData value = null;
            if (!activeSkillInfoDataDictionary.TryGetValue(type, out value))
            {
                Debug.LogWarningFormat("Invalid SkillType {0}", type);
            }
            return value;
        }

        public AbilitySkillInfoItemData GetAbilitySkillInfoItemData(ModifyDataType type)
        {
            AbilitySkillInfoItemData value = null;
            if (!abilitySkillInfoDataDictionary.TryGetValue(type, out value))
            {
                Debug.LogWarningFormat("Invalid ModifyDataType {0}", type);
            }
            return value;
        }

        #endregion

        #region 提示文字

        /// <summary>
        /// Looks up twice, ContainsKey then the indexer, and falls back to the enum's name. For
        /// example, an InventoryResult value with no hint row returns its own name as text. The
        /// same pattern applies to every result-hint method below.
        /// </summary>
        public string GetInventoryResultHintText(InventoryResult result)
        {
            if (inventoryResultHintItemDictionary.ContainsKey(result))
                return inventoryResultHintItemDictionary[result].ItemText;

            return result.ToString();
        }

        public string GetPurchaseResultHintText(PurchaseResult result)
        {
            if (purchaseResultHintItemDictionary.ContainsKey(result))
                return purchaseResultHintItemDictionary[result].ItemText;

            return result.ToString();
        }

        public string GetDailyRewardResultHintText(DailyRewardResult result)
        {
            if (dailyRewardResultHintItemDictionary.ContainsKey(result))
                return dailyRewardResultHintItemDictionary[result].ItemText;

            return result.ToString();
        }

        public string GetGachaboxResultHintText(GachaboxResult result)
        {
            if (gachaboxResultHintDictionary.ContainsKey(result))
                return gachaboxResultHintDictionary[result].ItemText;

            return result.ToString();
        }

        public string GetHeartResultHintText(HeartResult result)
        {
            if (heartResultHintDictionary.ContainsKey(result))
                return heartResultHintDictionary[result].ItemText;

            return result.ToString();
        }

        public string GetSelectionResultHintText(SelectionResult result)
        {
            if (selectionResultHintDictionary.ContainsKey(result))
                return selectionResultHintDictionary[result].ItemText;

            return result.ToString();
        }

        public string GetMissionResultHintText(MissionResult result)
        {
            if (missionResultHintDictionary.ContainsKey(result))
                return missionResultHintDictionary[result].ItemText;

            return result.ToString();
        }

        public string GetLevelResultHintText(LevelResult result)
        {
            if (levelResultHintDictionary.ContainsKey(result))
                return levelResultHintDictionary[result].ItemText;

            return result.ToString();
        }

        public string GetRankResultHintText(RankResult result)
        {
            if (rankResultDictionary.ContainsKey(result))
                return rankResultDictionary[result].ItemText;

            return result.ToString();
        }

        public string GetAccountResultHintItems(AccountResult result)
        {
            if (accountResultDictionary.ContainsKey(result))
                return accountResultDictionary[result].ItemText;

            return result.ToString();
        }

        public string GetFriendResultHintItems(FriendResult result)
        {
            if (friendResultDictionary.ContainsKey(result))
                return friendResultDictionary[result].ItemText;

            return result.ToString();
        }

        /// <summary>
        /// Falls back to the PlatformType name when no hint row exists.
        /// </summary>
        public string GetPlatformTypeItems(Gravity.Platform.PlatformType result)
        {
            if (PlatformTypeDictonary.ContainsKey(result))
                return PlatformTypeDictonary[result].ItemText;

            return result.ToString();
        }
        #endregion

        #region 天梯相關
        /// <summary>
        /// Checks with ContainsKey and returns null after a Debug.Log message when the ID is
        /// missing.
        /// </summary>
        public LadderRewardData GetLadderRewardData(string itemID)
        {
            if (!ladderGroupRewardDictionary.ContainsKey(itemID))
            {
                Debug.Log("Invalid item id " + itemID);
                return null;
            }

            return ladderGroupRewardDictionary[itemID];
        }

        /// <summary>
        /// Returns null silently for a group with no row, with no log at all.
        /// </summary>
        public LadderGroupData GetLadderGroupData(LadderTournamentGroup group)
        {
            if (!ladderGroupDataDictionary.ContainsKey(group))
            {
                return null;
            }

            return ladderGroupDataDictionary[group];
        }

        /// <summary>
        /// Same pattern as GetLadderRewardData, over the mission table.
        /// </summary>
        public LadderMissionData GetLadderMissionData(string itemID)
        {
            if (!ladderMissionDataDictionary.ContainsKey(itemID))
            {
                Debug.Log("Invalid item id " + itemID);
                return null;
            }

            return ladderMissionDataDictionary[itemID];
        }

        #endregion

        #region 攻擊目標類型數據
        /// <summary>
        /// Misses are logged at info level with Debug.LogFormat, not as warnings.
        /// </summary>
        public AttackData GetAttackData(string attackDataID)
        {
            AttackData value;
            if (!attackDataDictionary.TryGetValue(attackDataID, out value))
            {
                Debug.LogFormat("Invalid attack data ID {0}", attackDataID);
            }
            return value;
        }

        #endregion

        #region 寵物技能相關
        /// <summary>
        /// SkillID is the key used when building petSkillItemDataDictionary.
        /// </summary>
        public PetSkillData GetPetSkillData(string SkillID)
        {
            PetSkillData value;

            if (!petSkillItemDataDictionary.TryGetValue(SkillID, out value))
            {
                Debug.LogFormat("Invalid pet skill ID {0}", SkillID);
            }

            return value;
        }
        #endregion

        /// <summary>
        /// Same table as GetLevelData; a miss logs through Debug.LogWarningFormat instead of
        /// logger.
        /// </summary>
        public LevelData GetLeveData(int levelID)
        {
            LevelData value;

            if (!levelDataDictionary.TryGetValue(levelID, out value))
            {
                Debug.LogWarningFormat("Invalid levelID {0}", levelID);
            }

            return value;
        }

        /// <summary>
        /// Reads the same Day-keyed table as GetDailyRewardData, so itemID is a day number.
        /// </summary>
        public DailyRewardData GetDailyRewardItemData(int itemID)
        {
            DailyRewardData value;

            if (!dailyRewardDataDictionary.TryGetValue(itemID, out value))
            {
                Debug.LogWarningFormat("Invalid type {0}", itemID);
            }

            return value;
        }

        /// <summary>
        /// startNumber is matched against each popup row's StarNumber.
        /// </summary>
        public FreePopUpData GetFreePopUpData(int startNumber)
        {
            FreePopUpData value;

            if (!freePopUpDataDictionary.TryGetValue(startNumber, out value))
            {
                Debug.LogWarning("Invalid startNumber " + startNumber);
            }

            return value;
        }
        /// <summary>
        /// Picks a star count at random, fills itemData with that count's popup row (or null if
        /// missing), and returns the count cast to LevelStarNumber.
        /// </summary>
        public LevelStarNumber RandomGetPopUpData(out FreePopUpData itemData)
        {
            // The int overload of Random.Range excludes its upper bound, so randomStar is 1, 2 or
            // 3. For example, a roll of 2 looks up key 2 and returns (LevelStarNumber)2.
            int randomStar = UnityEngine.Random.Range(1, 4);
            if (!freePopUpDataDictionary.TryGetValue(randomStar, out itemData))
            {
                Debug.LogWarning("Invalid startNumber " + randomStar);
            }

            return (LevelStarNumber)randomStar;
        }

        #region AD

        /// <summary>
        /// Each category maps to one item, because LoadData's Add rejects a repeated Category.
        /// </summary>
        public AdvertisementItem GetAdvertisementItemData(AdCategory category)
        {
            AdvertisementItem value;
            if (!advertisementItemCategoryDictionary.TryGetValue(category, out value))
            {
                logger.Warn("Invalid AdCategory {0}", category);
            }
            return value;
        }

        /// <summary>
        /// Looks up the same AdvertisementItem objects by ItemID.
        /// </summary>
        public AdvertisementItem GetAdvertisementItemData(string itemID)
        {
            AdvertisementItem value;
            if (!advertisementItemDictionary.TryGetValue(itemID, out value))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return value;
        }
        #endregion
        #region Private

        /// <summary>
        /// Converts the LuckDrawConfigHelper rows of one draw type into TimeGachaboxEntry objects,
        /// one entry per row in source order.
        /// </summary>
        private List<TimeGachaboxEntry> GetConvertGachabox(LuckDrawConfigHelper.Type type)
        {
            List<TimeGachaboxEntry> list = new List<TimeGachaboxEntry>();

            var tmp = LuckDrawConfigHelper.Instance.Get(type);
            foreach (var item in tmp)
            {
                TimeGachaboxEntry data = new TimeGachaboxEntry();
                data.ItemID = item.ItemID;
                // Enum.Parse turns the ItemType text into the enum by name. Text that names no
                // ItemType member throws ArgumentException and stops LoadData.
                data.ItemType = (ItemType)(int)System.Enum.Parse(typeof(ItemType), item.ItemType);
                data.Weight = item.Weight;
                data.Amount = item.Amount;
                list.Add(data);
            }
            return list;
        }

        /// <summary>
        /// Builds a TimeGachaboxConfig from the LuckDrawInIHelper row for this draw type. This
        /// overload is chosen when LoadData passes a LuckDrawConfigHelper.Type.
        /// </summary>
        private TimeGachaboxConfig GetGachaboxConfig(LuckDrawConfigHelper.Type type)
        {
            var tmp = LuckDrawInIHelper.Instance.Get(type);
            TimeGachaboxConfig data = new TimeGachaboxConfig();
            data.type = (TimeGachaboxType)(int)System.Enum.Parse(typeof(TimeGachaboxType), tmp.Type);
            data.isCountDown = tmp.IsCountDown;
            // TimeSpan.Parse reads text such as "1.02:00:00" as 1 day and 2 hours; text it cannot
            // parse throws FormatException.
            data.countDown = System.TimeSpan.Parse(tmp.CountDown);
            // The float-priced unit payment is created only when its currency text is not empty;
            // otherwise unitPayment is left as the constructor set it.
            if (tmp.UnitPaymentCurrency != string.Empty)
            {
                data.unitPayment = new FloatPayment();
                data.unitPayment.Currency = (CurrencyType)(int)System.Enum.Parse(typeof(CurrencyType), tmp.UnitPaymentCurrency);
                data.unitPayment.Price = tmp.RatePrice;
            }
            // The same rule applies to the fixed payment, which takes Price rather than RatePrice.
            if (tmp.PaymentCurrency != string.Empty)
            {
                data.payment = new Payment();
                data.payment.Currency = (CurrencyType)(int)System.Enum.Parse(typeof(CurrencyType), tmp.PaymentCurrency);
                data.payment.Price = tmp.Price;
            }
            data.normalRandom = tmp.NormalRandom;
            data.specialRandom = tmp.SpecialRandom;
            return data;
        }

        /// <summary>
        /// Builds a pet GachaboxConfig from GachaboxConfigHelper. Unlike the time config, both
        /// payments and the fixed reward are always created.
        /// </summary>
        private GachaboxConfig GetGachaboxConfig(GachaboxType type)
        {
            GachaboxConfig data = new GachaboxConfig();
            var tmp = GachaboxConfigHelper.Instance.Get(type);

            data.Type = (GachaboxType)(int)System.Enum.Parse(typeof(GachaboxType), tmp.Type);

            data.OncePrice = new Payment();
            data.OncePrice.Currency = (CurrencyType)(int)System.Enum.Parse(typeof(CurrencyType), tmp.OncePrice_Currency);
            data.OncePrice.Price = tmp.OncePrice_Price;

            data.MultiplePrice = new Payment();
            data.MultiplePrice.Currency = (CurrencyType)(int)System.Enum.Parse(typeof(CurrencyType), tmp.MultiplePrice_Currency);
            data.MultiplePrice.Price = tmp.MultiplePrice_Price;

            data.MultipleCount = tmp.MultipleCount;
            data.SpecialCount = tmp.SpecialCount;
            // FreeInterval text goes through TimeSpan.Parse, so malformed text stops LoadData.
            data.FreeInterval = TimeSpan.Parse(tmp.FreeInterval);

            data.FixedReward = new Reward();
            data.FixedReward.ItemID = tmp.ItemID;
            data.FixedReward.ItemType = (ItemType)(int)System.Enum.Parse(typeof(ItemType), tmp.ItemType);
            data.FixedReward.Amount = tmp.Amount;
            return data;
        }

        /// <summary>
        /// Builds GachaboxEntry objects from one pool of pet gacha rows, one entry per row.
        /// </summary>
        private List<GachaboxEntry> GetGachabox(LuckDrawConfigHelper.PetType type)
        {
            List<GachaboxEntry> list = new List<GachaboxEntry>();

            var tmp = LuckDrawConfigHelper.Instance.Get(type);
            foreach (var item in tmp)
            {
                GachaboxEntry data = new GachaboxEntry();
                data.ItemID = item.ItemID;
                data.ItemType = (ItemType)(int)System.Enum.Parse(typeof(ItemType), item.ItemType);
                data.Weight = item.Weight;
                data.Amount = item.Amount;
                list.Add(data);
            }
            return list;
        }

        /// <summary>
        /// Converts daily task rows into DailyMissionData, parsing MissionType, Type and reward
        /// ItemType from their names. Each row yields exactly one Reward.
        /// </summary>
        private List<DailyMissionData> GetDailyMissionData(DailyTaskConfigHelper.Type type)
        {
            List<DailyMissionData> list = new List<DailyMissionData>();

            var tmp = DailyTaskConfigHelper.Instance.Get(type);
            foreach (var item in tmp)
            {
                DailyMissionData data = new DailyMissionData();
                data.MissionID = item.MissionID;
                data.MissionType = (DailyMissionType)(int)System.Enum.Parse(typeof(DailyMissionType), item.MissionType);
                data.Description = item.Description;
                data.Type = (KPIType)(int)System.Enum.Parse(typeof(KPIType), item.Type);
                data.TargetValue = item.TargetValue;
                data.ActivityScore = item.ActivityScore;

                // The Rewards list always holds a single reward, made from the row's Rewards_
                // columns.
                data.Rewards = new List<Reward>();
                Reward reward = new Reward();
                reward.ItemType = (ItemType)(int)System.Enum.Parse(typeof(ItemType), item.Rewards_ItemType);
                reward.ItemID = item.Rewards_ItemID;
                reward.Amount = item.Rewards_Count;
                data.Rewards.Add(reward);

                data.GotoWayItemID = item.GotoWayItemID;
                list.Add(data);
            }
            return list;
        }

        /// <summary>
        /// Builds achievement missions from ConfigLoader's AchievementMissions rows, splitting
        /// slash-separated columns into lists.
        /// </summary>
        private List<AchievementMissionData> GetAchievementMissionData()
        {
            List<AchievementMissionData> list = new List<AchievementMissionData>();

            var tmp = ConfigLoader.Config.AchievementMissions.Property;
            foreach (var item in tmp)
            {
                AchievementMissionData data = new AchievementMissionData();
                data.MissionID = item.MissionID;
                data.AchievmentName = item.AchievmentName;
                data.Description = item.Description;
                data.MaxLevel = item.MaxLevel;
                data.Type = (KPIType)(int)System.Enum.Parse(typeof(KPIType), item.Type);

                data.InitialValue = item.InitialValue;
                data.TargetValues = new ListDataColumn<long>();
                // The default target is cast to long to match the ListDataColumn<long> element
                // type.
                data.TargetValues.defaultValue = (long)item.TargetValues_defaultValue;
                data.TargetValues.rowStart = item.TargetValues_rowStart;
                data.TargetValues.valueList = new List<long>();
                // Each slash-separated part becomes one target: "10/50/100" gives [10, 50, 100].
                // An empty or non-numeric part throws FormatException from long.Parse.
                var tmp2 = item.TargetValues_valueList.Split('/');
                foreach (var item2 in tmp2)
                {
                    data.TargetValues.valueList.Add(long.Parse(item2));
                }

                data.RewardIDList = new List<string>();
                // Reward IDs are split the same way, kept as text, with one entry per
                // slash-separated part.
                var tmp3 = item.RewardIDList.Split('/');
                foreach (var item2 in tmp3)
                {
                    data.RewardIDList.Add(item2);
                }

                data.GotoWayItemID = item.GotoWayItemID;
                list.Add(data);
            }
            return list;
        }

        /// <summary>
        /// Each row's ItemID holds two slash-separated parts: the first becomes the table key and
        /// the second the rewarded item's ID. "A/B" gives key "A" and reward item "B".
        /// </summary>
        private List<AchievementRewardData> GetAchievementRewardData()
        {
            List<AchievementRewardData> list = new List<AchievementRewardData>();

            var tmp = LuckDrawConfigHelper.Instance.Get(LuckDrawConfigHelper.PetType.AchievementMissionRewards);
            foreach (var item in tmp)
            {
                AchievementRewardData data = new AchievementRewardData();
                // An ItemID without a slash leaves only IDs[0], so reading IDs[1] throws
                // IndexOutOfRangeException; parts after the second are ignored.
                var IDs = item.ItemID.Split('/');
                data.ItemID = IDs[0];
                data.RewardData = new Reward();
                data.RewardData.ItemType = (ItemType)(int)System.Enum.Parse(typeof(ItemType), item.ItemType);
                data.RewardData.ItemID = IDs[1];
                data.RewardData.Amount = item.Amount;

                list.Add(data);
            }
            return list;
        }

        /// <summary>
        /// Converts ActivityMissions rows into ActivityMissionData, each with one Reward built from
        /// its Rewards_ columns.
        /// </summary>
        private List<ActivityMissionData> GetActivityMissionData()
        {
            List<ActivityMissionData> list = new List<ActivityMissionData>();

            var tmp = DailyTaskConfigHelper.Instance.Get(DailyTaskConfigHelper.Type.ActivityMissions);
            foreach (var item in tmp)
            {
                ActivityMissionData data = new ActivityMissionData();
                data.MissionID = item.MissionID;
                data.Type = (KPIType)(int)System.Enum.Parse(typeof(KPIType), item.Type);
                data.TargetValue = item.TargetValue;

                data.Rewards = new List<Reward>();
                Reward reward = new Reward();
                reward.ItemType = (ItemType)(int)System.Enum.Parse(typeof(ItemType), item.Rewards_ItemType);
                reward.ItemID = item.Rewards_ItemID;
                reward.Amount = item.Rewards_Count;
                data.Rewards.Add(reward);

                list.Add(data);
            }
            return list;
        }


        #endregion

        /// <summary>
        /// Holder for the shared instance, so the instance is created on first access to Instance
        /// rather than when GameDataSet is first touched.
        /// </summary>
        class Nested
        {
            /// <summary>
            /// An explicit static constructor, even an empty one, stops the runtime from running
            /// the field initializer early, so construction waits for the first Instance read.
            /// </summary>
            static Nested()
            {
            }

            /// <summary>
            /// Created once by the runtime's type initialization, which runs a single time even
            /// when several threads reach it together.
            /// </summary>
            internal static readonly GameDataSet instance = new GameDataSet();
        }
    }
}
