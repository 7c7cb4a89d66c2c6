/*
 * Turns incoming network messages into typed C# events for the game client. The private
 * constructor builds a NetworkMessageHandlers table and maps each numeric message type to one
 * private handler. When a message reaches its handler, the handler reads fields from the
 * NetIncomingMessage in a fixed order, casts integer codes to result enums, and invokes the
 * matching event if anything has subscribed. Each event also has a public Raise method, so other
 * code can fire it with values it already holds, without any message. One shared instance is
 * exposed through Instance, and the ServerService property stores a service reference that outside
 * code assigns.
 */
using Lidgren.Network;
using System;
using System.Reflection;

namespace Gravity.IxvoVia
{
    public class ClientService
    {
        /// <summary>
        /// Static, so the whole class shares one logger. In a static field initializer the current
        /// method is ClientService's type initializer, so DeclaringType resolves to ClientService
        /// and the logger is tagged with this class.
        /// </summary>
        private static readonly ILogger logger = new UnityLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// An event stays null until something subscribes. Every handler and Raise method calls it
        /// through ?.Invoke, so with no subscribers a message is still read but nobody is notified,
        /// and no exception is thrown.
        /// </summary>
        public event Action<ServerError> NotifyErrorEvent;
        /// <summary>
        /// Carries the result code and the uid string that follows it in the message, in that
        /// order.
        /// </summary>
        public event Action<AccountResult, string> ReplyCreateAccountEvent;
        /// <summary>
        /// Carries the result code and the string read after it, which the handler passes on as the
        /// session id.
        /// </summary>
        public event Action<LoginResult, string> ReplyLoginEvent;
        public event Action<LoginResult> ReplyLogoutEvent;
        public event Action<AccountResult> ReplySetUsernameEvent;
        public event Action<AccountResult> ReplySetUserIconEvent;
        /// <summary>
        /// Result code, item id and error text, in the same order the handler reads them.
        /// </summary>
        public event Action<InventoryResult, int, string> ReplyBuyShopItemEvent;
        public event Action<InventoryResult> ReplyUsePowerUpItemEvent;
        /// <summary>
        /// The three Push events give subscribers the raw message as a NetBuffer instead of decoded
        /// values. Reading the payload, and knowing its layout, is left to the subscriber.
        /// </summary>
        public event Action<NetBuffer> PushPlayerDataEvent;
        public event Action<NetBuffer> PushInventoryDataEvent;
        public event Action<NetBuffer> PushStateDataEvent;
        public event Action<InventoryResult> ReplyUpgradePickUpItemEvent;

        /// <summary>
        /// Written only through the ServerService property. The constructor never sets it, so it
        /// stays null until outside code assigns a value.
        /// </summary>
        private IServerService serverService;
        /// <summary>
        /// Maps message types to handlers and is filled once, in the constructor. Because it is
        /// internal, other classes in this assembly can reach the same table.
        /// </summary>
        internal NetworkMessageHandlers handlers;

        /// <summary>
        /// Private, so the only instance is the one Nested creates. The table has to exist before
        /// RegisterHandlers runs, because every registration writes into it. Swapping these two
        /// lines would throw a NullReferenceException on the first registration.
        /// </summary>
        private ClientService()
        {
            handlers = new NetworkMessageHandlers();
            RegisterHandlers();
        }

        /// <summary>
        /// Binds each ushort message type to its handler method. Each number must match the type
        /// the server writes for that message; a handler registered under the wrong id is never
        /// called for its message. The method groups compile only because every handler fits
        /// NetworkMessageDelegate, taking a NetIncomingMessage and returning nothing.
        /// </summary>
        private void RegisterHandlers()
        {
            // The ids are int literals in the ushort range, 0 to 65535. A constant outside that
            // range would not convert implicitly to RegisterHandler's ushort parameter, and the
            // build would fail.
            RegisterHandler(12565, NotifyError);

            // Account
            RegisterHandler(39017, ReplyCreateAccount);
            RegisterHandler(60295, ReplyLogin);
            RegisterHandler(46145, ReplyLogout);
            RegisterHandler(38905, ReplySetUsername);
            RegisterHandler(17426, ReplySetUserIcon);

            // Shop and power-up replies. Each handler reads a leading InventoryResult code.
            RegisterHandler(39359, ReplyBuyShopItem);
            RegisterHandler(49504, ReplyUsePowerUpItem);

            // Push messages. Their handlers forward the whole message instead of reading fields
            // from it.
            RegisterHandler(10033, PushPlayerData);
            RegisterHandler(65508, PushInventoryData);
            RegisterHandler(27345, PushStateData);

            RegisterHandler(46635, ReplyUpgradePickUpItem);

            // Heart messages. NotifyHeartRefillDone has no fields that its handler reads.
            RegisterHandler(20492, ReplyBuyHeart);
            RegisterHandler(59868, ReplyBuyHeartContainer);
            RegisterHandler(58920, ReplyUseHeart);
            RegisterHandler(39808, ReplyHeartRefillCountdown);
            RegisterHandler(61312, NotifyHeartRefillDone);

            RegisterHandler(23871, ReplyUpgradeItemLevel);
            RegisterHandler(48352, ReplyUpgradeItemStarLevel);
            RegisterHandler(35786, ReplyUpgradeMechaStarLevel);
            RegisterHandler(31879, ReplyUpgradeRunesItem);
            RegisterHandler(64934, ReplyBuyItem);
            RegisterHandler(64888, ReplySellItem);
            RegisterHandler(18235, ReplySelectCharacter);
            RegisterHandler(38131, ReplySelectPet);
            RegisterHandler(60467, ReplyUpgradePet);
            RegisterHandler(36662, ReplySelectWeapon);
            RegisterHandler(47023, ReplySelectEquipment);
            RegisterHandler(29175, ReplySelectMecha);
            RegisterHandler(40137, ReplyExchangeItem);

            // Gacha box replies. The open and free-countdown handlers deserialize an object after
            // the result code.
            RegisterHandler(10062, ReplyOpenGachabox);
            RegisterHandler(64946, ReplyOpenSequenceGachaBox);
            RegisterHandler(15089, ReplyGetFreeGachaboxCountdown);

            // Mission and reward claims. All of them lead with a MissionResult code.
            RegisterHandler(13159, ReplyClaimDailyMission);
            RegisterHandler(55797, ReplyClaimAllDailyMission);
            RegisterHandler(23718, ReplyClaimArrestMission);
            RegisterHandler(21595, ReplyClaimStarMission);
            RegisterHandler(54867, ReplyClaimActivityMission);
            RegisterHandler(31668, ReplyClaimVipReward);
            RegisterHandler(54814, ReplyClaimLevelChapterStarTreasure);

            // Story and endless level messages. All of them lead with a LevelResult code.
            RegisterHandler(110, ReplyStartStoryLevel);
            RegisterHandler(6836, ReplyEndStoryLevel);
            RegisterHandler(19934, ReplyCrushStoryLevel);
            RegisterHandler(30084, ReplyResetLevelChallengeCount);
            RegisterHandler(55678, ReplyStartEndlessLevel);
            RegisterHandler(29348, ReplyEndEndlessLevel);

            RegisterHandler(3026, ReplyClaimDailyReward);
            RegisterHandler(19462, ReplySetTutorialState);
            RegisterHandler(17161, ReplyGetTutorialState);
            RegisterHandler(62368, NotifyPaymentError);
            RegisterHandler(21389, NotifyUseFragmentError);
            RegisterHandler(37337, ReplyReviveCharacter);

            RegisterHandler(8331, ReplyGetLadderGroupUpState);
            RegisterHandler(8244, ReplyClaimMailReward);
            RegisterHandler(56302, ReplyClaimLadderGroupUpReward);
            RegisterHandler(37837, ReplyRemoveItemNewFlag);

            RegisterHandler(58734, ReplyPopup);
            RegisterHandler(53099, ReplyVerifyPopupItem);
            RegisterHandler(42442, ReplyClaimPackageShopItem);

            // Timed gacha box messages. Two of them carry a bool and a TimeSpan instead of a
            // result code.
            RegisterHandler(19318, ReplyStartTimeGachaboxCountdown);
            RegisterHandler(27211, ReplyGetFreeSlotGachaboxCountDown);
            RegisterHandler(58289, ReplyGetNormalSlotGachaboxCountDown);
            RegisterHandler(44889, ReplyClaimTimeGachabox);
            RegisterHandler(21579, ReplyPayTimeGachabox);

            RegisterHandler(2552, ReplyUnlockLevelChapter);
            RegisterHandler(33382, ReplyCancelBuyShopItem);

            RegisterHandler(1745, NotifyTutorialMissionState);
            RegisterHandler(44303, NotifyBeginGame);
            RegisterHandler(13777, ReplySetTriggerTutorialState);
            RegisterHandler(51758, ReplyGetTriggerTutorialState);
            RegisterHandler(15709, ReplyViewAd);
            RegisterHandler(45648, ReplyRedeemGift);
        }

