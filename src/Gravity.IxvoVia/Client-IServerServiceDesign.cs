/*
 * Mirrors IServerService member for member, in the same order and with the same signatures. These
 * are void requests whose reply methods of matching name appear in IClientServiceDesign, for
 * example OpenGachabox with ReplyOpenGachabox.
 */
namespace Gravity.IxvoVia
{
    public interface IServerServiceDesign
    {
        void CreateAccount(string username, string password);
        void Login(string username, string password);
        void Logout();
        void SetUsername(string username);
        void SetUserIcon(string icon);
        void GetPlayerData();
        void GetInventoryData();
        void GetStateData();
        void BuyShopItem(int id);
        void UsePowerUpItem(string itemID, int amount);

        void UpgradePickUpItem(string itemID);

        /// <summary>
        /// Heart requests take no arguments except the amount for UseHeart and the uid for
        /// SendHeart. GetHeartRefillCountdown is answered by ReplyHeartRefillCountdown.
        /// </summary>
        void BuyHeart();
        void BuyHeartContainer();
        void UseHeart(int amount);
        void SendHeart(string uid);
        void GetHeartRefillCountdown();

        void SellItem(ItemType itemType, string itemID, int amount);
        void UpgradeItemLevel(ItemType itemType, string itemID);
        void UpgradeItemStarLevel(ItemType itemType, string itemID);

        void UpgradeMechaStarLevel(string itemID, bool isFinalUpgrade);

        void UpgradeRunesItem(string id, bool finalUpgrade);

        void BuyItem(ItemType itemType, string itemID, int payment);
        void SelectCharacter(string itemID);
        /// <summary>
        /// Pet selection and pet upgrade are separate requests, and UpgradePetLevel carries a
        /// PetFoodMessage.
        /// </summary>
        void SelectPet(string itemID);
        void UpgradePetLevel(string itemID, PetFoodMessage message);
        /// <summary>
        /// Equipment goes into a MechaSlot, so the request names both the item and the slot.
        /// </summary>
        void SelectEquipment(string itemID, MechaSlot slot);

        void SelectMecha(string id);

        void ExchangeItem(ItemType itemType, string itemID);

        /// <summary>
        /// Gachabox requests are keyed by GachaboxType, whereas the time and slot gachabox calls
        /// below take an int itemID.
        /// </summary>
        void OpenGachabox(GachaboxType gachaboxType);
        void OpenSequenceGachaBox(GachaboxType gachaboxType);
        void GetFreeGachaboxCountdown(GachaboxType gachaboxType);
        /// <summary>
        /// Mission claims take an int missionID. ClaimAllDailyMission takes none, and unlike the
        /// single claims its reply carries a RewardReplyMessage.
        /// </summary>
        void ClaimDailyMission(int missionID);
        void ClaimAllDailyMission();
        void ClaimArrestMission(int missionID);
        void ClaimStarMission(int missionID);
        void ClaimActivityMission(int missionID);
        void ClaimVipReward(int vipLevel);
        void ClaimLevelChapterStarTreasure(int treasureID);
        void StartStoryLevel(int levelID);
        /// <summary>
        /// Level ends send a message object rather than a level id, either a StoryLevelEndMessage
        /// or an EndlessLevelEndMessage.
        /// </summary>
        void EndStoryLevel(StoryLevelEndMessage message);
        void CrushStoryLevel(int levelID, int count);
        void ResetLevelChallengeCount(int levelID);
        void StartEndlessLevel();
        void EndEndlessLevel(EndlessLevelEndMessage message);
        void ClaimDailyReward();
        void ReviveCharacter();
        void GetLadderGroupUpState();
        void ClaimMailReward(int mailID);
        void ClaimLadderGroupUpReward();
        void RemoveItemNewFlag(ItemType itemType, string itemID);
        void Popup(PopupCondition condition, PackageCategoryFlag packageType, LevelStarNumber starNumber);
        void VerifyPopupItem(PackageCategoryFlag popUpItem);
        void ClaimPackageShopItem(int id);
        void StartTimeGachaboxCountdown(int itemID);
        void GetFreeSlotGachaboxCountDown(int itemID);
        void GetNormalSlotGachaboxCountDown(int itemID);
        void ClaimTimeGachabox(int itemID);
        void PayTimeGachabox(int itemID);
        void UnlockLevelChapter(int chapterID);
        void CancelBuyShopItem(int id);

        void SetTutorialState(int state);
        void GetTutorialState();
        /// <summary>
        /// Trigger tutorial state is a uint, while the plain tutorial state is an int.
        /// </summary>
        void SetTriggerTutorialState(uint triggerState);
        void GetTriggerTutorialState();

        void ViewAd(AdCategory category);

        void RedeemGift(string code);

        void FreeStartStoryLevel(int levelID);
    }
}
