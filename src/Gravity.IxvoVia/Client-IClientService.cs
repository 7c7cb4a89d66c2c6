/*
 * Client-side callbacks for the game service. Each IServerService request has a Reply method here
 * of matching or close name, carrying a result enum and, where needed, an id or reply message. The
 * Push methods deliver raw Lidgren NetBuffer data for player, inventory and state data. The Notify
 * methods have no request counterpart. The members and signatures match IClientServiceDesign one
 * for one.
 */
namespace Gravity.IxvoVia
{
    public interface IClientService
    {
        void NotifyError(ServerError error);
        void ReplyCreateAccount(AccountResult result, string uid);
        /// <summary>
        /// Only the login reply hands back a session string alongside the result; the CreateAccount
        /// reply carries the uid instead.
        /// </summary>
        void ReplyLogin(LoginResult result, string sessionId);
        void ReplyLogout(LoginResult result);
        void ReplySetUsername(AccountResult result);
        void ReplySetUserIcon(AccountResult result);
        /// <summary>
        /// Besides the InventoryResult, this echoes the shop item id given to BuyShopItem and adds
        /// an error string.
        /// </summary>
        void ReplyBuyShopItem(InventoryResult result, int id, string error);
        void ReplyUsePowerUpItem(InventoryResult result);

        /// <summary>
        /// Counterparts of GetPlayerData, GetInventoryData and GetStateData; each receives the
        /// buffer unparsed.
        /// </summary>
        void PushPlayerData(Lidgren.Network.NetBuffer buffer);
        void PushInventoryData(Lidgren.Network.NetBuffer buffer);
        void PushStateData(Lidgren.Network.NetBuffer buffer);

        void ReplyUpgradePickUpItem(InventoryResult result);
        void ReplyBuyHeart(HeartResult result);
        void ReplyBuyHeartContainer(HeartResult result);
        void ReplyUseHeart(HeartResult result);
        /// <summary>
        /// Answers GetHeartRefillCountdown with a flag and the remaining TimeSpan.
        /// NotifyHeartRefillDone below has no request of its own.
        /// </summary>
        void ReplyHeartRefillCountdown(bool result, System.TimeSpan timeSpan);
        void NotifyHeartRefillDone();

        void ReplyUpgradeItemLevel(InventoryResult result);
        void ReplyUpgradeItemStarLevel(InventoryResult result);
        void ReplyUpgradeMechaStarLevel(InventoryResult result);
        void ReplyUpgradeRunesItem(InventoryResult result);
        void ReplyBuyItem(InventoryResult result);
        void ReplySellItem(InventoryResult result);
        void ReplySelectCharacter(SelectionResult result);
        void ReplySelectPet(SelectionResult result);
        /// <summary>
        /// Answers UpgradePetLevel despite the different name, and uses InventoryResult rather than
        /// a pet-specific code.
        /// </summary>
        void ReplyUpgradePet(InventoryResult result);
        void ReplySelectWeapon(SelectionResult result);
        void ReplySelectEquipment(SelectionResult result);

        void ReplySelectMecha(SelectionResult result);

        void ReplyExchangeItem(InventoryResult result);

        /// <summary>
        /// Gachabox replies pair a GachaboxResult with a reply message. The slot countdown replies
        /// further down return a bool and a TimeSpan instead.
        /// </summary>
        void ReplyOpenGachabox(GachaboxResult result, GachaboxReplyMessage reply);
        void ReplyOpenSequenceGachaBox(GachaboxResult result, SequenceGachaBoxReplyMessage reply);
        void ReplyGetFreeGachaboxCountdown(GachaboxResult result, FreeGachaboxCountdownMessage reply);

        void ReplyClaimDailyMission(MissionResult result);
        void ReplyClaimAllDailyMission(MissionResult result, RewardReplyMessage reply);
        void ReplyClaimArrestMission(MissionResult result);
        void ReplyClaimStarMission(MissionResult result);
        void ReplyClaimActivityMission(MissionResult result);
        void ReplyClaimVipReward(MissionResult result);
        /// <summary>
        /// Echoes treasureID with the result. ReplyUnlockLevelChapter and ReplyRemoveItemNewFlag
        /// likewise echo the id they were asked about.
        /// </summary>
        void ReplyClaimLevelChapterStarTreasure(MissionResult result, int treasureID);
        void ReplyStartStoryLevel(LevelResult result);
        /// <summary>
        /// Story and endless level ends return a LevelResult plus a LevelEndReplyMessage;
        /// CrushStoryLevel gets its own CrushLevelReplyMessage.
        /// </summary>
        void ReplyEndStoryLevel(LevelResult result, LevelEndReplyMessage reply);
        void ReplyCrushStoryLevel(LevelResult result, CrushLevelReplyMessage reply);
        void ReplyResetLevelChallengeCount(LevelResult result);
        void ReplyStartEndlessLevel(LevelResult result);
        void ReplyEndEndlessLevel(LevelResult result, LevelEndReplyMessage reply);
        void ReplyClaimDailyReward(DailyRewardResult result, RewardReplyMessage reply);

        void ReplySetTutorialState(TutorialResult result, int state);
        void ReplyGetTutorialState(TutorialResult result, int state);

        /// <summary>
        /// Payment and fragment errors report the currency or fragment id and the amount involved,
        /// not a result enum.
        /// </summary>
        void NotifyPaymentError(CurrencyType currency, int amount);
        void NotifyUseFragmentError(string fragmentID, int amount);
        void ReplyReviveCharacter(ReviveResult result);

        void ReplyGetLadderGroupUpState(LadderTournamentGroup last, LadderTournamentGroup current);

        void ReplyClaimMailReward(MailResult result, RewardReplyMessage reply);
        void ReplyClaimLadderGroupUpReward(LadderGroupUpResult result, RewardReplyMessage reply);

        void ReplyRemoveItemNewFlag(RemoveItemNewFlagResult result, string itemID);
        void ReplyPopup(ReplyPopupResult result, PopupReplyMessage reply);
        void ReplyVerifyPopupItem(ReplyPopupResult result, PopupReplyMessage reply);
        void ReplyClaimPackageShopItem(InventoryResult result, int id);

        void ReplyStartTimeGachaboxCountdown(GachaboxResult result, int itemID);
        void ReplyGetFreeSlotGachaboxCountDown(bool isCountDown, System.TimeSpan remainTime);
        void ReplyGetNormalSlotGachaboxCountDown(bool isCountDown, System.TimeSpan remainTime);
        void ReplyClaimTimeGachabox(GachaboxResult result, TimeGachaboxReplyMessage replyMsg);
        void ReplyPayTimeGachabox(GachaboxResult result, int itemID);

        void ReplyUnlockLevelChapter(LevelResult result, int chapterID);
        void ReplyCancelBuyShopItem(InventoryResult result, int id);

        void NotifyTutorialMissionState(int missionID, MissionState state);
        void NotifyBeginGame();

        /// <summary>
        /// Trigger tutorial state travels as a uint, unlike the int state of ReplySetTutorialState
        /// and ReplyGetTutorialState.
        /// </summary>
        void ReplySetTriggerTutorialState(TutorialResult result, uint triggerState);
        void ReplyGetTriggerTutorialState(uint triggerState);

        void ReplyViewAd(ViewAdResult result, ViewAdReplyMessage replyMsg);
        void ReplyRedeemGift(GiftResult result, RewardReplyMessage reply);
    }
}