        #region notify error handler

        /// <summary>
        /// Events declared here are raised by handlers near the end of the class. Where an event is
        /// declared has no effect on which message fires it; only the RegisterHandler mapping
        /// decides that.
        /// </summary>
        public event Action<GachaboxResult, int> ReplyStartTimeGachaboxCountdownEvent;
        /// <summary>
        /// A bool flag, then the remaining time, as the handler reads them with ReadBoolean and
        /// ReadTimeSpan.
        /// </summary>
        public event Action<bool, TimeSpan> ReplyGetFreeSlotGachaboxCountDownEvent;
        public event Action<bool, TimeSpan> ReplyGetNormalSlotGachaboxCountDownEvent;
        public event Action<GachaboxResult, TimeGachaboxReplyMessage> ReplyClaimTimeGachaboxEvent;
        public event Action<GachaboxResult, int> ReplyPayTimeGachaboxEvent;
        public event Action<LevelResult, int> ReplyUnlockLevelChapterEvent;
        public event Action<InventoryResult, int> ReplyCancelBuyShopItemEvent;
        /// <summary>
        /// Mission id first, then the state. This order differs from most events here, which start
        /// with a result code.
        /// </summary>
        public event Action<int, MissionState> NotifyTutorialMissionStateEvent;
        /// <summary>
        /// Takes no arguments, because the handler reads nothing from the begin-game message.
        /// </summary>
        public event Action NotifyBeginGameEvent;
        /// <summary>
        /// Uses uint, unlike the int in ReplySetTutorialStateEvent, because the handler reads this
        /// state with ReadUInt32.
        /// </summary>
        public event Action<TutorialResult, uint> ReplySetTriggerTutorialStateEvent;
        public event Action<uint> ReplyGetTriggerTutorialStateEvent;
        public event Action<ViewAdResult, ViewAdReplyMessage> ReplyViewAdEvent;
        public event Action<GiftResult, RewardReplyMessage> ReplyRedeemGiftEvent;

        /// <summary>
        /// Each handler follows the same shape: read fields in the exact order and width the sender
        /// wrote them, convert, then raise. A field read out of order, or with the wrong width,
        /// shifts every read after it. The Int32 is cast to ServerError with no range check, so an
        /// unknown code reaches subscribers as an unnamed enum value and raises no error.
        /// </summary>
        private void NotifyError(NetIncomingMessage im)
        {
            ServerError error = (ServerError)im.ReadInt32();
            NotifyErrorEvent?.Invoke(error);
        }

        /// <summary>
        /// Reads a 32-bit result code, then a string. The cast to AccountResult accepts any int
        /// value.
        /// </summary>
        private void ReplyCreateAccount(NetIncomingMessage im)
        {
            AccountResult result = (AccountResult)im.ReadInt32();
            string uid = im.ReadString();
            ReplyCreateAccountEvent?.Invoke(result, uid);
        }

        /// <summary>
        /// Same layout as account creation: a result code, then a string, passed on here as the
        /// session id.
        /// </summary>
        private void ReplyLogin(NetIncomingMessage im)
        {
            LoginResult result = (LoginResult)im.ReadInt32();
            string sessionId = im.ReadString();
            ReplyLoginEvent?.Invoke(result, sessionId);
        }

        /// <summary>
        /// Logout reuses the LoginResult enum and reads only the code.
        /// </summary>
        private void ReplyLogout(NetIncomingMessage im)
        {
            LoginResult result = (LoginResult)im.ReadInt32();
            ReplyLogoutEvent?.Invoke(result);
        }

        /// <summary>
        /// The username and icon replies share one layout, a single AccountResult code. They differ
        /// only in which event they raise.
        /// </summary>
        private void ReplySetUsername(NetIncomingMessage im)
        {
            AccountResult result = (AccountResult)im.ReadInt32();
            ReplySetUsernameEvent?.Invoke(result);
        }

        private void ReplySetUserIcon(NetIncomingMessage im)
        {
            AccountResult result = (AccountResult)im.ReadInt32();
            ReplySetUserIconEvent?.Invoke(result);
        }

        /// <summary>
        /// Reads three fields in order: result, item id, error text. The sender must write all
        /// three in this order, or the id and text come out wrong.
        /// </summary>
        private void ReplyBuyShopItem(NetIncomingMessage im)
        {
            var result = (InventoryResult)im.ReadInt32();
            int id = im.ReadInt32();
            string error = im.ReadString();
            ReplyBuyShopItemEvent?.Invoke(result, id, error);
        }

        /// <summary>
        /// Reads one InventoryResult code and nothing else.
        /// </summary>
        private void ReplyUsePowerUpItem(NetIncomingMessage im)
        {
            var result = (InventoryResult)im.ReadInt32();
            ReplyUsePowerUpItemEvent?.Invoke(result);
        }

        /// <summary>
        /// Reads no fields, so subscribers start from wherever the read position was when this
        /// handler was called. The as-cast succeeds for any message, because NetIncomingMessage
        /// derives from NetBuffer in Lidgren.
        /// </summary>
        private void PushPlayerData(NetIncomingMessage im)
        {
            var buffer = im as NetBuffer;
            PushPlayerDataEvent?.Invoke(buffer);
        }

        /// <summary>
        /// Same pass-through as PushPlayerData. Only the raised event differs.
        /// </summary>
        private void PushInventoryData(NetIncomingMessage im)
        {
            var buffer = im as NetBuffer;
            PushInventoryDataEvent?.Invoke(buffer);
        }

        /// <summary>
        /// Same pass-through as the other two Push handlers. The subscriber decodes the state data.
        /// </summary>
        private void PushStateData(NetIncomingMessage im)
        {
            var buffer = im as NetBuffer;
            PushStateDataEvent?.Invoke(buffer);
        }

        /// <summary>
        /// A single InventoryResult code, cast without any range check.
        /// </summary>
        private void ReplyUpgradePickUpItem(NetIncomingMessage im)
        {
            var result = (InventoryResult)im.ReadInt32();
            ReplyUpgradePickUpItemEvent?.Invoke(result);
        }

        /// <summary>
        /// Heart, item, selection and gacha events, used by the handlers that follow.
        /// </summary>
        public event Action<HeartResult> ReplyBuyHeartEvent;
        public event Action<HeartResult> ReplyBuyHeartContainerEvent;
        public event Action<HeartResult> ReplyUseHeartEvent;
        /// <summary>
        /// Bool flag, then remaining time. The layout matches the slot gacha box countdown events.
        /// </summary>
        public event Action<bool, TimeSpan> ReplyHeartRefillCountdownEvent;
        public event Action NotifyHeartRefillDoneEvent;
        public event Action<InventoryResult> ReplyUpgradeItemLevelEvent;
        public event Action<InventoryResult> ReplyUpgradeItemStarLevelEvent;
        public event Action<InventoryResult> ReplyUpgradeMechaStarLevelEvent;
        public event Action<InventoryResult> ReplyUpgradeRunesItemEvent;
        public event Action<InventoryResult> ReplyBuyItemEvent;
        public event Action<InventoryResult> ReplySellItemEvent;
        public event Action<SelectionResult> ReplySelectCharacterEvent;
        public event Action<SelectionResult> ReplySelectPetEvent;
        public event Action<InventoryResult> ReplyUpgradePetEvent;
        public event Action<SelectionResult> ReplySelectWeaponEvent;
        public event Action<SelectionResult> ReplySelectEquipmentEvent;
        public event Action<SelectionResult> ReplySelectMechaEvent;
        public event Action<InventoryResult> ReplyExchangeItemEvent;
        public event Action<GachaboxResult, GachaboxReplyMessage> ReplyOpenGachaboxEvent;
        public event Action<GachaboxResult, SequenceGachaBoxReplyMessage> ReplyOpenSequenceGachaBoxEvent;
        public event Action<GachaboxResult, FreeGachaboxCountdownMessage> ReplyGetFreeGachaboxCountdownEvent;

        /// <summary>
        /// Buy, buy-container and use share one layout: a single HeartResult code.
        /// </summary>
        private void ReplyBuyHeart(NetIncomingMessage im)
        {
            var result = (HeartResult)im.ReadInt32();
            ReplyBuyHeartEvent?.Invoke(result);
        }

        private void ReplyBuyHeartContainer(NetIncomingMessage im)
        {
            var result = (HeartResult)im.ReadInt32();
            ReplyBuyHeartContainerEvent?.Invoke(result);
        }

        private void ReplyUseHeart(NetIncomingMessage im)
        {
            var result = (HeartResult)im.ReadInt32();
            ReplyUseHeartEvent?.Invoke(result);
        }

        /// <summary>
        /// Reads a bool, then a TimeSpan. Both reach subscribers unchanged.
        /// </summary>
        private void ReplyHeartRefillCountdown(NetIncomingMessage im)
        {
            var result = im.ReadBoolean();
            var timeSpan = im.ReadTimeSpan();
            ReplyHeartRefillCountdownEvent?.Invoke(result, timeSpan);
        }

        /// <summary>
        /// The message body is ignored; the message's arrival is the whole notification.
        /// </summary>
        private void NotifyHeartRefillDone(NetIncomingMessage im)
        {
            NotifyHeartRefillDoneEvent?.Invoke();
        }

        /// <summary>
        /// The upgrade, buy, sell and exchange handlers below each read a single InventoryResult
        /// code. They differ only in which event they raise.
        /// </summary>
        private void ReplyUpgradeItemLevel(NetIncomingMessage im)
        {
            var result = (InventoryResult)im.ReadInt32();
            ReplyUpgradeItemLevelEvent?.Invoke(result);
        }

        private void ReplyUpgradeItemStarLevel(NetIncomingMessage im)
        {
            var result = (InventoryResult)im.ReadInt32();
            ReplyUpgradeItemStarLevelEvent?.Invoke(result);
        }

        private void ReplyUpgradeMechaStarLevel(NetIncomingMessage im)
        {
            var result = (InventoryResult)im.ReadInt32();
            ReplyUpgradeMechaStarLevelEvent?.Invoke(result);
        }

        private void ReplyUpgradeRunesItem(NetIncomingMessage im)
        {
            var result = (InventoryResult)im.ReadInt32();
            ReplyUpgradeRunesItemEvent?.Invoke(result);
        }

        private void ReplyBuyItem(NetIncomingMessage im)
        {
            var result = (InventoryResult)im.ReadInt32();
            ReplyBuyItemEvent?.Invoke(result);
        }

        private void ReplySellItem(NetIncomingMessage im)
        {
            var result = (InventoryResult)im.ReadInt32();
            ReplySellItemEvent?.Invoke(result);
        }

        /// <summary>
        /// Each select handler reads one SelectionResult code. ReplyUpgradePet sits among them but
        /// uses InventoryResult instead.
        /// </summary>
        private void ReplySelectCharacter(NetIncomingMessage im)
        {
            var result = (SelectionResult)im.ReadInt32();
            ReplySelectCharacterEvent?.Invoke(result);
        }

        private void ReplySelectPet(NetIncomingMessage im)
        {
            var result = (SelectionResult)im.ReadInt32();
            ReplySelectPetEvent?.Invoke(result);
        }

        /// <summary>
        /// Pet upgrade reads an InventoryResult, not a SelectionResult like the select handlers
        /// around it.
        /// </summary>
        private void ReplyUpgradePet(NetIncomingMessage im)
        {
            var result = (InventoryResult)im.ReadInt32();
            ReplyUpgradePetEvent?.Invoke(result);
        }

        private void ReplySelectWeapon(NetIncomingMessage im)
        {
            var result = (SelectionResult)im.ReadInt32();
            ReplySelectWeaponEvent?.Invoke(result);
        }

        private void ReplySelectEquipment(NetIncomingMessage im)
        {
            var result = (SelectionResult)im.ReadInt32();
            ReplySelectEquipmentEvent?.Invoke(result);
        }

        private void ReplySelectMecha(NetIncomingMessage im)
        {
            var result = (SelectionResult)im.ReadInt32();
            ReplySelectMechaEvent?.Invoke(result);
        }

        private void ReplyExchangeItem(NetIncomingMessage im)
        {
            var result = (InventoryResult)im.ReadInt32();
            ReplyExchangeItemEvent?.Invoke(result);
        }

        /// <summary>
        /// Reads the result code first, then ReadObject builds a GachaboxReplyMessage from the rest
        /// of the payload. The explicit cast throws InvalidCastException if ReadObject returns a
        /// different type. A null return passes the cast and reaches subscribers as null.
        /// </summary>
        private void ReplyOpenGachabox(NetIncomingMessage im)
        {
            var result = (GachaboxResult)im.ReadInt32();
            var reply = (GachaboxReplyMessage)im.ReadObject(typeof(GachaboxReplyMessage));
            ReplyOpenGachaboxEvent?.Invoke(result, reply);
        }

        /// <summary>
        /// Same two-step read as ReplyOpenGachabox, but deserializes a
        /// SequenceGachaBoxReplyMessage.
        /// </summary>
        private void ReplyOpenSequenceGachaBox(NetIncomingMessage im)
        {
            var result = (GachaboxResult)im.ReadInt32();
            var reply = (SequenceGachaBoxReplyMessage)im.ReadObject(typeof(SequenceGachaBoxReplyMessage));
            ReplyOpenSequenceGachaBoxEvent?.Invoke(result, reply);
        }

        /// <summary>
        /// Result code, then a FreeGachaboxCountdownMessage object. This differs from the slot
        /// countdowns, which read a bool and a TimeSpan directly.
        /// </summary>
        private void ReplyGetFreeGachaboxCountdown(NetIncomingMessage im)
        {
            var result = (GachaboxResult)im.ReadInt32();
            var reply = (FreeGachaboxCountdownMessage)im.ReadObject(typeof(FreeGachaboxCountdownMessage));
            ReplyGetFreeGachaboxCountdownEvent?.Invoke(result, reply);
        }

        /// <summary>
        /// Mission events. Most carry only a MissionResult; claim-all adds a reward object, and the
        /// chapter-star treasure adds an int id.
        /// </summary>
        public event Action<MissionResult> ReplyClaimDailyMissionEvent;
        public event Action<MissionResult, RewardReplyMessage> ReplyClaimAllDailyMissionEvent;
        public event Action<MissionResult> ReplyClaimArrestMissionEvent;
        public event Action<MissionResult> ReplyClaimStarMissionEvent;
        public event Action<MissionResult> ReplyClaimActivityMissionEvent;
        public event Action<MissionResult> ReplyClaimVipRewardEvent;
        public event Action<MissionResult, int> ReplyClaimLevelChapterStarTreasureEvent;

        private void ReplyClaimDailyMission(NetIncomingMessage im)
        {
            var result = (MissionResult)im.ReadInt32();
            ReplyClaimDailyMissionEvent?.Invoke(result);
        }

        /// <summary>
        /// Reads a code, then a RewardReplyMessage object. The daily reward, mail, ladder and gift
        /// replies use the same object type, so a change to its layout affects all of them.
        /// </summary>
        private void ReplyClaimAllDailyMission(NetIncomingMessage im)
        {
            var result = (MissionResult)im.ReadInt32();
            var reply = (RewardReplyMessage)im.ReadObject(typeof(RewardReplyMessage));
            ReplyClaimAllDailyMissionEvent?.Invoke(result, reply);
        }

        /// <summary>
        /// The arrest, star, activity and VIP handlers each read one MissionResult code.
        /// </summary>
        private void ReplyClaimArrestMission(NetIncomingMessage im)
        {
            var result = (MissionResult)im.ReadInt32();
            ReplyClaimArrestMissionEvent?.Invoke(result);
        }

        private void ReplyClaimStarMission(NetIncomingMessage im)
        {
            var result = (MissionResult)im.ReadInt32();
            ReplyClaimStarMissionEvent?.Invoke(result);
        }

        private void ReplyClaimActivityMission(NetIncomingMessage im)
        {
            var result = (MissionResult)im.ReadInt32();
            ReplyClaimActivityMissionEvent?.Invoke(result);
        }

        private void ReplyClaimVipReward(NetIncomingMessage im)
        {
            var result = (MissionResult)im.ReadInt32();
            ReplyClaimVipRewardEvent?.Invoke(result);
        }

        /// <summary>
        /// Reads the result code, then the treasure id as a second Int32.
        /// </summary>
        private void ReplyClaimLevelChapterStarTreasure(NetIncomingMessage im)
        {
            var result = (MissionResult)im.ReadInt32();
            var treasureID = im.ReadInt32();
            ReplyClaimLevelChapterStarTreasureEvent?.Invoke(result, treasureID);
        }

        /// <summary>
        /// Level events. Start and reset carry only a code; end and crush also carry a deserialized
        /// reply object.
        /// </summary>
        public event Action<LevelResult> ReplyStartStoryLevelEvent;
        public event Action<LevelResult, LevelEndReplyMessage> ReplyEndStoryLevelEvent;
        public event Action<LevelResult, CrushLevelReplyMessage> ReplyCrushStoryLevelEvent;
        public event Action<LevelResult> ReplyResetLevelChallengeCountEvent;
        public event Action<LevelResult> ReplyStartEndlessLevelEvent;
        public event Action<LevelResult, LevelEndReplyMessage> ReplyEndEndlessLevelEvent;

        /// <summary>
        /// A single LevelResult code.
        /// </summary>
        private void ReplyStartStoryLevel(NetIncomingMessage im)
        {
            var result = (LevelResult)im.ReadInt32();
            ReplyStartStoryLevelEvent?.Invoke(result);
        }

        /// <summary>
        /// End story and end endless both read a LevelEndReplyMessage, so a change to that type's
        /// layout affects both messages.
        /// </summary>
        private void ReplyEndStoryLevel(NetIncomingMessage im)
        {
            var result = (LevelResult)im.ReadInt32();
            var reply = (LevelEndReplyMessage)im.ReadObject(typeof(LevelEndReplyMessage));
            ReplyEndStoryLevelEvent?.Invoke(result, reply);
        }

        /// <summary>
        /// Reads a result code, then a CrushLevelReplyMessage built by ReadObject.
        /// </summary>
        private void ReplyCrushStoryLevel(NetIncomingMessage im)
        {
            var result = (LevelResult)im.ReadInt32();
            var reply = (CrushLevelReplyMessage)im.ReadObject(typeof(CrushLevelReplyMessage));
            ReplyCrushStoryLevelEvent?.Invoke(result, reply);
        }

        /// <summary>
        /// The reset and endless-start handlers each read a single LevelResult code.
        /// </summary>
        private void ReplyResetLevelChallengeCount(NetIncomingMessage im)
        {
            var result = (LevelResult)im.ReadInt32();
            ReplyResetLevelChallengeCountEvent?.Invoke(result);
        }

        private void ReplyStartEndlessLevel(NetIncomingMessage im)
        {
            var result = (LevelResult)im.ReadInt32();
            ReplyStartEndlessLevelEvent?.Invoke(result);
        }

        private void ReplyEndEndlessLevel(NetIncomingMessage im)
        {
            var result = (LevelResult)im.ReadInt32();
            var reply = (LevelEndReplyMessage)im.ReadObject(typeof(LevelEndReplyMessage));
            ReplyEndEndlessLevelEvent?.Invoke(result, reply);
        }

        /// <summary>
        /// Daily reward, tutorial, payment, fragment and revive events.
        /// </summary>
        public event Action<DailyRewardResult, RewardReplyMessage> ReplyClaimDailyRewardEvent;
        public event Action<TutorialResult, int> ReplySetTutorialStateEvent;
        public event Action<TutorialResult, int> ReplyGetTutorialStateEvent;
        public event Action<CurrencyType, float> NotifyPaymentErrorEvent;
        public event Action<string, int> NotifyUseFragmentErrorEvent;
        public event Action<ReviveResult> ReplyReviveCharacterEvent;

        /// <summary>
        /// Reads a result code, then a RewardReplyMessage, like the other reward claims.
        /// </summary>
        private void ReplyClaimDailyReward(NetIncomingMessage im)
        {
            var result = (DailyRewardResult)im.ReadInt32();
            var reply = (RewardReplyMessage)im.ReadObject(typeof(RewardReplyMessage));
            ReplyClaimDailyRewardEvent?.Invoke(result, reply);
        }

        /// <summary>
        /// Set and get tutorial state read the same two Int32 values, result then state. They
        /// differ only in which event they raise.
        /// </summary>
        private void ReplySetTutorialState(NetIncomingMessage im)
        {
            var result = (TutorialResult)im.ReadInt32();
            var state = im.ReadInt32();
            ReplySetTutorialStateEvent?.Invoke(result, state);
        }

        private void ReplyGetTutorialState(NetIncomingMessage im)
        {
            var result = (TutorialResult)im.ReadInt32();
            var state = im.ReadInt32();
            ReplyGetTutorialStateEvent?.Invoke(result, state);
        }

        /// <summary>
        /// Both fields are read as Int32. The event's amount parameter is float, so C# widens the
        /// int implicitly; for example, a sent 250 reaches subscribers as 250f.
        /// </summary>
        private void NotifyPaymentError(NetIncomingMessage im)
        {
            var currency = (CurrencyType)im.ReadInt32();
            var amount = im.ReadInt32();
            NotifyPaymentErrorEvent?.Invoke(currency, amount);
        }

        /// <summary>
        /// Reads the string first and then the Int32, the reverse of most handlers, which start
        /// with an Int32 code.
        /// </summary>
        private void NotifyUseFragmentError(NetIncomingMessage im)
        {
            var fragmentID = im.ReadString();
            var amount = im.ReadInt32();
            NotifyUseFragmentErrorEvent?.Invoke(fragmentID, amount);
        }

        /// <summary>
        /// A single ReviveResult code.
        /// </summary>
        private void ReplyReviveCharacter(NetIncomingMessage im)
        {
            var result = (ReviveResult)im.ReadInt32();
            ReplyReviveCharacterEvent?.Invoke(result);
        }

        /// <summary>
        /// The ladder events carry two group values; the reward claims carry a result code and a
        /// RewardReplyMessage.
        /// </summary>
        public event Action<LadderTournamentGroup, LadderTournamentGroup> ReplyGetLadderGroupUpStateEvent;
        public event Action<MailResult, RewardReplyMessage> ReplyClaimMailRewardEvent;
        public event Action<LadderGroupUpResult, RewardReplyMessage> ReplyClaimLadderGroupUpRewardEvent;
        public event Action<RemoveItemNewFlagResult, string> ReplyRemoveItemNewFlagEvent;

        /// <summary>
        /// Reads two group values, both cast from Int32 with no check. They are passed on in read
        /// order, and the matching Raise method names them last and current.
        /// </summary>
        private void ReplyGetLadderGroupUpState(NetIncomingMessage im)
        {
            var lstGroup = (LadderTournamentGroup)im.ReadInt32();
            var groupUp = (LadderTournamentGroup)im.ReadInt32();
            ReplyGetLadderGroupUpStateEvent?.Invoke(lstGroup, groupUp);
        }

        /// <summary>
        /// Reads a result code, then a reward object, in the same layout as the ladder reward claim
        /// below.
        /// </summary>
        private void ReplyClaimMailReward(NetIncomingMessage im)
        {
            var result = (MailResult)im.ReadInt32();
            var reward = (RewardReplyMessage)im.ReadObject(typeof(RewardReplyMessage));
            ReplyClaimMailRewardEvent?.Invoke(result, reward);
        }

        /// <summary>
        /// Reads a LadderGroupUpResult code, then a RewardReplyMessage.
        /// </summary>
        private void ReplyClaimLadderGroupUpReward(NetIncomingMessage im)
        {
            var result = (LadderGroupUpResult)im.ReadInt32();
            var reward = (RewardReplyMessage)im.ReadObject(typeof(RewardReplyMessage));
            ReplyClaimLadderGroupUpRewardEvent?.Invoke(result, reward);
        }

        /// <summary>
        /// Reads a code, then the item id as a string, unlike the int ids that shop replies use.
        /// </summary>
        private void ReplyRemoveItemNewFlag(NetIncomingMessage im)
        {
            var result = (RemoveItemNewFlagResult)im.ReadInt32();
            var itemID = im.ReadString();
            ReplyRemoveItemNewFlagEvent?.Invoke(result, itemID);
        }

        /// <summary>
        /// Both popup events share their argument types.
        /// </summary>
        public event Action<ReplyPopupResult, PopupReplyMessage> ReplyPopupEvent;
        public event Action<ReplyPopupResult, PopupReplyMessage> ReplyVerifyPopupItemEvent;

        /// <summary>
        /// Popup and verify-popup share the result type, the object type and the read order. Only
        /// the raised event differs.
        /// </summary>
        private void ReplyPopup(NetIncomingMessage im)
        {
            var result = (ReplyPopupResult)im.ReadInt32();
            var reply = (PopupReplyMessage)im.ReadObject(typeof(PopupReplyMessage));
            ReplyPopupEvent?.Invoke(result, reply);
        }

        private void ReplyVerifyPopupItem(NetIncomingMessage im)
        {
            var result = (ReplyPopupResult)im.ReadInt32();
            var reply = (PopupReplyMessage)im.ReadObject(typeof(PopupReplyMessage));
            ReplyVerifyPopupItemEvent?.Invoke(result, reply);
        }

        public event Action<InventoryResult, int> ReplyClaimPackageShopItemEvent;

        /// <summary>
        /// Reads a result, then an item id, in the same layout as the cancel-buy reply.
        /// </summary>
        private void ReplyClaimPackageShopItem(NetIncomingMessage im)
        {
            var result = (InventoryResult)im.ReadInt32();
            var id = im.ReadInt32();
            ReplyClaimPackageShopItemEvent?.Invoke(result, id);
        }

        /// <summary>
        /// Reads a result code, then an item id. The pay-time-gachabox handler uses the same
        /// two-field layout.
        /// </summary>
        private void ReplyStartTimeGachaboxCountdown(NetIncomingMessage im)
        {
            var result = (GachaboxResult)im.ReadInt32();
            var itemID = im.ReadInt32();
            ReplyStartTimeGachaboxCountdownEvent?.Invoke(result, itemID);
        }

        /// <summary>
        /// The free and normal slot countdowns share the bool-then-TimeSpan layout of the heart
        /// refill countdown.
        /// </summary>
        private void ReplyGetFreeSlotGachaboxCountDown(NetIncomingMessage im)
        {
            var result = im.ReadBoolean();
            var timeSpan = im.ReadTimeSpan();
            ReplyGetFreeSlotGachaboxCountDownEvent?.Invoke(result, timeSpan);
        }

        private void ReplyGetNormalSlotGachaboxCountDown(NetIncomingMessage im)
        {
            var result = im.ReadBoolean();
            var timeSpan = im.ReadTimeSpan();
            ReplyGetNormalSlotGachaboxCountDownEvent?.Invoke(result, timeSpan);
        }

        /// <summary>
        /// Reads a result code, then a TimeGachaboxReplyMessage built by ReadObject.
        /// </summary>
        private void ReplyClaimTimeGachabox(NetIncomingMessage im)
        {
            var result = (GachaboxResult)im.ReadInt32();
            var replyMsg = (TimeGachaboxReplyMessage)im.ReadObject(typeof(TimeGachaboxReplyMessage));
            ReplyClaimTimeGachaboxEvent?.Invoke(result, replyMsg);
        }

        /// <summary>
        /// Same two Int32 fields as starting a timed gacha box countdown: result, then item id.
        /// </summary>
        private void ReplyPayTimeGachabox(NetIncomingMessage im)
        {
            var result = (GachaboxResult)im.ReadInt32();
            var itemID = im.ReadInt32();
            ReplyPayTimeGachaboxEvent?.Invoke(result, itemID);
        }

        /// <summary>
        /// Reads a result code, then the chapter id as an Int32.
        /// </summary>
        private void ReplyUnlockLevelChapter(NetIncomingMessage im)
        {
            var result = (LevelResult)im.ReadInt32();
            var chapterID = im.ReadInt32();
            ReplyUnlockLevelChapterEvent?.Invoke(result, chapterID);
        }

        /// <summary>
        /// Reads a result, then the shop item id.
        /// </summary>
        private void ReplyCancelBuyShopItem(NetIncomingMessage im)
        {
            var result = (InventoryResult)im.ReadInt32();
            var id = im.ReadInt32();
            ReplyCancelBuyShopItemEvent?.Invoke(result, id);
        }

        /// <summary>
        /// The first field here is the mission id, not a result code. The second Int32 is cast to
        /// MissionState.
        /// </summary>
        private void NotifyTutorialMissionState(NetIncomingMessage im)
        {
            int missionID = im.ReadInt32();
            MissionState state = (MissionState)im.ReadInt32();
            NotifyTutorialMissionStateEvent?.Invoke(missionID, state);
        }

        /// <summary>
        /// Reads no fields; the event fires as soon as the message is handled.
        /// </summary>
        private void NotifyBeginGame(NetIncomingMessage im)
        {
            NotifyBeginGameEvent?.Invoke();
        }

        /// <summary>
        /// Reads the result as an Int32, then the state as an unsigned 32-bit value with
        /// ReadUInt32. Both fields take 32 bits.
        /// </summary>
        private void ReplySetTriggerTutorialState(NetIncomingMessage im)
        {
            var result = (TutorialResult)im.ReadInt32();
            var triggerState = im.ReadUInt32();
            ReplySetTriggerTutorialStateEvent?.Invoke(result, triggerState);
        }

        /// <summary>
        /// Only one field: no result code comes before the state in this message.
        /// </summary>
        private void ReplyGetTriggerTutorialState(NetIncomingMessage im)
        {
            var triggerState = im.ReadUInt32();
            ReplyGetTriggerTutorialStateEvent?.Invoke(triggerState);
        }

        /// <summary>
        /// Reads a result code, then a ViewAdReplyMessage object.
        /// </summary>
        private void ReplyViewAd(NetIncomingMessage im)
        {
            var result = (ViewAdResult)im.ReadInt32();
            var replyMsg = (ViewAdReplyMessage)im.ReadObject(typeof(ViewAdReplyMessage));
            ReplyViewAdEvent?.Invoke(result, replyMsg);
        }

        /// <summary>
        /// Reads a result code, then a RewardReplyMessage, like the other reward-granting replies.
        /// </summary>
        private void ReplyRedeemGift(NetIncomingMessage im)
        {
            var result = (GiftResult)im.ReadInt32();
            var reply = (RewardReplyMessage)im.ReadObject(typeof(RewardReplyMessage));
            ReplyRedeemGiftEvent?.Invoke(result, reply);
        }

        #region notify error

        /// <summary>
        /// The Raise methods fire an event directly with the given values. They do not touch the
        /// network or the handler table, and they reach the same subscribers that a received
        /// message would.
        /// </summary>
        public void RaiseNotifyErrorEvent(ServerError error)
        {
            NotifyErrorEvent?.Invoke(error);
        }

        #endregion notify error

        #region ReplyCreateAccountEvent

        /// <summary>
        /// Takes the same values the create-account handler decodes, so subscribers cannot tell
        /// which path fired the event.
        /// </summary>
        public void RaiseReplyCreateAccountEvent(AccountResult result, string uid)
        {
            ReplyCreateAccountEvent?.Invoke(result, uid);
        }

        #endregion ReplyCreateAccountEvent

        #region ReplyLoginEvent

        /// <summary>
        /// Raises the login event with a result and a session id supplied by the caller.
        /// </summary>
        public void RaiseReplyLoginEvent(LoginResult result, string sessionId)
        {
            ReplyLoginEvent?.Invoke(result, sessionId);
        }

        #endregion ReplyLoginEvent

        #region ReplyLogoutEvent

        public void RaiseReplyLogoutEvent(LoginResult result)
        {
            ReplyLogoutEvent?.Invoke(result);
        }

        #endregion ReplyLogoutEvent

        #region ReplySetUsernameEvent

        public void RaiseReplySetUsernameEvent(AccountResult result)
        {
            ReplySetUsernameEvent?.Invoke(result);
        }

        #endregion ReplySetUsernameEvent

        #region ReplySetUserIconEvent

        public void RaiseReplySetUserIconEvent(AccountResult result)
        {
            ReplySetUserIconEvent?.Invoke(result);
        }

        #endregion ReplySetUserIconEvent

        #region ReplyBuyShopItemEvent

        public void RaiseReplyBuyShopItemEvent(InventoryResult result, int id, string error)
        {
            ReplyBuyShopItemEvent?.Invoke(result, id, error);
        }

        #endregion ReplyBuyShopItemEvent

        #region ReplyUsePowerUpItemEvent

        public void RaiseReplyUsePowerUpItemEvent(InventoryResult result)
        {
            ReplyUsePowerUpItemEvent?.Invoke(result);
        }

        #endregion ReplyUsePowerUpItemEvent

        #region PushPlayerDataEvent

        /// <summary>
        /// Subscribers read from whatever buffer is passed in, so the caller must supply one
        /// positioned at the data that subscribers expect.
        /// </summary>
        public void RaisePushPlayerDataEvent(NetBuffer buffer)
        {
            PushPlayerDataEvent?.Invoke(buffer);
        }

        #endregion PushPlayerDataEvent

        #region PushInventoryDataEvent

        /// <summary>
        /// Like RaisePushPlayerDataEvent, the buffer's read position is the caller's
        /// responsibility.
        /// </summary>
        public void RaisePushInventoryDataEvent(NetBuffer buffer)
        {
            PushInventoryDataEvent?.Invoke(buffer);
        }

        #endregion PushInventoryDataEvent

        #region PushStateDataEvent

        /// <summary>
        /// Passes the buffer through unchanged, so subscribers see the caller's current read
        /// position.
        /// </summary>
        public void RaisePushStateDataEvent(NetBuffer buffer)
        {
            PushStateDataEvent?.Invoke(buffer);
        }

        #endregion PushStateDataEvent

        #region ReplyUpgradePickUpItemEvent

        public void RaiseReplyUpgradePickUpItemEvent(InventoryResult result)
        {
            ReplyUpgradePickUpItemEvent?.Invoke(result);
        }

        #endregion ReplyUpgradePickUpItemEvent

        #region ReplyBuyHeartEvent

        public void RaiseReplyBuyHeartEvent(HeartResult result)
        {
            ReplyBuyHeartEvent?.Invoke(result);
        }

        #endregion ReplyBuyHeartEvent

        #region ReplyBuyHeartContainerEvent

        public void RaiseReplyBuyHeartContainerEvent(HeartResult result)
        {
            ReplyBuyHeartContainerEvent?.Invoke(result);
        }

        #endregion ReplyBuyHeartContainerEvent

        #region ReplyUseHeartEvent

        public void RaiseReplyUseHeartEvent(HeartResult result)
        {
            ReplyUseHeartEvent?.Invoke(result);
        }

        #endregion ReplyUseHeartEvent

        #region ReplyHeartRefillCountdownEvent

        /// <summary>
        /// Raises the countdown event with a flag and a remaining time chosen by the caller.
        /// </summary>
        public void RaiseReplyHeartRefillCountdownEvent(bool result, TimeSpan timeSpan)
        {
            ReplyHeartRefillCountdownEvent?.Invoke(result, timeSpan);
        }

        #endregion ReplyHeartRefillCountdownEvent

        #region NotifyHeartRefillDoneEvent

        /// <summary>
        /// Fires the no-argument refill notification without any message.
        /// </summary>
        public void RaiseNotifyHeartRefillDoneEvent()
        {
            NotifyHeartRefillDoneEvent?.Invoke();
        }

        #endregion NotifyHeartRefillDoneEvent

        #region ReplyUpgradeItemLevelEvent

        public void RaiseReplyUpgradeItemLevelEvent(InventoryResult result)
        {
            ReplyUpgradeItemLevelEvent?.Invoke(result);
        }

        #endregion ReplyUpgradeItemLevelEvent

        #region ReplyUpgradeItemStarLevelEvent

        public void RaiseReplyUpgradeItemStarLevelEvent(InventoryResult result)
        {
            ReplyUpgradeItemStarLevelEvent?.Invoke(result);
        }

        #endregion ReplyUpgradeItemStarLevelEvent

        #region ReplyUpgradeMechaStarLevelEvent

        public void RaiseReplyUpgradeMechaStarLevelEvent(InventoryResult result)
        {
            ReplyUpgradeMechaStarLevelEvent?.Invoke(result);
        }

        #endregion ReplyUpgradeMechaStarLevelEvent

        #region ReplyUpgradeRunesItemEvent

        public void RaiseReplyUpgradeRunesItemEvent(InventoryResult result)
        {
            ReplyUpgradeRunesItemEvent?.Invoke(result);
        }

        #endregion ReplyUpgradeRunesItemEvent

        #region ReplyBuyItemEvent

        public void RaiseReplyBuyItemEvent(InventoryResult result)
        {
            ReplyBuyItemEvent?.Invoke(result);
        }

        #endregion ReplyBuyItemEvent

        #region ReplySellItemEvent

        public void RaiseReplySellItemEvent(InventoryResult result)
        {
            ReplySellItemEvent?.Invoke(result);
        }

        #endregion ReplySellItemEvent

        #region ReplySelectCharacterEvent

        public void RaiseReplySelectCharacterEvent(SelectionResult result)
        {
            ReplySelectCharacterEvent?.Invoke(result);
        }

        #endregion ReplySelectCharacterEvent

        #region ReplySelectPetEvent

        public void RaiseReplySelectPetEvent(SelectionResult result)
        {
            ReplySelectPetEvent?.Invoke(result);
        }

        #endregion ReplySelectPetEvent

        #region ReplyUpgradePetEvent

        public void RaiseReplyUpgradePetEvent(InventoryResult result)
        {
            ReplyUpgradePetEvent?.Invoke(result);
        }

        #endregion ReplyUpgradePetEvent

        #region ReplySelectWeaponEvent

        public void RaiseReplySelectWeaponEvent(SelectionResult result)
        {
            ReplySelectWeaponEvent?.Invoke(result);
        }

        #endregion ReplySelectWeaponEvent

        #region ReplySelectEquipmentEvent

        public void RaiseReplySelectEquipmentEvent(SelectionResult result)
        {
            ReplySelectEquipmentEvent?.Invoke(result);
        }

        #endregion ReplySelectEquipmentEvent

        #region ReplySelectMechaEvent

        public void RaiseReplySelectMechaEvent(SelectionResult result)
        {
            ReplySelectMechaEvent?.Invoke(result);
        }

        #endregion ReplySelectMechaEvent

        #region ReplyExchangeItemEvent

        public void RaiseReplyExchangeItemEvent(InventoryResult result)
        {
            ReplyExchangeItemEvent?.Invoke(result);
        }

        #endregion ReplyExchangeItemEvent

        #region ReplyOpenGachaboxEvent

        /// <summary>
        /// The caller may pass a null reply; it is forwarded as is, because nothing here checks it.
        /// </summary>
        public void RaiseReplyOpenGachaboxEvent(GachaboxResult result, GachaboxReplyMessage reply)
        {
            ReplyOpenGachaboxEvent?.Invoke(result, reply);
        }

        #endregion ReplyOpenGachaboxEvent

        #region ReplyOpenSequenceGachaBoxEvent

        public void RaiseReplyOpenSequenceGachaBoxEvent(GachaboxResult result, SequenceGachaBoxReplyMessage reply)
        {
            ReplyOpenSequenceGachaBoxEvent?.Invoke(result, reply);
        }

        #endregion ReplyOpenSequenceGachaBoxEvent

        #region ReplyGetFreeGachaboxCountdownEvent

        public void RaiseReplyGetFreeGachaboxCountdownEvent(GachaboxResult result, FreeGachaboxCountdownMessage reply)
        {
            ReplyGetFreeGachaboxCountdownEvent?.Invoke(result, reply);
        }

        #endregion ReplyGetFreeGachaboxCountdownEvent

        #region ReplyClaimDailyMissionEvent

        public void RaiseReplyClaimDailyMissionEvent(MissionResult result)
        {
            ReplyClaimDailyMissionEvent?.Invoke(result);
        }

        #endregion ReplyClaimDailyMissionEvent

        #region ReplyClaimAllDailyMissionEvent

        public void RaiseReplyClaimAllDailyMissionEvent(MissionResult result, RewardReplyMessage reply)
        {
            ReplyClaimAllDailyMissionEvent?.Invoke(result, reply);
        }

        #endregion ReplyClaimAllDailyMissionEvent

        #region ReplyClaimArrestMissionEvent

        public void RaiseReplyClaimArrestMissionEvent(MissionResult result)
        {
            ReplyClaimArrestMissionEvent?.Invoke(result);
        }

        #endregion ReplyClaimArrestMissionEvent

        #region ReplyClaimStarMissionEvent

        public void RaiseReplyClaimStarMissionEvent(MissionResult result)
        {
            ReplyClaimStarMissionEvent?.Invoke(result);
        }

        #endregion ReplyClaimStarMissionEvent

        #region ReplyClaimActivityMissionEvent

        public void RaiseReplyClaimActivityMissionEvent(MissionResult result)
        {
            ReplyClaimActivityMissionEvent?.Invoke(result);
        }

        #endregion ReplyClaimActivityMissionEvent

        #region ReplyClaimVipRewardEvent

        public void RaiseReplyClaimVipRewardEvent(MissionResult result)
        {
            ReplyClaimVipRewardEvent?.Invoke(result);
        }

        #endregion ReplyClaimVipRewardEvent

        #region ReplyClaimLevelChapterStarTreasureEvent

        /// <summary>
        /// Raises the star treasure event with the caller's result and treasure id.
        /// </summary>
        public void RaiseReplyClaimLevelChapterStarTreasureEvent(MissionResult result, int treasureID)
        {
            ReplyClaimLevelChapterStarTreasureEvent?.Invoke(result, treasureID);
        }

        #endregion ReplyClaimLevelChapterStarTreasureEvent

        #region ReplyStartStoryLevelEvent

        public void RaiseReplyStartStoryLevelEvent(LevelResult result)
        {
            ReplyStartStoryLevelEvent?.Invoke(result);
        }

        #endregion ReplyStartStoryLevelEvent

        #region ReplyEndStoryLevelEvent

        public void RaiseReplyEndStoryLevelEvent(LevelResult result, LevelEndReplyMessage reply)
        {
            ReplyEndStoryLevelEvent?.Invoke(result, reply);
        }

        #endregion ReplyEndStoryLevelEvent

        #region ReplyCrushStoryLevelEvent

        public void RaiseReplyCrushStoryLevelEvent(LevelResult result, CrushLevelReplyMessage reply)
        {
            ReplyCrushStoryLevelEvent?.Invoke(result, reply);
        }

        #endregion ReplyCrushStoryLevelEvent

        #region ReplyResetLevelChallengeCountEvent

        public void RaiseReplyResetLevelChallengeCountEvent(LevelResult result)
        {
            ReplyResetLevelChallengeCountEvent?.Invoke(result);
        }

        #endregion ReplyResetLevelChallengeCountEvent

        #region ReplyStartEndlessLevelEvent

        public void RaiseReplyStartEndlessLevelEvent(LevelResult result)
        {
            ReplyStartEndlessLevelEvent?.Invoke(result);
        }

        #endregion ReplyStartEndlessLevelEvent

        #region ReplyEndEndlessLevelEvent

        public void RaiseReplyEndEndlessLevelEvent(LevelResult result, LevelEndReplyMessage reply)
        {
            ReplyEndEndlessLevelEvent?.Invoke(result, reply);
        }

        #endregion ReplyEndEndlessLevelEvent

        #region ReplyClaimDailyRewardEvent

        public void RaiseReplyClaimDailyRewardEvent(DailyRewardResult result, RewardReplyMessage reply)
        {
            ReplyClaimDailyRewardEvent?.Invoke(result, reply);
        }

        #endregion ReplyClaimDailyRewardEvent

        #region ReplySetTutorialStateEvent

        public void RaiseReplySetTutorialStateEvent(TutorialResult result, int state)
        {
            ReplySetTutorialStateEvent?.Invoke(result, state);
        }

        #endregion ReplySetTutorialStateEvent

        #region ReplyGetTutorialStateEvent

        public void RaiseReplyGetTutorialStateEvent(TutorialResult result, int state)
        {
            ReplyGetTutorialStateEvent?.Invoke(result, state);
        }

        #endregion ReplyGetTutorialStateEvent

        #region NotifyPaymentErrorEvent

        /// <summary>
        /// Takes a float directly, so callers can pass a fractional amount. The message path reads
        /// an Int32 and cannot produce one.
        /// </summary>
        public void RaiseNotifyPaymentErrorEvent(CurrencyType currency, float amount)
        {
            NotifyPaymentErrorEvent?.Invoke(currency, amount);
        }

        #endregion NotifyPaymentErrorEvent

        #region NotifyUseFragmentErrorEvent

        public void RaiseNotifyUseFragmentErrorEvent(string fragmentID, int amount)
        {
            NotifyUseFragmentErrorEvent?.Invoke(fragmentID, amount);
        }

        #endregion NotifyUseFragmentErrorEvent

        #region ReplyReviveCharacterEvent

        public void RaiseReplyReviveCharacterEvent(ReviveResult result)
        {
            ReplyReviveCharacterEvent?.Invoke(result);
        }

        #endregion ReplyReviveCharacterEvent

        #region ReplyGetLadderGroupUpStateEvent

        /// <summary>
        /// The parameter names mark the first group as the last one and the second as the current
        /// one. The handler passes its two reads in that same order.
        /// </summary>
        public void RaiseReplyGetLadderGroupUpStateEvent(LadderTournamentGroup last, LadderTournamentGroup current)
        {
            ReplyGetLadderGroupUpStateEvent?.Invoke(last, current);
        }

        #endregion ReplyGetLadderGroupUpStateEvent

        #region ReplyClaimMailRewardEvent

        public void RaiseReplyClaimMailRewardEvent(MailResult result, RewardReplyMessage reply)
        {
            ReplyClaimMailRewardEvent?.Invoke(result, reply);
        }

        #endregion ReplyClaimMailRewardEvent

        #region ReplyClaimLadderGroupUpReward

        public void RaiseReplyClaimLadderGroupUpRewardEvent(LadderGroupUpResult result, RewardReplyMessage reply)
        {
            ReplyClaimLadderGroupUpRewardEvent?.Invoke(result, reply);
        }

        #endregion ReplyClaimLadderGroupUpReward

        #region ReplyRemoveItemNewFlagEvent

        public void RaiseReplyRemoveItemNewFlagEvent(RemoveItemNewFlagResult result, string itemID)
        {
            ReplyRemoveItemNewFlagEvent?.Invoke(result, itemID);
        }

        #endregion ReplyRemoveItemNewFlagEvent

        #region ReplyPopupEvent

        public void RaiseReplyPopupEvent(ReplyPopupResult result, PopupReplyMessage reply)
        {
            ReplyPopupEvent?.Invoke(result, reply);
        }

        #endregion ReplyPopupEvent

        #region ReplyVerifyPopupItemEvent

        public void RaiseReplyVerifyPopupItemEvent(ReplyPopupResult result, PopupReplyMessage reply)
        {
            ReplyVerifyPopupItemEvent?.Invoke(result, reply);
        }

        #endregion ReplyVerifyPopupItemEvent

        #region ReplyClaimPackageShopItemEvent

        public void RaiseReplyClaimPackageShopItemEvent(InventoryResult result, int id)
        {
            ReplyClaimPackageShopItemEvent?.Invoke(result, id);
        }

        #endregion ReplyClaimPackageShopItemEvent

        /// <summary>
        /// These Raise methods sit outside the per-event regions but work the same way as the ones
        /// above.
        /// </summary>
        public void RaiseReplyStartTimeGachaboxCountdownEvent(GachaboxResult result, int itemID)
        {
            ReplyStartTimeGachaboxCountdownEvent?.Invoke(result, itemID);
        }

        /// <summary>
        /// Takes the flag and remaining time in the same order the slot countdown handler reads
        /// them.
        /// </summary>
        public void RaiseReplyGetFreeSlotGachaboxCountDownEvent(bool isCountDown, TimeSpan remainTime)
        {
            ReplyGetFreeSlotGachaboxCountDownEvent?.Invoke(isCountDown, remainTime);
        }

        public void RaiseReplyGetNormalSlotGachaboxCountDownEvent(bool isCountDown, TimeSpan remainTime)
        {
            ReplyGetNormalSlotGachaboxCountDownEvent?.Invoke(isCountDown, remainTime);
        }

        public void RaiseReplyClaimTimeGachaboxEvent(GachaboxResult result, TimeGachaboxReplyMessage replyMsg)
        {
            ReplyClaimTimeGachaboxEvent?.Invoke(result, replyMsg);
        }

        public void RaiseReplyPayTimeGachaboxEvent(GachaboxResult result, int itemID)
        {
            ReplyPayTimeGachaboxEvent?.Invoke(result, itemID);
        }

        public void RaiseReplyUnlockLevelChapterEvent(LevelResult result, int chapterID)
        {
            ReplyUnlockLevelChapterEvent?.Invoke(result, chapterID);
        }

        public void RaiseReplyCancelBuyShopItemEvent(InventoryResult result, int id)
        {
            ReplyCancelBuyShopItemEvent?.Invoke(result, id);
        }

        /// <summary>
        /// Mission id first, then state, matching the order the notify handler uses.
        /// </summary>
        public void RaiseNotifyTutorialMissionStateEvent(int missionID, MissionState state)
        {
            NotifyTutorialMissionStateEvent?.Invoke(missionID, state);
        }

        public void RaiseNotifyBeginGameEvent()
        {
            NotifyBeginGameEvent?.Invoke();
        }

        public void RaiseReplySetTriggerTutorialStateEvent(TutorialResult result, uint triggerState)
        {
            ReplySetTriggerTutorialStateEvent?.Invoke(result, triggerState);
        }

        /// <summary>
        /// Only the state, with no result code, matching the get-trigger handler.
        /// </summary>
        public void RaiseReplyGetTriggerTutorialStateEvent(uint triggerState)
        {
            ReplyGetTriggerTutorialStateEvent?.Invoke(triggerState);
        }

        public void RaiseReplyViewAdEvent(ViewAdResult result, ViewAdReplyMessage replyMsg)
        {
            ReplyViewAdEvent?.Invoke(result, replyMsg);
        }

        public void RaiseReplyRedeemGiftEvent(GiftResult result, RewardReplyMessage reply)
        {
            ReplyRedeemGiftEvent?.Invoke(result, reply);
        }

        #endregion notify error handler

        /// <summary>
        /// A plain get and set with no checks. Assigning null is allowed, and nothing in this class
        /// reacts when the value changes.
        /// </summary>
        public IServerService ServerService
        {
            get
            {
                return serverService;
            }

            set
            {
                serverService = value;
            }
        }

        /// <summary>
        /// A thin wrapper, so the registration list reads as pairs of id and method. Every
        /// registration goes into the single handlers table.
        /// </summary>
        private void RegisterHandler(ushort msgType, NetworkMessageDelegate handler)
        {
            handlers.RegisterHandler(msgType, handler);
        }

        /// <summary>
        /// Always returns the same object. The first use of Nested.instance makes Nested's type
        /// initializer run, which calls the private constructor and registers every handler.
        /// </summary>
        public static ClientService Instance { get { return Nested.instance; } }

        /// <summary>
        /// Holds the instance in its own nested type, so building it belongs to Nested's type
        /// initializer rather than ClientService's. The CLR runs a type initializer only once, at
        /// or before the first access to the field, so only one ClientService is built.
        /// </summary>
        private class Nested
        {
            internal static readonly ClientService instance = new ClientService();
        }
    }
}
