/*
 * Runs the game's server logic on the client. It checks requests for purchases, upgrades, gacha
 * draws, level runs, mission claims and ad rewards against the static GameDataSet, then changes
 * the player, inventory and state records. After a change it usually writes them with the Save
 * methods, pushes them to the client with the Sync methods, and answers through the matching
 * clientService Raise...Event call. Init must run first: it loads the records, builds the
 * objective manager, and hooks up login/logout, network replies and platform purchase callbacks.
 * After a session logs in, networkMode becomes Online, and username, icon, mail, gift-code and
 * ladder requests go to remoteServerService, whose replies are applied back here. Timers from
 * timeService drive heart refills and the midnight daily reset, and many actions compare gold and
 * diamonds before and after to report the change.
 */
using Gravity;
using Lidgren.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Gravity.IxvoVia
{
    ///
    /// 客户端使用的服务，单机逻辑实现在此
    ///
    public class LocalServerService : IServerService
    {
        // 网络模式
        public enum NetworkMode
        {
            Offline,    // 单机模式
            Online,     // 联网模式
        }

        /// <summary>
        /// One logger for the class, tagged with the declaring type found through reflection when
        /// the static field is initialised.
        /// </summary>
        private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Raised at the end of both session handlers, after networkMode has changed. The null
        /// check lets the event fire with no subscribers.
        /// </summary>
        public event Action NetworkModeChanged;
        /// <summary>
        /// Raised on every login right after the four message objects are recreated and before
        /// their change handlers are attached and data is requested. Subscribers can read the new
        /// instances through the public properties at that point.
        /// </summary>
        public event Action MessageCreated;

        // 运行时数据

        public const int StaminaDCCount = 10;
        // 用于记录看广告获得的奖励
        private List<Reward> viewAdRewardList;

        /// <summary>
        /// Pending midnight task. A non-null value means one is scheduled, and
        /// DailyResetCountdownTask uses that to avoid scheduling a second one. OnDailyReset clears
        /// it before scheduling the next day.
        /// </summary>
        private IEnumerator dailyResetTask;
        /// <summary>
        /// Pending one-heart refill task. It is non-null while a refill is scheduled;
        /// DoStartRefillHeartTask refuses to start another, and EndHeart and RefillHeartCallback
        /// set it back to null.
        /// </summary>
        private IEnumerator heartRefillTask;

        /// <summary>
        /// Starts as Offline, the enum's first member and so its default value. It becomes Online
        /// only in SessionController_LoggedIn and goes back to Offline in
        /// SessionController_LoggedOut; the account, mail, gift and ladder calls branch on it.
        /// </summary>
        private NetworkMode networkMode;
        /// <summary>
        /// Token from a successful ladder tournament start reply. It is sent back inside the end
        /// message and set to an empty string when any end reply arrives.
        /// </summary>
        private string ladderTournamentToken;

        /// <summary>
        /// Player record loaded from the database in Init. Nearly every method reads or writes it
        /// without a null check, so Init must have run first.
        /// </summary>
        public Player player;
        /// <summary>
        /// Inventory record loaded in Init. The Add* helpers and the upgrade, sell and exchange
        /// methods change it directly and then call SaveInventory and SyncInventory.
        /// </summary>
        public Inventory inventory;
        /// <summary>
        /// Persistent progress: level and chapter states, missions, ad counts, gacha slots and
        /// popup counters. It is loaded in Init and written with SaveState.
        /// </summary>
        private State state;
        /// <summary>
        /// Recreated on every login and filled by OnPushGameStateData. Its PropertyChanged handler
        /// copies ladder fields into player. It stays null until the first login.
        /// </summary>
        private GameStateMessage gameStateMessage;
        /// <summary>
        /// Recreated on every login. Account pushes deserialize into it, and
        /// HandleAccountMessagePropertyChanged copies user ID, name and icon into player.
        /// </summary>
        private AccountMessage accountMessage;
        /// <summary>
        /// Mailbox data from the server, recreated on login and filled by OnPushMailboxData.
        /// </summary>
        private MailboxMessage mailboxMessage;
        /// <summary>
        /// Social data recreated on login. Changes to its Friends collection post the friend-count
        /// objective.
        /// </summary>
        private SocialMessage socialMessage;
        /// <summary>
        /// Replaced as a whole by the noticeboard reply. Before the first reply it is null.
        /// </summary>
        private NoticeboardMessage noticeboardMessage;
        /// <summary>
        /// Created empty in Init and cleared on both login and logout.
        /// </summary>
        private Dictionary<PopupCondition, PopupData> popupMessageDic;

        // 网络通讯协议
        internal ClientService clientService;
        /// <summary>
        /// Target for requests that need the server (username, icon, mail claim, gift codes, ladder
        /// start/end). Every call site first checks that networkMode is Online.
        /// </summary>
        internal IServerNetworkService remoteServerService;

        /// <summary>
        /// Scheduler for the heart refill and daily reset tasks. It is taken from
        /// TimeService.Instance in Init.
        /// </summary>
        private TimeService timeService;
        /// <summary>
        /// Storage backend. Init loads it and reads the three records from it, the Save methods
        /// pass records to Update, and Shutdown closes it.
        /// </summary>
        private DatabaseService database;
        /// <summary>
        /// Static configuration: shop, item, level, mission, gacha and product tables. It is
        /// initialised in Init before any record is used.
        /// </summary>
        private GameDataSet gameData;
        /// <summary>
        /// Tracks mission and achievement progress. PostEvent calls throughout the class feed it
        /// KPI values, and its ObjectiveStateChanged event triggers SyncState.
        /// </summary>
        public ObjectiveManager objectiveManager;
        /// <summary>
        /// Seeded once in Init from Utility.GenerateRandomInt32. It is shared by gacha draws, daily
        /// mission picks, daily sign-in gacha, level reward rolls and popup package choice.
        /// </summary>
        private System.Random random;

        /// <summary>
        /// ID of the story level most recently started through StartStoryLevel or
        /// FreeStartStoryLevel. EndStoryLevel, ad handling, revive pricing and popups read it, and
        /// nothing here clears it when a level ends.
        /// </summary>
        private int startedStoryLevelID;
        /// <summary>
        /// Set when a story level starts and cleared at the end of EndStoryLevel. EndStoryLevel
        /// refuses with NotStarted while it is false.
        /// </summary>
        private bool storyLevelStarted;
        /// <summary>
        /// Guards EndEndlessLevel the same way. It is cleared before the end message is processed,
        /// so a second end call is refused.
        /// </summary>
        private bool endlessLevelStarted;
        /// <summary>
        /// Ladder group recorded at BeginGame and at each endless start. GetLadderGroupUpState and
        /// ClaimLadderGroupUpReward compare it with the current group to find promotions.
        /// </summary>
        private LadderTournamentGroup lastLadderGroup;
        /// <summary>
        /// Length of the last endless run, computed when EndEndlessLevel runs and reset to zero on
        /// start.
        /// </summary>
        private TimeSpan endlessLevelElapseTime = TimeSpan.Zero;
        /// <summary>
        /// Start time of the current endless run, used to compute endlessLevelElapseTime at the
        /// end.
        /// </summary>
        private DateTime startEndlessLevelTime;

        /// <summary>
        /// Read-only view of networkMode for callers that choose between local and online
        /// behaviour.
        /// </summary>
        public NetworkMode Mode
        {
            get { return networkMode; }
        }

        /// <summary>
        /// Subscribes this instance's handlers to the ClientNetworkService singleton's reply and
        /// push events. Init calls it once; another call would add a second copy of every handler.
        /// </summary>
        private void InitRemote()
        {
            ClientNetworkService networkService = ClientNetworkService.Instance;
            networkService.ReplyLoginEvent += OnReplyLogin;
            networkService.ReplyLogoutEvent += OnReplyLogout;
            networkService.PushGameStateDataEvent += OnPushGameStateData;
            networkService.PushAccountDataEvent += OnPushAccountData;
            networkService.PushMailboxDataEvent += OnPushMailboxData;
            networkService.PushSocialDataEvent += OnPushSocialData;
            networkService.ReplyGetNoticeboardEvent += OnReplyGetNoticeboard;
            networkService.ReplySetUsernameEvent += OnSetUsernameEvent;
            networkService.ReplySetUserIconEvent += OnSetUserIconEvent;
            networkService.ReplyStartLadderTournamentEvent += OnStartLadderTournamentEvent;
            networkService.ReplyEndLadderTournamentEvent += OnEndLadderTournamentEvent;
            networkService.ReplyClaimMailRewardEvent += OnClaimMailRewardEvent;
            networkService.ReplyRedeemGiftEvent += OnReplyRedeemGiftEvent;
        }

        /// <summary>
        /// Starts the local game session only on a successful login reply. Failed replies are
        /// ignored here.
        /// </summary>
        private void OnReplyLogin(LoginResult result)
        {
            if (result == LoginResult.Success)
            {
                BeginGame();
            }
        }

        /// <summary>
        /// Ends the local session for any logout reply, whatever its result.
        /// </summary>
        private void OnReplyLogout(LoginResult result)
        {
            EndGame();
        }

        /// <summary>
        /// Deserializes into the message created at login. Property changes raised during
        /// deserialization reach HandleGameStateMessagePropertyChanged, which copies ladder values
        /// into player and saves.
        /// </summary>
        private void OnPushGameStateData(NetBuffer buffer)
        {
            gameStateMessage.Deserialize(buffer);
        }

        /// <summary>
        /// Deserializes the account push into accountMessage. The PropertyChanged handler mirrors
        /// user ID, name and icon into player.
        /// </summary>
        private void OnPushAccountData(NetBuffer buffer)
        {
            accountMessage.Deserialize(buffer);
        }

        /// <summary>
        /// Deserializes the mailbox push into the mailboxMessage created at login.
        /// </summary>
        private void OnPushMailboxData(NetBuffer buffer)
        {
            mailboxMessage.Deserialize(buffer);
        }

        /// <summary>
        /// Deserializes the social push. Changes to the friend list raise
        /// HandleFriendsCollectionChanged.
        /// </summary>
        private void OnPushSocialData(NetBuffer buffer)
        {
            socialMessage.Deserialize(buffer);
        }

        /// <summary>
        /// Replaces the cached noticeboard with the message object from the reply.
        /// </summary>
        private void OnReplyGetNoticeboard(NoticeboardMessage msg)
        {
            noticeboardMessage = msg;
        }

        /// <summary>
        /// Passes the server's username result straight to the client-side listeners.
        /// </summary>
        private void OnSetUsernameEvent(AccountResult result)
        {
            clientService.RaiseReplySetUsernameEvent(result);
        }
        /// <summary>
        /// Passes the server's icon result straight to the client-side listeners.
        /// </summary>
        private void OnSetUserIconEvent(AccountResult result)
        {
            clientService.RaiseReplySetUserIconEvent(result);
        }

        /// <summary>
        /// Keeps the token only when the server accepted the start; on any other result the
        /// previous token stays.
        /// </summary>
        private void OnStartLadderTournamentEvent(LadderTournamentResult result, string token)
        {
            if (result == LadderTournamentResult.Success)
            {
                ladderTournamentToken = token;
            }
        }

        /// <summary>
        /// Clears the token whatever the result, so a later end message starts with an empty token
        /// until a new start succeeds.
        /// </summary>
        private void OnEndLadderTournamentEvent(LadderTournamentResult result)
        {
            ladderTournamentToken = string.Empty;
        }

        /// <summary>
        /// Applies mail attachments locally only on success, then writes and pushes all three
        /// records. The client hears the result in every case.
        /// </summary>
        private void OnClaimMailRewardEvent(MailResult result, RewardReplyMessage msg)
        {
            if (result == MailResult.Success)
            {
                foreach (var reward in msg.Rewards)
                {
                    // Goes through the amount overload: currency rewards are multiplied by the
                    // currency item's unit amount, fragments and special items take the amount
                    // directly, and other types get one copy per unit.
                    AddItem(reward.GetItemRef(), reward.Amount);
                }
                SavePlayer();
                SaveState();
                SaveInventory();
                SyncPlayer();
                SyncState();
                SyncInventory();
            }
            clientService.RaiseReplyClaimMailRewardEvent(result, msg);
        }

        /// <summary>
        /// Gift code reply from the server. On failure it only relays the result; on success it
        /// grants every reward locally before relaying.
        /// </summary>
        private void OnReplyRedeemGiftEvent(GiftResult result, RewardReplyMessage replyMsg)
        {
            if (result != GiftResult.Success)
            {
                clientService.RaiseReplyRedeemGiftEvent(result, replyMsg);
                return;
            }

            // Same granting path as mail rewards, so a reward of type Currency with amount 3 adds
            // three times the currency item's unit amount.
            foreach (var reward in replyMsg.Rewards)
            {
                AddItem(reward.GetItemRef(), reward.Amount);
            }
            SavePlayer();
            SaveInventory();
            SaveState();
            SyncPlayer();
            SyncInventory();
            SyncState();
            clientService.RaiseReplyRedeemGiftEvent(result, replyMsg);
        }

        /// <summary>
        /// Undoes one shop purchase of a power-up: it refunds the listed IntPrice in its currency
        /// and removes one from the owned count. Only PowerUp entries are handled; other categories
        /// return without a reply.
        /// </summary>
        public void CancelBuyShopItem(int id)
        {
            // Balances are taken before the refund so the gain can be reported afterwards.
            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            ShopItemData data = gameData.GetShopItemData(id);
            if (data == null)
            {
                clientService.RaiseReplyCancelBuyShopItemEvent(InventoryResult.InvalidItemID, id);
                return;
            }
            if (data.Category == ShopCategory.PowerUp)
            {
                PowerUpItem powerUpItem = inventory.GetPowerUpItemByItemID(data.ItemRef.ItemID);
                if (powerUpItem == null)
                {
                    clientService.RaiseReplyCancelBuyShopItemEvent(InventoryResult.InvalidItemID, id);
                    return;
                }

                // A count of zero or below means there is nothing to take back, so InvalidAmount
                // is returned and nothing is refunded.
                if (powerUpItem.Count <= 0)
                {
                    clientService.RaiseReplyCancelBuyShopItemEvent(InventoryResult.InvalidAmount, id);
                    return;
                }

                // The refund uses the undiscounted IntPrice and covers only gold and diamonds;
                // other currencies return nothing.
                if (data.Currency == CurrencyType.Gold)
                {
                    AddGold(data.IntPrice);
                }
                else if (data.Currency == CurrencyType.Diamond)
                {
                    AddRuble(data.IntPrice);
                }
                // Takes one away, floored at zero.
                powerUpItem.Count = UnityEngine.Mathf.Max(0, powerUpItem.Count - 1);
                SavePlayer();
                SaveInventory();
                SyncPlayer();
                SyncInventory();
                clientService.RaiseReplyCancelBuyShopItemEvent(InventoryResult.Success, id);

                // Difference after minus before, so a positive value is the refund just credited,
                // reported with the new balance.
                long goldDiff = player.Gold - goldTemp;
                if (goldDiff > 0)
                {
                    DCCoin.gain("CoinGainCancelBuyProp", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
                }
                goldDiff = player.Diamond - rubleTemp;
                if (goldDiff > 0)
                {
                    DCCoin.gain("CoinGainCancelBuyProp", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
                }
                // Sends a named analytics event chosen by the power-up's category, using the same
                // names as UsePowerUpItem. Categories outside the four listed send nothing.
                var powerUpData = gameData.GetPowerUpItemData(powerUpItem.ItemID);
                if (powerUpData != null)
                {
                    switch (powerUpData.Category)
                    {
                        case PowerUpItemCategory.AddHPItem:
                            DCEvent.onEvent("UseShield");
                            break;
                        case PowerUpItemCategory.BoostItem:
                            DCEvent.onEvent("UseRush");
                            break;
                        case PowerUpItemCategory.CoinScaleItem:
                            DCEvent.onEvent("UseMagnet");
                            break;
                        case PowerUpItemCategory.ScoreScaleItem:
                            DCEvent.onEvent("UseDoubleCoin");
                            break;
                        default:
                            break;
                    }
                }

            }
        }

        /// <summary>
        /// Validates a direct item purchase and charges it. Only Character items get past the type
        /// check; the character must exist in data, paymentIndex must fall inside its Payments
        /// list, and it must not already be owned.
        /// </summary>
        public void BuyItem(ItemType itemType, string itemID, int paymentIndex)
        {
            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            Payment payment = null;
            if (itemType == ItemType.Character)
            {
                CharacterItemData characterItemData = gameData.GetCharacterItemData(itemID);
                if (characterItemData == null)
                {
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidItemID);
                    return;
                }

                // Valid indexes run from 0 to Payments.Count - 1. With two payment options, index
                // 2 or -1 is refused as InvalidPayment.
                if (paymentIndex < 0 || paymentIndex >= characterItemData.Payments.Count)
                {
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidPayment);
                    return;
                }

                CharacterItem item = inventory.GetCharacterItemByItemID(itemID);
                if (item != null)
                {
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.AlreadyBought);
                    return;
                }
                // Every other type has returned by this point, so payment is set whenever the code
                // below runs.
                payment = characterItemData.Payments[paymentIndex];
            }
            else
            {
                clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidItemType);
                return;
            }

            // Real-money prices cannot be paid through this path and are refused before anything
            // is charged.
            if (payment.Currency == CurrencyType.CNY)
            {
                clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidPayment);
                return;
            }

            // BuyCharacter repeats the checks, tests affordability, spends, grants, saves, syncs
            // and sends the reply.
            LocalBuyItem(itemType, itemID, paymentIndex);

            if (itemType == ItemType.Character)
            {
                // Before minus after, so a positive value is the amount spent. Example: 1000 gold
                // before and 600 after reports a 400 loss with balance 600.
                long goldDiff = goldTemp - player.Gold;
                if (goldDiff > 0)
                {
                    DCCoin.lost("BuyCharacter", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
                }
                goldDiff = rubleTemp - player.Diamond;
                if (goldDiff > 0)
                {
                    DCCoin.lost("BuyCharacter", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
                }
            }
            else if (itemType == ItemType.Pet)
            {
                long goldDiff = goldTemp - player.Gold;
                if (goldDiff > 0)
                {
                    DCCoin.lost("BuyPet", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
                }
                goldDiff = rubleTemp - player.Diamond;
                if (goldDiff > 0)
                {
                    DCCoin.lost("BuyPet", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
                }
            }
        }

        /// <summary>
        /// Buys a shop entry by ID. The steps run in order: look up the entry, apply the discount,
        /// check affordability, apply category limits, then either hand real-money items to
        /// CheckBuy or grant in-game purchases at once.
        /// </summary>
        public void BuyShopItem(int id)
        {
            ShopItemData data = gameData.GetShopItemData(id);
            if (data == null)
            {
                clientService.RaiseReplyBuyShopItemEvent(InventoryResult.InvalidItemID, id, string.Empty);
                return;
            }

            int price = data.IntPrice;
            // Example: a gold pack listed at 100 with CoinSaleDiscount 0.8 costs 80. Entries that
            // are neither gold currency nor hearts keep the listed price.
            price = CalculateDiscount(data, price);

            // CanAfford is always true for CNY, so real-money entries pass this check and reach
            // the CheckBuy branch below.
            if (!CanAfford(data.Currency, price))
            {
                // Out-of-money replies also trigger the payment error notification inside
                // GetInventoryOutOfMoneyError.
                clientService.RaiseReplyBuyShopItemEvent(GetInventoryOutOfMoneyError(data.Currency, data.IntPrice), id, string.Empty);
                return;
            }

            if (data.Category == ShopCategory.PowerUp)
            {
                PowerUpItem powerUpItem = inventory.GetPowerUpItemByItemID(data.ItemRef.ItemID);
                // A stack already at 9999 blocks further purchases; below that, or when the item
                // is not owned yet, the purchase continues.
                if (powerUpItem != null && powerUpItem.Count >= 9999)
                {
                    clientService.RaiseReplyBuyShopItemEvent(InventoryResult.ReachItemMaxCount, id, string.Empty);
                    return;
                }
            }
            else if (data.Category == ShopCategory.Package)
            {
                PackageItemData packageData = gameData.GetPackageItemData(data.ItemRef.ItemID);
                // Package categories are bit flags in PaymentState. A package whose flag is
                // already set is treated as already bought.
                if (CheckPackageFlag(packageData.ItemCategory))
                {
                    clientService.RaiseReplyBuyShopItemEvent(InventoryResult.AlreadyBought, id, string.Empty);
                    return;
                }
            }

            if (data.Currency == CurrencyType.CNY)
            {
                // For real money the success callback starts a platform purchase, and the item is
                // granted later in OnPurchaseSucceeded. The failure callback reports
                // PurchaseFailed and stops the main menu mask if the menu exists.
                LocalMode.Instance.CheckBuy(data.GeneralPrice, data.Currency, () => { PurchaseProductItem(data.ProductID); }, data.ShopPoint, () =>
                {
                    clientService.RaiseReplyBuyShopItemEvent(InventoryResult.PurchaseFailed, id, string.Empty);
                    var instance = InstanceManager.Instance;
                    if (instance != null && instance.mainMenu != null)
                    {
                        instance.mainMenu.StopMaskTask();
                    }
                });
                return;
            }

            // Spends the discounted price, grants the item, saves and syncs, and only then reports
            // success to the client.
            LocalAddShopItem(id);
            clientService.RaiseReplyBuyShopItemEvent(InventoryResult.Success, id, string.Empty);
        }

        /// <summary>
        /// Grants a shop package with no affordability or category checks. LocalAddShopItem still
        /// calls Spend with the entry's discounted price and currency.
        /// </summary>
        public void ClaimPackageShopItem(int id)
        {
            // 获得商城礼包（需求变更，不再显示网络错误，不用检查网络连接错误）
            LocalAddShopItem(id);
            clientService.RaiseReplyClaimPackageShopItemEvent(InventoryResult.Success, id);
        }

        /// <summary>
        /// Wraps LocalClaimDailyReward, which does the sign-in work and sends its own reply, and
        /// reports any gold or diamond gain to DCCoin.
        /// </summary>
        public void ClaimDailyReward()
        {
            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            LocalClaimDailyReward();
            long goldDiff = player.Gold - goldTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("ClaimDailySignInReward", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
            }
            goldDiff = player.Diamond - rubleTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("ClaimDailySignInReward", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
            }
            // 签到（需求变更，不再显示网络错误，不用检查网络连接错误）
        }

        /// <summary>
        /// Grants the VIP reward for a level. The mission must exist, be Completed rather than
        /// Uncompleted or Claimed, match the player's current VipLevel, and have VipData.
        /// </summary>
        public void ClaimVipReward(int vipLevel)
        {
            MissionMessage mission = state.GetVipMission(vipLevel);
            if (mission == null)
            {
                clientService.RaiseReplyClaimVipRewardEvent(MissionResult.InvalidMissionID);
                return;
            }
            if (mission.State == MissionState.Uncompleted)
            {
                clientService.RaiseReplyClaimVipRewardEvent(MissionResult.UncompletedMission);
                return;
            }
            if (mission.State == MissionState.Claimed)
            {
                clientService.RaiseReplyClaimVipRewardEvent(MissionResult.AlreadyClaimed);
                return;
            }
            // Only the reward for the current VIP level can be claimed; lower or higher levels are
            // refused as InvalidMissionID.
            if (vipLevel != player.VipLevel)
            {
                clientService.RaiseReplyClaimVipRewardEvent(MissionResult.InvalidMissionID);
                return;
            }
            VipData vipData = gameData.GetVipData(vipLevel);
            if (vipData == null)
            {
                logger.Error("VipData is null");
                clientService.RaiseReplyClaimVipRewardEvent(MissionResult.InvalidMissionID);
                return;
            }
            // Marked Claimed before the rewards are added, so a repeated call gets AlreadyClaimed.
            // ResetVipMissions turns it back to Completed at the daily reset.
            mission.State = MissionState.Claimed;
            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            // Adds the VIP level's DailyRewards, saves, syncs and sends the Success reply itself.
            LocalClaimVipReward(vipLevel);
            long goldDiff = player.Gold - goldTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("ClaimVIPReward", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
            }
            goldDiff = player.Diamond - rubleTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("ClaimVIPReward", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
            }
        }

        /// <summary>
        /// The rename objective is posted before the online check, so it counts even when the
        /// request is refused as NeedOnline.
        /// </summary>
        public void SetUsername(string name)
        {
            // Posts the rename KPI with no value argument.
            this.objectiveManager.PostEvent(KPIType.ChangeUserNameCount);
            if (networkMode == NetworkMode.Offline)
            {
                clientService.RaiseReplySetUsernameEvent(AccountResult.NeedOnline);
                return;
            }
            remoteServerService.SetUsername(name);
        }

        /// <summary>
        /// Icon changes need the server. Offline they are refused with NeedOnline, and online the
        /// server's reply comes back through OnSetUserIconEvent.
        /// </summary>
        public void SetUserIcon(string iconName)
        {
            if (networkMode == NetworkMode.Offline)
            {
                clientService.RaiseReplySetUserIconEvent(AccountResult.NeedOnline);
            }
            else
            {
                remoteServerService.SetUserIcon(iconName);
            }
        }

        /// <summary>
        /// Mail rewards come only from the server. Offline the call returns without any reply;
        /// online the reply comes through OnClaimMailRewardEvent, which grants the attachments.
        /// </summary>
        public void ClaimMailReward(int mailID)
        {
            if (networkMode == NetworkMode.Offline)
            {
                return;
            }
            remoteServerService.ClaimMailReward(mailID);
        }

        /// <summary>
        /// Sends Character purchases to BuyCharacter and refuses other types with InvalidItemType.
        /// </summary>
        private void LocalBuyItem(ItemType itemType, string itemID, int payment)
        {
            if (itemType == ItemType.Character)
            {
                BuyCharacter(itemID, payment);
            }
            else
            {
                clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidItemType);
                return;
            }
        }

        /// <summary>
        /// Completes a shop purchase whose price has been approved: posts KPI events for the item
        /// kind, enforces one-time packages, spends the discounted price, grants the item, then
        /// saves and syncs all three records. It assumes the shop ID exists, because data is used
        /// without a null check.
        /// </summary>
        private void LocalAddShopItem(int id)
        {
            ShopItemData data = gameData.GetShopItemData(id);
            // The branch is chosen first by the referenced item's type and then by the shop
            // category, so only one of these KPI blocks runs for an entry.
            if (data.ItemRef.ItemType == ItemType.Currency)
            {
                CurrencyItemData currencyData = gameData.GetCurrencyItemData(data.ItemRef.ItemID);
                if (currencyData.CurrencyType == CurrencyType.Diamond)
                {
                    // Diamond packs count once as a purchase and again by the pack's diamond
                    // amount.
                    objectiveManager.PostEvent(KPIType.BuyRubleTime, 1);
                    objectiveManager.PostEvent(KPIType.BuyRubleCount, currencyData.Amount);
                }
            }
            else if (data.ItemRef.ItemType == ItemType.PowerUpItem)
            {
                PowerUpItemData powerUpData = gameData.GetPowerUpItemData(data.ItemRef.ItemID);
                if (powerUpData.Category == PowerUpItemCategory.BoostItem)
                {
                    // This KPI receives the shop entry ID as its value, not a count.
                    this.objectiveManager.PostEvent(KPIType.BuyBoostPowerUpItemCount, id);
                }

                objectiveManager.PostEvent(KPIType.BuyAnyShopConsumeProp);
            }
            else if (data.Category == ShopCategory.Package)
            {
                PackageItemData packageData = gameData.GetPackageItemData(data.ItemRef.ItemID);
                this.objectiveManager.PostEvent(KPIType.BuySomeShopPackage, id);
                // Counts the diamonds inside diamond bundles toward the diamond-purchase
                // objective.
                BuyDiamondPostEvent(packageData);
                // For packages that cannot be bought twice, a flag that is already set stops here
                // before any spend or grant. Otherwise the flag is set now so later attempts are
                // blocked.
                if (packageData.IsRepeatBuy == false)
                {
                    if (CheckPackageFlag(packageData.ItemCategory))
                    {
                        return;
                    }
                    SetPackageFlag(packageData.ItemCategory);
                }
                this.objectiveManager.PostEvent(KPIType.BuyPackageCount);

            }
            else if (data.Category == ShopCategory.Heart)
            {
                this.objectiveManager.PostEvent(KPIType.BuyHeartCount);
            }
            objectiveManager.PostEvent(KPIType.GoToShopBuyAnyItem);

            // Recomputes the discounted price the same way BuyShopItem did, so the amount spent
            // matches the amount checked.
            int price = data.IntPrice;
            price = CalculateDiscount(data, price);

            // For CNY entries this spends nothing, because Spend deducts no in-game balance for
            // that currency.
            Spend(data.Currency, price);

            // Adds one copy of the referenced item through the IItemData dispatcher. Packages
            // expand into their contents there.
            AddItem(data.ItemRef);

            SaveInventory();
            SavePlayer();
            SaveState();
            SyncInventory();
            SyncPlayer();
            SyncState();
        }

        /// <summary>
        /// Adds up the diamonds granted by a diamond bundle and posts the total to the
        /// diamond-count objective. Other package categories return at once.
        /// </summary>
        private void BuyDiamondPostEvent(PackageItemData package)
        {
            switch (package.ItemCategory)
            {
                case PackageCategoryFlag.BigDiamondBundle:
                case PackageCategoryFlag.LitteDiamondBundle:
                case PackageCategoryFlag.HugeDiamondBundle:
                    break;
                default:
                    return;
            }
            Reward reward = null;
            CurrencyItemData goldOrDiamond = null;
            // Indexes listed in GiveFlagIndexs are skipped, as are rewards that are not currency.
            for (int i = 0; i < package.Data.Count; ++i)
            {
                if (package.GiveFlagIndexs.Contains(i))
                {
                    continue;
                }

                reward = package.Data[i];
                if (reward.ItemType != ItemType.Currency)
                {
                    continue;
                }
                goldOrDiamond = gameData.GetCurrencyItemData(reward.ItemID);
                if (goldOrDiamond != null && goldOrDiamond.CurrencyType == CurrencyType.Diamond)
                {
                    // The total is unit amount times reward amount. Example: a diamond item worth
                    // 60 given with amount 2 posts 120.
                    objectiveManager.PostEvent(KPIType.BuyRubleCount, goldOrDiamond.Amount * reward.Amount);
                }
            }
        }
        /// <summary>
        /// True when any bit of the given category is set in the player's PackageFlag.
        /// </summary>
        private bool CheckPackageFlag(PackageCategoryFlag flag)
        {
            return (player.PaymentState.PackageFlag & flag) != PackageCategoryFlag.None;
        }

        /// <summary>
        /// Adds the category's bits to the player's flags. It is not saved here; the caller saves
        /// the player.
        /// </summary>
        private void SetPackageFlag(PackageCategoryFlag flag)
        {
            player.PaymentState.PackageFlag |= flag;
        }
        /// <summary>
        /// Daily sign-in. It refuses a second claim on the same day, moves the sign-in day counter
        /// forward, switches to reward stage B after day 7, and grants either the day's table
        /// rewards or, on day 7 of stage B, one gacha draw.
        /// </summary>
        private void LocalClaimDailyReward()
        {
            var now = Gravity.TimeUtility.Now();

            // A claim on the same calendar day as the last sign-in is refused and nothing changes.
            if (TimeUtility.IsSameDay(player.LastSignTime, now))
            {
                clientService.RaiseReplyClaimDailyRewardEvent(DailyRewardResult.AlreadyClaimed, null);
                return;
            }

            // Example: SignDays 7 with no VerifyDailyReward in between gives day 8, which is above
            // 7, so the stage becomes B and day stays 8.
            int day = player.SignDays + 1;
            if (day > 7)
            {
                player.SignStage = DailyRewardType.DailyReward_B;
            }

            // Uses the counter from before this claim: in stage B a counter already above 7 starts
            // again at day 1.
            if (player.SignStage == DailyRewardType.DailyReward_B && player.SignDays > 7)
            {
                day = 1;
            }
            // The counter and sign time are written before rewards are looked up.
            player.SignDays = day;
            player.LastSignTime = now;

            List<Reward> rewards = new List<Reward>();
            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            bool typeBsuccess = false;
            // Stage B day 7 draws one entry from the daily reward gacha box instead of using the
            // day table.
            if (player.SignStage == DailyRewardType.DailyReward_B && player.SignDays == 7)
            {
                GachaboxEntry entry = null;
                Gachabox gacha = gameData.dailyRewardGachaBox;
                // The point falls in [0, TotalWeight), since Random.Next excludes its upper bound,
                // and DrawItem maps it to an entry.
                int point = random.Next(0, gacha.TotalWeight);
                entry = gacha.DrawItem(point, false);

                ItemReferenceData itemRef = new ItemReferenceData(entry.ItemType, entry.ItemID);
                rewards.Add(new Reward(itemRef, entry.Amount));
                AddItem(itemRef.ItemType, itemRef.ItemID, entry.Amount);
                typeBsuccess = true;
            }
            else
            {
                // Other days look up the table row for the computed day number.
                DailyRewardData data = gameData.GetDailyRewardData(day);
                if (data == null)
                {
                    logger.Error("Invalid day");
                    clientService.RaiseReplyClaimDailyRewardEvent(DailyRewardResult.AlreadyClaimed, null);
                    return;
                }

                foreach (var rewardData in data.Rewards)
                {
                    int count = rewardData.Amount;
                    ItemReferenceData itemRef = rewardData.GetItemRef();
                    // The factor has a floor of 1. Example: factor 2 and a table amount of 50
                    // grant 100; a factor of 0 still grants 50.
                    int number = UnityEngine.Mathf.Max(1, player.PaymentState.DailyRewardFactor);
                    number *= count;
                    rewards.Add(new Reward(itemRef, number));
                    AddItem(itemRef.ItemType, itemRef.ItemID, number);
                }
            }
            SavePlayer();
            SaveInventory();
            SaveState();
            SyncPlayer();
            SyncInventory();
            SyncState();

            // The reply lists what was granted, with multiplied amounts. TypeBSuccess tells the
            // client it came from the gacha draw.
            RewardReplyMessage replyMsg = new RewardReplyMessage() { Rewards = rewards };
            if (typeBsuccess)
            {
                clientService.RaiseReplyClaimDailyRewardEvent(DailyRewardResult.TypeBSuccess, replyMsg);
            }
            else
            {
                clientService.RaiseReplyClaimDailyRewardEvent(DailyRewardResult.Success, replyMsg);
            }
        }

        /// <summary>
        /// Adds the VIP level's daily rewards, saves and syncs, then reports Success.
        /// ClaimVipReward has already marked the mission Claimed and checked the data.
        /// </summary>
        private void LocalClaimVipReward(int vipLevel)
        {
            VipData vipData = gameData.GetVipData(vipLevel);
            if (vipData == null)
            {
                logger.Error("VipData is null");
                clientService.RaiseReplyClaimVipRewardEvent(MissionResult.InvalidMissionID);
                return;
            }
            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            // Each reward goes through the amount overload, so currency amounts are multiplied by
            // the item's unit amount.
            foreach (var rewardData in vipData.DailyRewards)
            {
                ItemReferenceData itemRef = rewardData.GetItemRef();
                AddItem(itemRef.ItemType, itemRef.ItemID, rewardData.Amount);
            }

            SavePlayer();
            SaveInventory();
            SaveState();
            SyncPlayer();
            SyncInventory();
            SyncState();
            clientService.RaiseReplyClaimVipRewardEvent(MissionResult.Success);
        }

        /// <summary>
        /// Mirrors server ladder values into the local player. Only LadderGroup and LadderScore are
        /// copied; any other property name changes nothing and skips the save.
        /// </summary>
        private void HandleGameStateMessagePropertyChanged(object sender, string propertyName)
        {
            bool dirty = true;
            switch (propertyName)
            {
                // The property name arrives as a string, so these labels must match the message's
                // property names exactly.
                case "LadderGroup":
                    player.CurrentLadderGroup = gameStateMessage.LadderGroup;
                    break;
                case "LadderScore":
                    player.LadderScore = gameStateMessage.LadderScore;
                    break;
                default:
                    dirty = false;
                    break;
            }

            // Saves and pushes only when one of the known properties changed.
            if (dirty)
            {
                SavePlayer();
                SyncPlayer();
            }
        }

        /// <summary>
        /// Mirrors account identity fields from the server into the player, then saves and syncs.
        /// Unknown property names are ignored.
        /// </summary>
        private void HandleAccountMessagePropertyChanged(object sender, string propertyName)
        {
            bool dirty = true;
            switch (propertyName)
            {
                case "UserID":
                    player.UserID = accountMessage.UserID;
                    break;
                case "Username":
                    player.Username = accountMessage.Username;
                    break;
                case "Icon":
                    player.UserIcon = accountMessage.Icon;
                    break;
                default:
                    dirty = false;
                    break;
            }

            if (dirty)
            {
                SavePlayer();
                SyncPlayer();
            }
        }

        /// <summary>
        /// Any change to the friend list posts the new friend count, so objectives see the total
        /// rather than the change.
        /// </summary>
        private void HandleFriendsCollectionChanged(object obj, Gravity.DataBinding.NotifyCollectionChangedEventArgs args)
        {
            this.objectiveManager.PostEvent(KPIType.FriendCountTo, socialMessage.Friends.Count);
        }
        /// <summary>
        /// Returns the price after any sale discount. Gold currency items use CoinSaleDiscount and
        /// heart items use HeartSaleDiscount, both rounded up; other items keep the given price.
        /// </summary>
        private int CalculateDiscount(ShopItemData data, int price)
        {
            if (data.ItemRef.ItemType == ItemType.Currency)
            {
                CurrencyItemData currencyItemData = gameData.GetCurrencyItemData(data.ItemRef.ItemID);
                if (currencyItemData.CurrencyType == CurrencyType.Gold)
                {
                    // Rounded up: 99 at a 0.5 discount gives 49.5, charged as 50.
                    price = UnityEngine.Mathf.CeilToInt((float)price * player.PaymentState.CoinSaleDiscount);
                }
            }
            else if (data.ItemRef.ItemType == ItemType.Heart)
            {
                // Heart discount from PaymentState, also rounded up with CeilToInt.
                price = UnityEngine.Mathf.CeilToInt((float)price * player.PaymentState.HeartSaleDiscount);
            }
            return price;
        }

        /// <summary>
        /// Exposes the current server-backed message objects. They are null until the first login
        /// and replaced on each later login.
        /// </summary>
        public GameStateMessage GameStateMessage
        {
            get { return gameStateMessage; }
        }

        public AccountMessage AccountMessage
        {
            get { return accountMessage; }
        }

        public MailboxMessage MailboxMessage
        {
            get { return mailboxMessage; }
        }

        public SocialMessage SocialMessage
        {
            get { return socialMessage; }
        }

        public NoticeboardMessage NoticeboardMessage
        {
            get { return noticeboardMessage; }
        }

        #region Singleton
        /// <summary>
        /// Nested holder for the singleton. The static field is created when Instance is first
        /// read, and Init must still be called on it separately.
        /// </summary>
        private class Nested
        {
            internal static readonly LocalServerService instance = new LocalServerService();
        }

        /// <summary>
        /// Shared instance, created on first access through Nested.
        /// </summary>
        public static LocalServerService Instance
        {
            get { return Nested.instance; }
        }
        #endregion

        /// <summary>
        /// One-time setup. Order matters: random and objectiveManager must exist before
        /// ResetDailyMission runs for a new save, and the database and game data must be loaded
        /// before the records are read.
        /// </summary>
        public void Init()
        {
            // A single seed drives every random choice made by this instance.
            int seed = Utility.GenerateRandomInt32();
            random = new System.Random(seed);

            objectiveManager = new ObjectiveManager();
            // Any objective state change pushes the state record to the client.
            objectiveManager.ObjectiveStateChanged += HandleObjectiveStateChanged;

            popupMessageDic = new Dictionary<PopupCondition, PopupData>();

            database = DatabaseService.Instance;
            // The return value is true when the database created a fresh save, and only then are
            // daily missions generated here.
            bool newCreated = database.Load();

            gameData = GameDataSet.Instance;
            gameData.Init();

            timeService = TimeService.Instance;

            player = database.FindPlayer();
            inventory = database.FindInventory();
            state = database.FindState();

            // A new save gets daily missions at once. Existing saves rebuild them in BeginMission
            // and in the daily reset.
            if (newCreated)
            {
                ResetDailyMission();
            }
            // Quick pay is turned on at every startup and again on logout.
            state.EnableQuickPay = true;

            // Session events switch between offline and online mode and rebuild the server message
            // objects.
            ConnectionController.Instance.SessionController.LoggedIn += SessionController_LoggedIn;
            ConnectionController.Instance.SessionController.LoggedOut += SessionController_LoggedOut;

            // Hooks the network replies and registers the shop products with the platform purchase
            // provider.
            InitRemote();
            InitIAP();
        }

        /// <summary>
        /// Closes the database. Nothing is saved here, so callers should have saved the records
        /// already.
        /// </summary>
        public void Shutdown()
        {
            database.Shutdown();
        }

        /// <summary>
        /// Login handler. It creates fresh message objects and announces them, attaches change
        /// handlers, asks the server for all account data, and then switches to Online mode.
        /// </summary>
        private void SessionController_LoggedIn()
        {
            gameStateMessage = new GameStateMessage();
            accountMessage = new AccountMessage();
            mailboxMessage = new MailboxMessage();
            socialMessage = new SocialMessage();
            popupMessageDic.Clear();

            if (MessageCreated != null)
            {
                MessageCreated();
            }

            // Handlers are attached after MessageCreated, so subscribers see empty messages, and
            // pushed data then reaches the player through these handlers.
            gameStateMessage.PropertyChanged += HandleGameStateMessagePropertyChanged;
            accountMessage.PropertyChanged += HandleAccountMessagePropertyChanged;
            socialMessage.Friends.CollectionChanged += HandleFriendsCollectionChanged;

            // Requests go through ClientNetworkService.Instance.ServerService rather than the
            // remoteServerService field; the replies arrive on the handlers InitRemote attached.
            ClientNetworkService.Instance.ServerService.GetGameStateData();
            ClientNetworkService.Instance.ServerService.GetAccountData();
            ClientNetworkService.Instance.ServerService.GetMailboxData();
            ClientNetworkService.Instance.ServerService.GetSocialData();
            ClientNetworkService.Instance.ServerService.GetNoticeboard();

            // Mode flips only after the requests are sent, and NetworkModeChanged fires last.
            networkMode = NetworkMode.Online;
            if (NetworkModeChanged != null)
            {
                NetworkModeChanged();
            }
        }

        /// <summary>
        /// Logout handler. It returns to Offline, clears the popup cache and turns quick pay back
        /// on. The message objects are kept as they were.
        /// </summary>
        private void SessionController_LoggedOut()
        {
            networkMode = NetworkMode.Offline;
            popupMessageDic.Clear();
            state.EnableQuickPay = true;
            if (NetworkModeChanged != null)
            {
                NetworkModeChanged();
            }
        }


        /// <summary>
        /// Starts a play session. It runs the daily reset if the last login was on an earlier day,
        /// advances the login state, rebuilds hearts, missions and levels, checks the sign-in
        /// streak and gacha timers, schedules midnight, stamps the login time, then saves and syncs
        /// everything and reports balances to the platform.
        /// </summary>
        public void BeginGame()
        {
            DateTime now = TimeUtility.Now();
            // LastLogin is compared before being updated at the end, so the first session of a new
            // day triggers one reset.
            if (!TimeUtility.IsSameDay(player.LastLogin, now))
            {
                DailyReset();
            }

            // FirstLogin is checked before None, so a new player becomes FirstLogin on this
            // session and NormalLogin on the next. In the reverse order None would jump straight
            // to NormalLogin.
            if (player.LoginState == PlayerLoginState.FirstLogin)
            {
                player.LoginState = PlayerLoginState.NormalLogin;
            }
            if (player.LoginState == PlayerLoginState.None)
            {
                player.LoginState = PlayerLoginState.FirstLogin;
            }

            // Restores hearts earned while away and resumes the refill timer with the leftover
            // time.
            BeginHeart();
            // Must come after DailyReset, because BeginMission clears the objective manager and
            // re-adds objectives from the missions the reset may have regenerated.
            BeginMission();

            BeginFeatureUnlockMission();
            // Brings the level and chapter states in line with the level data before star totals
            // are checked below.
            BeginLevel();

            // Applies streak rules (stage B switch, reset after a gap) before the player can claim
            // today's reward.
            VerifyDailyReward();


            // Marks as complete any gacha countdowns that finished while the game was closed.
            BeginTimeGachabox();


            CheckStarAmountLevelItems();

            // Does nothing if a midnight task is already scheduled from an earlier session.
            DailyResetCountdownTask();

            player.LastLogin = now;

            // Baseline for detecting ladder promotions during this session.
            lastLadderGroup = player.CurrentLadderGroup;

            // The general upgrade level is at least 1.
            if (player.GeneralUpgradeLevel <= 0)
            {
                player.GeneralUpgradeLevel = 1;
            }

            clientService.RaiseNotifyBeginGameEvent();

            SavePlayer();
            SaveState();
            SaveInventory();
            SyncPlayer();
            SyncState();
            SyncInventory();
            // Balances are cast to int for the platform call.
            Gravity.Platform.ServiceProviderManager.Instance.SyncGameMsg((int)player.Gold, (int)player.Diamond, player.PlayerHeart.Amount);
        }

        /// <summary>
        /// Stops the session: clears all objectives, cancels the heart refill timer and saves the
        /// records. It does not push to the client or cancel the midnight task.
        /// </summary>
        public void EndGame()
        {
            EndMission();
            EndHeart();

            SavePlayer();
            SaveInventory();
            SaveState();
        }

        /// <summary>
        /// Clears daily counters: level challenge counts back to their data value, daily reset
        /// counts, ad view counts, daily, activity and VIP missions, and popup counters. It does
        /// not save or sync; callers do that.
        /// </summary>
        private void DailyReset()
        {
            player.DailyLevelChallengeResetCount = 0;
            foreach (var data in state.LevelStates)
            {
                // Assumes every level state has matching level data; BeginLevel removes states
                // without data.
                LevelData levelData = gameData.GetLevelData(data.Key);
                data.Value.ChallengeCount = levelData.ChallengeCount;
                data.Value.DailyResetCount = 0;
            }
            foreach (var data in state.AdItemStates)
            {
                data.Value.ViewCount = 0;
            }

            // Daily missions are drawn again at random from each group, and their old objectives
            // are removed.
            ResetDailyMission();
            ResetActivityMissions();
            // Claimed VIP rewards become claimable again for the new day.
            ResetVipMissions();

            foreach (var data in state.PopupStates)
            {
                data.Value.Count = 0;
            }

            foreach (var data in state.PopupItemStates)
            {
                data.Value.Count = 0;
            }
        }

        /// <summary>
        /// Pushes the serialized player to the client, then updates the main menu package button
        /// for the current character.
        /// </summary>
        public void SyncPlayer()
        {
            clientService.RaisePushPlayerDataEvent(player.GetMessageBuffer());

            GlobleEvent.DispatchUpdateMainMenuPackageButton(BagManager.Instance.CurrentCharacterItem);
        }

        /// <summary>
        /// Pushes the serialized inventory, then updates the same main menu button.
        /// </summary>
        public void SyncInventory()
        {
            clientService.RaisePushInventoryDataEvent(inventory.GetMessageBuffer());

            GlobleEvent.DispatchUpdateMainMenuPackageButton(BagManager.Instance.CurrentCharacterItem);
        }

        /// <summary>
        /// Pushes the serialized state, then updates the same main menu button.
        /// </summary>
        public void SyncState()
        {
            clientService.RaisePushStateDataEvent(state.GetMessageBuffer());

            GlobleEvent.DispatchUpdateMainMenuPackageButton(BagManager.Instance.CurrentCharacterItem);
        }

        /// <summary>
        /// Writes the player record through the database service. This does not notify the client;
        /// the Sync methods do that.
        /// </summary>
        public void SavePlayer()
        {
            database.Update(player);
        }

        public void SaveInventory()
        {
            database.Update(inventory);
        }

        public void SaveState()
        {
            database.Update(state);
        }

        private void AddExpValue(int amount)
        {
        }

        /// <summary>
        /// Adds level tickets. A non-positive amount is logged and treated as 0, and the result is
        /// floored at zero. Example: -3 logs a warning and leaves the count unchanged.
        /// </summary>
        private void AddLevelTicket(int amount)
        {
            if (amount <= 0)
            {
                logger.Warn("Invalid LevelTicket {0}", amount);
            }
            amount = Math.Max(0, amount);
            int value = Math.Max(player.LevelTicketCount + amount, 0);
            player.LevelTicketCount = value;
        }

        /// <summary>
        /// Adds activity points with the same clamping as tickets, then posts the clamped amount to
        /// the activity objective.
        /// </summary>
        private void AddActivityValue(int amount)
        {
            if (amount <= 0)
            {
                logger.Warn("Invalid ActivityValue {0}", amount);
            }
            amount = Math.Max(0, amount);
            int value = Math.Max(player.ActivityValue + amount, 0);
            player.ActivityValue = value;

            objectiveManager.PostEvent(KPIType.Activity, amount);
        }

        /// <summary>
        /// Adds gold. Negative amounts are logged and add nothing, the coin-count objective
        /// receives the amount as passed in, and the platform is told the new balances.
        /// </summary>
        public void AddGold(int amount)
        {
            int value = CheckCurrencyAmount(amount);
            player.Gold += value;

            this.objectiveManager.PostEvent(KPIType.PlayerCoinCount, amount);
            Gravity.Platform.ServiceProviderManager.Instance.SyncGameMsg((int)player.Gold, (int)player.Diamond, player.Heart.Amount);
        }

        /// <summary>
        /// Adds diamonds with the same negative clamp and platform balance report, but posts no
        /// objective.
        /// </summary>
        public void AddRuble(int amount)
        {
            int value = CheckCurrencyAmount(amount);
            player.Diamond += value;
            Gravity.Platform.ServiceProviderManager.Instance.SyncGameMsg((int)player.Gold, (int)player.Diamond, player.Heart.Amount);
        }

        /// <summary>
        /// Subtracts gold with no balance check here. Callers test CanAfford first, or the balance
        /// can fall below zero.
        /// </summary>
        public void SpendCoin(int amount)
        {
            int value = CheckCurrencyAmount(amount);
            player.Gold -= value;
            Gravity.Platform.ServiceProviderManager.Instance.SyncGameMsg((int)player.Gold, (int)player.Diamond, player.Heart.Amount);
        }

        /// <summary>
        /// Subtracts diamonds with the same contract as SpendCoin.
        /// </summary>
        public void SpendRuble(int amount)
        {
            int value = CheckCurrencyAmount(amount);
            player.Diamond -= value;
            Gravity.Platform.ServiceProviderManager.Instance.SyncGameMsg((int)player.Gold, (int)player.Diamond, player.Heart.Amount);
        }

        /// <summary>
        /// Deducts an in-game price. Gold and diamonds go to their spend methods, CNY deducts
        /// nothing, and any other currency only logs an error.
        /// </summary>
        public void Spend(CurrencyType currency, int amount)
        {
            if (currency == CurrencyType.Gold)
            {
                SpendCoin(amount);
            }
            else if (currency == CurrencyType.Diamond)
            {
                SpendRuble(amount);
            }
            else if (currency == CurrencyType.CNY)
            {
            }
            else
            {
                logger.Error("Invalid currency type {0}", currency);
            }
        }

        /// <summary>
        /// True when the balance covers the price. CNY always passes, and unknown currencies log
        /// and fail. The price is a float so fractional costs can be compared directly.
        /// </summary>
        public bool CanAfford(CurrencyType currency, float price)
        {
            if (currency == CurrencyType.Gold)
            {
                return player.Gold >= price;
            }
            else if (currency == CurrencyType.Diamond)
            {
                return player.Diamond >= price;
            }
            else if (currency == CurrencyType.CNY)
            {
                return true;
            }
            logger.Error("Invalid currency type {0}", currency);
            return false;
        }

        /// <summary>
        /// Logs a warning for negative input and returns it clamped to zero, so add and spend calls
        /// never move a balance the wrong way.
        /// </summary>
        private int CheckCurrencyAmount(int amount)
        {
            if (amount < 0)
            {
                logger.Warn("Value is negative");
            }
            return Math.Max(amount, 0);
        }

        /// <summary>
        /// Shared guard for the Add* helpers. It rejects missing data, and data whose ItemType
        /// differs from the expected one, with a warning.
        /// </summary>
        private bool CheckItemData(IItemData data, ItemType itemType)
        {
            if (data == null)
            {
                logger.Warn("ItemData is null");
                return false;
            }

            if (data.ItemType != itemType)
            {
                logger.Warn("Invalid ItemType {0}, required {1}", data.ItemType, itemType);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the unlocked level count, clamped between 0 and the number of levels in the data.
        /// </summary>
        private void UnlockStoryLevels(int count)
        {
            int unlocked = UnityEngine.Mathf.Clamp(count, 0, this.gameData.levelDataDictionary.Count);
            state.UnlockedLevels = unlocked;
        }


        /// <summary>
        /// An empty or null fragment ID sends no notification.
        /// </summary>
        public void NotifyFragmentError(string fragmentID, int amount)
        {
            if (String.IsNullOrEmpty(fragmentID))
            {
                return;
            }

            clientService.RaiseNotifyUseFragmentErrorEvent(fragmentID, amount);
        }

        /// <summary>
        /// Tells the client how much is missing. For gold or diamonds it sends price minus balance,
        /// truncated to int. Example: price 500 with 320 gold reports 180. For CNY it sends the
        /// price itself.
        /// </summary>
        public void NotifyPaymenError(CurrencyType currency, float price)
        {
            if (currency == CurrencyType.Gold)
            {
                int goldDifference = (int)(price - player.Gold);
                clientService.RaiseNotifyPaymentErrorEvent(currency, goldDifference);
            }
            else if (currency == CurrencyType.Diamond)
            {
                int rubleDifference = (int)(price - player.Diamond);
                clientService.RaiseNotifyPaymentErrorEvent(currency, rubleDifference);
            }
            else if (currency == CurrencyType.CNY)
            {
                logger.Debug("Afford CNY(Test only)");
                clientService.RaiseNotifyPaymentErrorEvent(currency, price);
            }
            else
            {
                logger.Error("Invalid currency type {0}", currency);
            }
        }

        /// <summary>
        /// Sends the payment error notification, then maps the currency to the inventory result.
        /// Any currency other than diamonds, CNY included, is logged and reported as NotEnoughGold.
        /// </summary>
        public InventoryResult GetInventoryOutOfMoneyError(CurrencyType currency, float price)
        {
            NotifyPaymenError(currency, price);
            if (currency == CurrencyType.Diamond)
            {
                return InventoryResult.NotEnoughRuble;
            }
            else if (currency == CurrencyType.Gold)
            {
                return InventoryResult.NotEnoughGold;
            }
            else
            {
                logger.Error("Unsupported currency type {0}", currency);
                return InventoryResult.NotEnoughGold;
            }
        }

        /// <summary>
        /// Heart version of the same mapping: notifies first, then returns the heart result for the
        /// currency.
        /// </summary>
        private HeartResult GetHeartOutOfMoneyError(CurrencyType currency, int price)
        {
            NotifyPaymenError(currency, price);
            if (currency == CurrencyType.Diamond)
            {
                return HeartResult.NotEnoughRuble;
            }
            else if (currency == CurrencyType.Gold)
            {
                return HeartResult.NotEnoughGold;
            }
            else
            {
                logger.Error("Unsupported currency type {0}", currency);
                return HeartResult.NotEnoughGold;
            }
        }

        /// <summary>
        /// Gacha version of the same mapping, used by both single and multi draws.
        /// </summary>
        private GachaboxResult GetGachaboxOutOfMoneyError(CurrencyType currency, int price)
        {
            NotifyPaymenError(currency, price);
            if (currency == CurrencyType.Diamond)
            {
                return GachaboxResult.NotEnoughRuble;
            }
            else if (currency == CurrencyType.Gold)
            {
                return GachaboxResult.NotEnoughGold;
            }
            else
            {
                logger.Error("Unsupported currency type {0}", currency);
                return GachaboxResult.NotEnoughGold;
            }
        }

        /// <summary>
        /// Level version of the out-of-money mapping.
        /// </summary>
        private LevelResult GetLevelOutOfMoneyError(CurrencyType currency, int price)
        {
            NotifyPaymenError(currency, price);
            if (currency == CurrencyType.Diamond)
            {
                return LevelResult.NotEnoughRuble;
            }
            else if (currency == CurrencyType.Gold)
            {
                return LevelResult.NotEnoughGold;
            }
            else
            {
                logger.Error("Unsupported currency type {0}", currency);
                return LevelResult.NotEnoughGold;
            }
        }

        /// <summary>
        /// Revive version of the out-of-money mapping.
        /// </summary>
        private ReviveResult GetReviveOutOfMoneyError(CurrencyType currency, int price)
        {
            NotifyPaymenError(currency, price);
            if (currency == CurrencyType.Diamond)
            {
                return ReviveResult.NotEnoughRuble;
            }
            else if (currency == CurrencyType.Gold)
            {
                return ReviveResult.NotEnoughGold;
            }
            else
            {
                logger.Error("Unsupported currency type {0}", currency);
                return ReviveResult.NotEnoughGold;
            }
        }

        /// <summary>
        /// True when the inventory holds at least amount of the fragment. A negative amount fails
        /// without a notification; a missing or short stack sends the fragment error to the client.
        /// An amount of 0 passes only when the fragment is owned.
        /// </summary>
        public bool CanAffordFragment(string itemID, int amount)
        {
            if (amount < 0)
            {
                logger.Warn("Invalid amount {0}", amount);
                return false;
            }

            FragmentItem fragmentItem = inventory.GetFragmentItemByItemID(itemID);
            if (fragmentItem == null)
            {
                this.NotifyFragmentError(itemID, amount);
                return false;
            }

            bool hasEnough = fragmentItem.Count >= amount;
            if (!hasEnough)
            {
                this.NotifyFragmentError(itemID, amount);
            }

            return hasEnough;
        }

        /// <summary>
        /// Removes fragments, floored at zero, and deletes the stack once it reaches zero. Invalid
        /// input only logs an error; callers check with CanAffordFragment first.
        /// </summary>
        public void SpendFragment(string itemID, int amount)
        {
            if (amount < 0)
            {
                logger.Error("Invalid amount {0}", amount);
                return;
            }

            FragmentItem fragmentItem = inventory.GetFragmentItemByItemID(itemID);
            if (fragmentItem == null)
            {
                logger.Error("Invalid fragment itemID {0}", itemID);
                return;
            }

            int count = Math.Max(fragmentItem.Count - amount, 0);
            fragmentItem.Count = count;
            if (fragmentItem.Count <= 0)
            {
                inventory.RemoveFragmentItem(fragmentItem.ItemID);
            }
        }

        /// <summary>
        /// Unpacks an item reference into the type, ID and amount overload.
        /// </summary>
        private void AddItem(ItemReferenceData itemRef, int amount)
        {
            AddItem(itemRef.ItemType, itemRef.ItemID, amount);
        }

        /// <summary>
        /// Adds an amount of an item by type. Currency adds its unit amount times the amount,
        /// fragments and special items take the amount directly, and every other type gets one copy
        /// per unit through the IItemData dispatcher. Example: a currency item worth 100 gold with
        /// amount 3 adds 300 gold.
        /// </summary>
        private void AddItem(ItemType itemType, string itemID, int amount)
        {
            if (itemType == ItemType.Currency)
            {
                CurrencyItemData currencyData = gameData.GetCurrencyItemData(itemID);
                if (currencyData == null)
                {
                    logger.Error("Invalid currency item {0}", itemID);
                    return;
                }

                // A zero or negative product is clamped to nothing inside AddGold and AddRuble.
                int number = currencyData.Amount * amount;
                AddCurrency(currencyData.CurrencyType, number);
            }
            else if (itemType == ItemType.Fragment)
            {
                FragmentItemData fragmentItemData = gameData.GetFragmentItemData(itemID);
                if (fragmentItemData == null)
                {
                    logger.Error("Invalid fragment item {0}", itemID);
                    return;
                }
                // Fragments are added in one call with the full amount, so the fragment objectives
                // receive the whole count at once.
                this.AddFragmentItem(fragmentItemData, amount);
            }
            else if (itemType == ItemType.SpecialItem)
            {
                SpecialItemData specialItemData = gameData.GetSpecialItemData(itemID);
                if (specialItemData == null)
                {
                    logger.Error("Invalid special item {0}", itemID);
                    return;
                }
                AddSpecialItem(specialItemData, amount);
            }
            else
            {
                // ItemReferenceData satisfies IItemData, so each pass dispatches through
                // AddItem(IItemData) and looks up static data by ID. An amount of 0 or less adds
                // nothing.
                ItemReferenceData dummyRef = new ItemReferenceData(itemType, itemID);
                for (int i = 0; i < amount; ++i)
                {
                    AddItem(dummyRef);
                }
            }
        }

        /// <summary>
        /// Adds one item by dispatching on its type to the matching Add* helper, after looking up
        /// the static data for the ID. None and Gachabox are accepted and ignored, and unknown
        /// types log an error.
        /// </summary>
        public void AddItem(IItemData itemData)
        {
            if (itemData == null)
            {
                logger.Warn("ItemData is null");
                return;
            }

            switch (itemData.ItemType)
            {
                case ItemType.None:
                    break;
                case ItemType.Heart:
                    {
                        // Heart items add their amount and follow any Extra chain.
                        HeartItemData itemRef = gameData.GetHeartItemData(itemData.ItemID);
                        AddHeart(itemRef);
                    }
                    break;
                case ItemType.Currency:
                    {
                        // Looks up the currency item by ID; a missing ID gives null, which
                        // AddCurrency rejects through CheckItemData.
                        CurrencyItemData itemRef = gameData.GetCurrencyItemData(itemData.ItemID);
                        AddCurrency(itemRef);
                    }
                    break;
                case ItemType.Character:
                    {
                        CharacterItemData itemRef = gameData.GetCharacterItemData(itemData.ItemID);
                        AddCharacterItem(itemRef);
                    }
                    break;
                case ItemType.PowerUpItem:
                    {
                        PowerUpItemData itemRef = gameData.GetPowerUpItemData(itemData.ItemID);
                        AddPowerUpItem(itemRef);
                    }
                    break;
                case ItemType.PickUpItem:
                    {
                        PickUpItemData itemRef = gameData.GetPickUpItemData(itemData.ItemID);
                        AddPickUpItem(itemRef);
                    }
                    break;
                case ItemType.Fragment:
                    {
                        FragmentItemData itemRef = gameData.GetFragmentItemData(itemData.ItemID);
                        AddFragmentItem(itemRef);
                    }
                    break;
                case ItemType.Pet:
                    {
                        PetItemData itemRef = gameData.GetPetItemData(itemData.ItemID);
                        AddPetItem(itemRef);
                    }
                    break;
                case ItemType.Gachabox:
                    break;
                case ItemType.Package:
                    {
                        // Packages expand into their reward list, and each entry goes back through
                        // the amount overload.
                        PackageItemData itemRef = gameData.GetPackageItemData(itemData.ItemID);
                        AddPackage(itemRef);
                    }
                    break;
                case ItemType.FeatureUnlock:
                    {
                        FeatureUnlockItemData itemRef = gameData.GetFeatureUnlockItemData(itemData.ItemID);
                        AddFeatureUnlockItem(itemRef);
                    }
                    break;
                case ItemType.SpecialItem:
                    {
                        SpecialItemData itemRef = gameData.GetSpecialItemData(itemData.ItemID);
                        AddSpecialItem(itemRef);
                    }
                    break;
                case ItemType.Weapon:
                    {
                        WeaponItemData itemRef = gameData.GetWeaponItemData(itemData.ItemID);
                        AddWeaponItem(itemRef);
                    }
                    break;
                default:
                    logger.Error("Unhandled item type {0}", itemData.ItemType);
                    break;
            }
        }

        /// <summary>
        /// Weapons are stored by the weapon save system, not the inventory. The item ID is parsed
        /// as an unsigned number, which throws for non-numeric IDs, and the weapon's lowest level
        /// config is saved with a false flag.
        /// </summary>
        private void AddWeaponItem(WeaponItemData data)
        {
            var weapon = global::WeaponConfigHelper.Instance.GetWeaponLowestLevel(uint.Parse(data.ItemID));
            BaseSingleton<SaveDataManager>.Instance.SaveWeaponData(new SaveDataManager.WeaponData(weapon.ID, false));
              
        }
        /// <summary>
        /// Adds one power-up through the inventory after the type check.
        /// </summary>
        private void AddPowerUpItem(PowerUpItemData data)
        {
            if (!CheckItemData(data, ItemType.PowerUpItem))
            {
                return;
            }

            inventory.AddPowerUpItem(data);
        }

        /// <summary>
        /// Adds one pick-up item through the inventory after the type check.
        /// </summary>
        private void AddPickUpItem(PickUpItemData data)
        {
            if (!CheckItemData(data, ItemType.PickUpItem))
            {
                return;
            }

            inventory.AddPickUpItem(data);
        }

        /// <summary>
        /// Adds one currency item's amount, then follows its Extra link to another currency item,
        /// so a chain of linked items is added in full. Gold also feeds the Coin objective.
        /// </summary>
        private void AddCurrency(CurrencyItemData currencyItemData)
        {
            if (!CheckItemData(currencyItemData, ItemType.Currency))
            {
                return;
            }

            if (currencyItemData.CurrencyType == CurrencyType.Diamond)
            {
                AddRuble(currencyItemData.Amount);
            }
            else if (currencyItemData.CurrencyType == CurrencyType.Gold)
            {
                AddGold(currencyItemData.Amount);

                this.objectiveManager.PostEvent(KPIType.Coin, currencyItemData.Amount);
            }
            else
            {
                logger.Warn("Invalid currency type {0}", currencyItemData.CurrencyType);
            }

            // Recursion stops when Extra is null. A missing linked item ends the chain through
            // CheckItemData.
            if (currencyItemData.Extra != null)
            {
                var childItemData = gameData.GetCurrencyItemData(currencyItemData.Extra);
                AddCurrency(childItemData);
            }
        }

        /// <summary>
        /// Adds a raw amount of a currency. Gold additionally posts the Coin objective, and other
        /// currencies are logged and ignored.
        /// </summary>
        public void AddCurrency(CurrencyType currencyType, int amount)
        {
            if (currencyType == CurrencyType.Diamond)
            {
                AddRuble(amount);
            }
            else if (currencyType == CurrencyType.Gold)
            {
                AddGold(amount);

                this.objectiveManager.PostEvent(KPIType.Coin, amount);
            }
            else
            {
                logger.Warn("Invalid currency type {0}", currencyType);
            }
        }

        /// <summary>
        /// Grants every reward in the package through the amount overload, so nested packages and
        /// currency amounts are handled the same way as direct grants.
        /// </summary>
        public void AddPackage(PackageItemData packageItemData)
        {
            if (!CheckItemData(packageItemData, ItemType.Package))
            {
                return;
            }

            foreach (var rewardData in packageItemData.Data)
            {
                this.AddItem(rewardData.GetItemRef(), rewardData.Amount);
            }
        }

        /// <summary>
        /// Sets the feature's bit in the player's unlock flags.
        /// </summary>
        public void AddFeatureUnlockItem(FeatureUnlockItemData featureUnlockItemData)
        {
            if (!CheckItemData(featureUnlockItemData, ItemType.FeatureUnlock))
            {
                return;
            }

            FeatureUnlockFlag flag = featureUnlockItemData.FeatureUnlockFlag;
            UnlockFeature(flag);
        }

        /// <summary>
        /// Special items change payment settings or slots instead of being stored. The first three
        /// categories overwrite the stored factor or discount with the item's value; TimeGachabox
        /// fills up to amount empty gacha slots.
        /// </summary>
        public void AddSpecialItem(SpecialItemData specialItemData, int amount = 1)
        {
            if (!CheckItemData(specialItemData, ItemType.SpecialItem))
            {
                return;
            }

            switch (specialItemData.ItemCategory)
            {
                case SpecialItemData.Category.DoubleDailyReward:
                    {
                        // Overwrites rather than adds, so two such items leave the factor at the
                        // last item's value.
                        player.PaymentState.DailyRewardFactor = specialItemData.ExtraInfo.IntValue;
                    }
                    break;
                case SpecialItemData.Category.GoldOnSaleDiscount:
                    {
                        player.PaymentState.CoinSaleDiscount = specialItemData.ExtraInfo.FloatValue;
                    }
                    break;
                case SpecialItemData.Category.HeartOnSaleDiscount:
                    {
                        player.PaymentState.HeartSaleDiscount = specialItemData.ExtraInfo.FloatValue;
                    }
                    break;
                case SpecialItemData.Category.TimeGachabox:
                    CollectTimeGachbox(amount);
                    break;
                default:
                    logger.Warn("Invalid category {0}", specialItemData.ItemCategory);
                    break;
            }
        }

        /// <summary>
        /// Grants a character together with its mecha. It refuses when either one is already owned,
        /// then adds both, saves the character's default weapon, checks the character bundle and
        /// posts the role-count objective.
        /// </summary>
        public void AddCharacterItem(CharacterItemData characterItemData)
        {
            if (!CheckItemData(characterItemData, ItemType.Character))
            {
                return;
            }

            CharacterItem item = inventory.GetCharacterItemByItemID(characterItemData.ItemID);
            if (item != null)
            {
                logger.Warn("Character {0} already added.", characterItemData.ItemID);
                return;
            }

            string mechaID = characterItemData.MechaID;

            // The mecha is looked up by the ID in the character data, and the character is refused
            // if that mecha is already owned.
            MechaItem mecha = inventory.GetMechaItemByItemID(mechaID);
            if (mecha != null)
            {
                logger.Warn("Character mecha {0} already added.", characterItemData.ItemID);
                return;
            }

            inventory.AddCharacter(characterItemData);
            MechaItemData mechaData = gameData.GetMechaItemData(mechaID);
            inventory.AddMecha(mechaData);


            SaveDataManager.Instance.SaveDefaultWeapon(characterItemData.ItemID);
            CheckAllCharacterBundleState();
            this.objectiveManager.PostEvent(KPIType.GetRoleCount);

        }

        /// <summary>
        /// Adds fragments and posts objectives by fragment type: pet and character fragments, and
        /// each elemental imprint type, have their own counters.
        /// </summary>
        private void AddFragmentItem(FragmentItemData fragmentData, int amount = 1)
        {
            if (!CheckItemData(fragmentData, ItemType.Fragment))
            {
                return;
            }

            inventory.AddFragment(fragmentData, amount);

            if (fragmentData.Type == FragmentType.Pet || fragmentData.Type == FragmentType.PetExchange)
            {
                this.objectiveManager.PostEvent(KPIType.GetPetFragmentCount, amount);
            }
            else if (fragmentData.Type == FragmentType.Character)
            {
                this.objectiveManager.PostEvent(KPIType.GetRoleUpStarFragment, amount);
            }

            switch (fragmentData.Type)
            {
                case FragmentType.MetalImprint:
                    {
                        this.objectiveManager.PostEvent(KPIType.GetMetalImprint, amount);
                    }
                    break;
                case FragmentType.WoodImprint:
                    {
                        this.objectiveManager.PostEvent(KPIType.GetWoodImprint, amount);
                    }
                    break;
                case FragmentType.WaterImprint:
                    {
                        this.objectiveManager.PostEvent(KPIType.GetWaterImprint, amount);
                    }
                    break;
                case FragmentType.FireImprint:
                    {
                        this.objectiveManager.PostEvent(KPIType.GetFireImprint, amount);
                    }
                    break;
                case FragmentType.SoilImprint:
                    {
                        this.objectiveManager.PostEvent(KPIType.GetSoilImprint, amount);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A new pet is added to the inventory. A pet that is already owned is converted into its
        /// configured fragment amount instead.
        /// </summary>
        private void AddPetItem(PetItemData petItemData)
        {
            if (!CheckItemData(petItemData, ItemType.Pet))
            {
                return;
            }

            PetItem item = inventory.GetPetItemByItemID(petItemData.ItemID);
            if (item == null)
            {
                inventory.AddPet(petItemData);
                CheckPetPackageBundleState(petItemData.ItemID);
                this.objectiveManager.PostEvent(KPIType.GetPetCount);
            }
            else
            {
                string fragmentID = petItemData.ConvertFragmentID;
                int amount = petItemData.ConvertFragmentAmount;
                FragmentItemData fragmentItemData = gameData.GetFragmentItemData(fragmentID);
                if (fragmentItemData == null)
                {
                    logger.Error("Invalid fragment ID {0}", fragmentID);
                    return;
                }
                this.AddFragmentItem(fragmentItemData, amount);
            }
        }

        /// <summary>
        /// Grants the item configured for an app store product ID. The receipt's product must exist
        /// in the IAP table.
        /// </summary>
        public void AddInAppPurchase(IReceipt receipt)
        {
            IAPData iap = gameData.GetIAPData(receipt.ProductID);
            AddItem(iap.Item);
        }

        #region Advertisement
        /// <summary>
        /// Pre-check before an ad is shown. It refuses ads hidden by the remove-ads purchase and
        /// reward ads that reached their daily cap. Passing the checks sends no reply; the reward
        /// arrives later through HandleRewarded.
        /// </summary>
        public void ViewAd(AdCategory category)
        {
            AdvertisementItem adItem = gameData.GetAdvertisementItemData(category);
            ViewAdReplyMessage replyMsg = new ViewAdReplyMessage();
            replyMsg.Category = category;
            if (adItem == null)
            {
                clientService.RaiseReplyViewAdEvent(ViewAdResult.Failed, replyMsg);
                return;
            }

            AdvertisementItemState adState = null;
            // Creates the per-ad counter on first use so HandleRewarded can find it.
            if (!state.AdItemStates.TryGetValue(adItem.ItemID, out adState))
            {
                adState = new AdvertisementItemState();
                state.AdItemStates.Add(adItem.ItemID, adState);
            }

            switch (category)
            {
                case AdCategory.MainMenuBundle:
                case AdCategory.GamePause:
                case AdCategory.ClearLevelFailed:
                case AdCategory.BackButton:
                case AdCategory.EnterMainMenu:
                case AdCategory.MainMenuWait:
                    // Players who qualified for ad removal through payments are refused these
                    // interstitial categories.
                    if (player.PaymentState.RemoveAds)
                    {
                        clientService.RaiseReplyViewAdEvent(ViewAdResult.Failed, replyMsg);
                        return;
                    }
                    break;
                case AdCategory.ClearLevelDoubleReward:
                case AdCategory.FreeHeart:
                case AdCategory.FreeGold:
                case AdCategory.FreeDiamond:
                case AdCategory.FreeMagnet:
                    // The daily cap applies only when EnableDailyCount is set. Example: DailyCount
                    // 5 allows views while ViewCount is 0 to 4.
                    if (adItem.EnableDailyCount && adState.ViewCount >= adItem.DailyCount)
                    {
                        clientService.RaiseReplyViewAdEvent(ViewAdResult.AlreadyMaxViewCount, replyMsg);
                        return;
                    }
                    break;
                case AdCategory.ClearLevelFreeStart:
                    {
                        if (adItem.EnableDailyCount && adState.ViewCount >= adItem.DailyCount)
                        {
                            clientService.RaiseReplyViewAdEvent(ViewAdResult.AlreadyMaxViewCount, replyMsg);
                            return;
                        }
                        LevelState levelState = null;
                        // A free-start ad needs the state of the story level most recently
                        // started.
                        if (!state.LevelStates.TryGetValue(startedStoryLevelID, out levelState))
                        {
                            clientService.RaiseReplyViewAdEvent(ViewAdResult.Failed, replyMsg);
                            return;
                        }
                        // Refused once FreeAdCount exceeds 1, so two free starts per level run are
                        // allowed. StartStoryLevel sets every level's count back to zero.
                        if (levelState.FreeAdCount > 1)
                        {
                            clientService.RaiseReplyViewAdEvent(ViewAdResult.AlreadyViewAd, replyMsg);
                            return;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Grants an ad's reward after it has been watched. It increments the view counters for
        /// counted categories, adds the ad's reward items, and for the double-reward ad adds the
        /// last story level's rewards again, then saves, syncs and replies Finished.
        /// </summary>
        private void HandleRewarded(AdCategory category)
        {
            AdvertisementItem adItem = gameData.GetAdvertisementItemData(category);
            ViewAdReplyMessage replyMsg = new ViewAdReplyMessage() { Category = category };
            if (adItem == null)
            {
                clientService.RaiseReplyViewAdEvent(ViewAdResult.Failed, replyMsg);
                return;
            }

            AdvertisementItemState adState = null;
            if (!state.AdItemStates.TryGetValue(adItem.ItemID, out adState))
            {
                // The counter created by ViewAd must exist; an ad never checked through ViewAd is
                // refused here.
                clientService.RaiseReplyViewAdEvent(ViewAdResult.Failed, replyMsg);
                return;
            }

            switch (category)
            {
                case AdCategory.MainMenuBundle:
                case AdCategory.GamePause:
                case AdCategory.ClearLevelFailed:
                    break;
                case AdCategory.ClearLevelDoubleReward:
                case AdCategory.FreeHeart:
                case AdCategory.FreeGold:
                case AdCategory.FreeDiamond:
                    adState.ViewCount++;
                    break;
                case AdCategory.ClearLevelFreeStart:
                    {
                        adState.ViewCount++;
                        LevelState levelState = null;
                        if (!state.LevelStates.TryGetValue(startedStoryLevelID, out levelState))
                        {
                            clientService.RaiseReplyViewAdEvent(ViewAdResult.Failed, replyMsg);
                            return;
                        }
                        // Marks one more free start used for the current level.
                        levelState.FreeAdCount++;
                    }
                    break;
                default:
                    break;
            }

            if (adItem.RewardItems != null)
            {
                foreach (Reward reward in adItem.RewardItems)
                {
                    AddItem(reward.GetItemRef(), reward.Amount);
                }
                replyMsg.EntryList.AddRange(adItem.RewardItems);
            }

            // viewAdRewardList holds the reward list from the last successful EndStoryLevel, so
            // this grant repeats those rewards.
            if (category == AdCategory.ClearLevelDoubleReward && viewAdRewardList != null)
            {
                foreach (Reward reward in viewAdRewardList)
                {
                    AddItem(reward.GetItemRef(), reward.Amount);
                }
                replyMsg.EntryList.AddRange(viewAdRewardList);
            }
            // Cleared after every rewarded ad, so the stored level rewards can be doubled at most
            // once.
            viewAdRewardList = null;

            SavePlayer();
            SaveState();
            SaveInventory();
            SyncPlayer();
            SyncState();
            SyncInventory();
            clientService.RaiseReplyViewAdEvent(ViewAdResult.Finished, replyMsg);
        }
        #endregion

        #region Daily Reset
        /// <summary>
        /// Schedules OnDailyReset for the next midnight. The delay is next day's 00:00 minus now.
        /// Example: at 22:30 the task fires after 1 hour 30 minutes.
        /// </summary>
        private void DailyResetCountdownTask()
        {
            if (dailyResetTask != null)
            {
                return;
            }

            DateTime now = TimeUtility.Now();
            DateTime tomorrow = now.AddDays(1d);
            DateTime midnight = new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, 0, 0, 0);
            dailyResetTask = timeService.CreateScheduledAction(OnDailyReset, midnight - now);
            timeService.StartTask(dailyResetTask);
        }

        /// <summary>
        /// Midnight handler. It resets the daily counters, releases the finished task, saves and
        /// syncs, then schedules the following midnight.
        /// </summary>
        private void OnDailyReset()
        {
            DailyReset();
            timeService.StopTask(dailyResetTask);
            // The field is cleared before rescheduling; otherwise DailyResetCountdownTask would
            // see a task and skip.
            dailyResetTask = null;

            SaveInventory();
            SavePlayer();
            SaveState();
            SyncInventory();
            SyncPlayer();
            SyncState();

            DailyResetCountdownTask();
        }
        #endregion

        #region Time Gachabox
        /// <summary>
        /// Turns occupied slots in Countdown into Complete when their configured countdown has
        /// elapsed, using the stored start time. Other slots are left alone.
        /// </summary>
        private void BeginTimeGachabox()
        {
            DateTime now = TimeUtility.Now();
            foreach (GachaboxSlotState slotState in state.GachaboxSlotStates.Values)
            {
                if (!slotState.IsOccupy || slotState.State != GachaboxOpenState.Countdown)
                {
                    continue;
                }

                TimeGachaboxConfig config = gameData.GetTimeGachaboxConfig(slotState.GachaboxType);
                TimeSpan elapsed = now - slotState.StartTime;
                if (elapsed < config.countDown)
                {
                    continue;
                }
                slotState.State = GachaboxOpenState.Complete;
            }
        }

        /// <summary>
        /// Places amount CollectGachabox boxes into empty slots, one per slot. Boxes beyond the
        /// free slots are dropped. Example: 3 boxes with 2 empty slots fills both and discards one.
        /// </summary>
        private void CollectTimeGachbox(int amount)
        {
            if (amount <= 0)
            {
                return;
            }

            foreach (GachaboxSlotState slotState in state.GachaboxSlotStates.Values)
            {
                if (slotState.IsOccupy)
                {
                    continue;
                }

                slotState.IsOccupy = true;
                slotState.GachaboxType = TimeGachaboxType.CollectGachabox;
                amount--;
                if (amount <= 0)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Starts a gacha slot's countdown. Except for the free box, no other non-free box may be
        /// counting down or complete at the same time, the slot must be occupied, purchase slots
        /// cannot count down, and the slot must be Pending.
        /// </summary>
        public void StartTimeGachaboxCountdown(int itemID)
        {
            GachaboxSlotState slotState = null;
            if (!state.GachaboxSlotStates.TryGetValue(itemID, out slotState))
            {
                clientService.RaiseReplyStartTimeGachaboxCountdownEvent(GachaboxResult.InvalidItemID, itemID);
                return;
            }

            if (slotState.GachaboxType != TimeGachaboxType.FreeGachabox)
            {
                foreach (GachaboxSlotState otherState in state.GachaboxSlotStates.Values)
                {
                    // Any non-free slot whose state is not Pending, including this slot, blocks
                    // the start with OtherItemCountdown.
                    if (otherState.State != GachaboxOpenState.Pending && otherState.GachaboxType != TimeGachaboxType.FreeGachabox)
                    {
                        clientService.RaiseReplyStartTimeGachaboxCountdownEvent(GachaboxResult.OtherItemCountdown, itemID);
                        return;
                    }
                }
            }

            if (!slotState.IsOccupy)
            {
                clientService.RaiseReplyStartTimeGachaboxCountdownEvent(GachaboxResult.InvalidItemID, itemID);
                return;
            }

            if (slotState.Slot == TimeGachaboxSlot.PurchaseASlot || slotState.Slot == TimeGachaboxSlot.PurchaseBSlot)
            {
                clientService.RaiseReplyStartTimeGachaboxCountdownEvent(GachaboxResult.InvalidItemType, itemID);
                return;
            }

            if (slotState.State != GachaboxOpenState.Pending)
            {
                clientService.RaiseReplyStartTimeGachaboxCountdownEvent(GachaboxResult.AlreadyCountdown, itemID);
                return;
            }

            // The start time is stored so remaining time can be recomputed later, even across
            // restarts.
            slotState.State = GachaboxOpenState.Countdown;
            slotState.StartTime = TimeUtility.Now();

            SaveState();
            SyncState();
            clientService.RaiseReplyStartTimeGachaboxCountdownEvent(GachaboxResult.Success, itemID);
        }

        /// <summary>
        /// Reports the remaining time for the free slot's countdown. When time is up it marks the
        /// slot Complete, reports no countdown and dispatches the luck draw event. Every failed
        /// check replies false with zero time.
        /// </summary>
        public void GetFreeSlotGachaboxCountDown(int itemID)
        {
            GachaboxSlotState slotState = null;
            if (!state.GachaboxSlotStates.TryGetValue(itemID, out slotState))
            {
                clientService.RaiseReplyGetFreeSlotGachaboxCountDownEvent(false, TimeSpan.Zero);
                return;
            }
            if (!slotState.IsOccupy)
            {
                clientService.RaiseReplyGetFreeSlotGachaboxCountDownEvent(false, TimeSpan.Zero);
                return;
            }
            if (slotState.Slot != TimeGachaboxSlot.FreeSlot)
            {
                clientService.RaiseReplyGetFreeSlotGachaboxCountDownEvent(false, TimeSpan.Zero);
                return;
            }
            if (slotState.State != GachaboxOpenState.Countdown)
            {
                clientService.RaiseReplyGetFreeSlotGachaboxCountDownEvent(false, TimeSpan.Zero);
                return;
            }

            TimeGachaboxConfig config = gameData.GetTimeGachaboxConfig(slotState.GachaboxType);
            TimeSpan elapsed = TimeUtility.Now() - slotState.StartTime;
            if (elapsed >= config.countDown)
            {
                slotState.State = GachaboxOpenState.Complete;
                clientService.RaiseReplyGetFreeSlotGachaboxCountDownEvent(false, TimeSpan.Zero);
                GlobleEvent.DispatchLuckDrawCountdown();
                return;
            }

            // Remaining time is the configured countdown minus elapsed time. Example: 4 hours
            // configured with 1.5 hours elapsed reports 2.5 hours.
            TimeSpan remain = config.countDown - elapsed;
            clientService.RaiseReplyGetFreeSlotGachaboxCountDownEvent(true, remain);
        }

        /// <summary>
        /// Same as the free slot query but for ordinary slots; the free and both purchase slots are
        /// refused. No luck draw event is sent on completion.
        /// </summary>
        public void GetNormalSlotGachaboxCountDown(int itemID)
        {
            GachaboxSlotState slotState = null;
            if (!state.GachaboxSlotStates.TryGetValue(itemID, out slotState))
            {
                clientService.RaiseReplyGetNormalSlotGachaboxCountDownEvent(false, TimeSpan.Zero);
                return;
            }
            if (!slotState.IsOccupy)
            {
                clientService.RaiseReplyGetNormalSlotGachaboxCountDownEvent(false, TimeSpan.Zero);
                return;
            }
            if (slotState.Slot == TimeGachaboxSlot.FreeSlot || slotState.Slot == TimeGachaboxSlot.PurchaseASlot || slotState.Slot == TimeGachaboxSlot.PurchaseBSlot)
            {
                clientService.RaiseReplyGetNormalSlotGachaboxCountDownEvent(false, TimeSpan.Zero);
                return;
            }
            if (slotState.State != GachaboxOpenState.Countdown)
            {
                clientService.RaiseReplyGetNormalSlotGachaboxCountDownEvent(false, TimeSpan.Zero);
                return;
            }

            TimeGachaboxConfig config = gameData.GetTimeGachaboxConfig(slotState.GachaboxType);
            TimeSpan elapsed = TimeUtility.Now() - slotState.StartTime;
            if (elapsed >= config.countDown)
            {
                slotState.State = GachaboxOpenState.Complete;
                clientService.RaiseReplyGetNormalSlotGachaboxCountDownEvent(false, TimeSpan.Zero);
                return;
            }

            TimeSpan remain = config.countDown - elapsed;
            clientService.RaiseReplyGetNormalSlotGachaboxCountDownEvent(true, remain);
        }

        /// <summary>
        /// Opens a completed gacha slot. It makes the configured number of normal draws and then
        /// special draws, grants each entry, sends each to the platform's equipment statistics,
        /// resets the slot to Pending, and frees it if it held a collected box.
        /// </summary>
        public void ClaimTimeGachabox(int itemID)
        {
            GachaboxSlotState slotState = null;
            if (!state.GachaboxSlotStates.TryGetValue(itemID, out slotState))
            {
                clientService.RaiseReplyClaimTimeGachaboxEvent(GachaboxResult.InvalidItemID, null);
                return;
            }
            if (!slotState.IsOccupy)
            {
                clientService.RaiseReplyClaimTimeGachaboxEvent(GachaboxResult.InvalidItemID, null);
                return;
            }
            if (slotState.State != GachaboxOpenState.Complete)
            {
                clientService.RaiseReplyClaimTimeGachaboxEvent(GachaboxResult.InvalidItemID, null);
                return;
            }

            TimeGachaboxConfig config = gameData.GetTimeGachaboxConfig(slotState.GachaboxType);
            TimeGachabox gachabox = gameData.GetTimeGachabox(config.type);
            TimeGachaboxReplyMessage replyMsg = new TimeGachaboxReplyMessage();
            // Draws with index below normalRandom are normal and the rest special. Example:
            // normalRandom 2 and specialRandom 1 give normal, normal, special.
            int drawCount = gachabox.Config.normalRandom + gachabox.Config.specialRandom;
            for (int i = 0; i < drawCount; ++i)
            {
                bool isNormal = i < gachabox.Config.normalRandom;
                int point = 0;
                if (isNormal)
                {
                    // Normal and special draws use different weight totals, and DrawItem gets a
                    // flag saying which pool the point refers to.
                    point = random.Next(0, gachabox.TotalWeight);
                }
                else
                {
                    point = random.Next(0, gachabox.SpecialTotalWeight);
                }
                TimeGachaboxEntry entry = gachabox.DrawItem(point, !isNormal);
                Reward reward = new Reward(entry.ItemType, entry.ItemID, entry.Amount);
                replyMsg.Type = slotState.GachaboxType;
                replyMsg.EntryList.Add(reward);
                AddItem(entry.ItemType, entry.ItemID, entry.Amount);

                StringBuilder builder = new StringBuilder();
                builder.AppendFormat("{0}_{1}", entry.ItemType, entry.ItemID);
                Gravity.Platform.ServiceProviderManager.Instance.GetEquipment(builder.ToString(), 2);
            }

            // Collected boxes leave the slot; boxes of other types stay and can count down again.
            if (slotState.GachaboxType == TimeGachaboxType.CollectGachabox)
            {
                slotState.IsOccupy = false;
            }
            slotState.State = GachaboxOpenState.Pending;

            SaveState();
            SavePlayer();
            SaveInventory();
            SyncState();
            SyncPlayer();
            SyncInventory();
            clientService.RaiseReplyClaimTimeGachaboxEvent(GachaboxResult.Success, replyMsg);
        }

        /// <summary>
        /// Pays to finish a gacha slot at once. Purchase boxes cost their fixed payment; other
        /// boxes cost a per-minute price times the minutes still left. A completed slot is refused.
        /// </summary>
        public void PayTimeGachabox(int itemID)
        {
            GachaboxSlotState itemState = null;
            if (!state.GachaboxSlotStates.TryGetValue(itemID, out itemState))
            {
                clientService.RaiseReplyPayTimeGachaboxEvent(GachaboxResult.InvalidItemID, itemID);
                return;
            }
            if (!itemState.IsOccupy)
            {
                clientService.RaiseReplyPayTimeGachaboxEvent(GachaboxResult.InvalidItemID, itemID);
                return;
            }
            if (itemState.State == GachaboxOpenState.Complete)
            {
                clientService.RaiseReplyPayTimeGachaboxEvent(GachaboxResult.AlreadyCountdownComplete, itemID);
                return;
            }

            TimeGachaboxConfig config = gameData.GetTimeGachaboxConfig(itemState.GachaboxType);
            // Balances are captured before CheckBuy so SuccessReward can report what the payment
            // took.
            long goldCount = player.Gold;
            long rubleCount = player.Diamond;
            if (itemState.GachaboxType == TimeGachaboxType.PurchaseGachaboxA || itemState.GachaboxType == TimeGachaboxType.PurchaseGachaboxB)
            {
                LocalMode.Instance.CheckBuy(config.payment.Price, config.payment.Currency, () => { SuccessReward(itemID, itemState, goldCount, rubleCount); }, 0, null);
            }
            else
            {
                float minutes = 0f;
                if (itemState.State == GachaboxOpenState.Countdown)
                {
                    TimeSpan elapsed = TimeUtility.Now() - itemState.StartTime;
                    // Minutes remaining in a running countdown. It can be negative once the time
                    // has passed and the slot has not been marked Complete yet.
                    minutes = (float)(config.countDown - elapsed).TotalMinutes;
                }
                else if (itemState.State == GachaboxOpenState.Pending)
                {
                    // A Pending slot is charged for its full countdown length.
                    minutes = (float)config.countDown.TotalMinutes;
                }
                FloatPayment unitPayment = config.unitPayment;
                // Rounded up. Example: 0.5 per minute with 30.2 minutes left is 15.1, charged as
                // 16.
                int price = UnityEngine.Mathf.CeilToInt(unitPayment.Price * minutes);
                LocalMode.Instance.CheckBuy(price, unitPayment.Currency, () => { SuccessReward(itemID, itemState, goldCount, rubleCount); }, 0, null);
            }
        }

        /// <summary>
        /// Success callback for paid gacha completion. It reports any balance drop, marks the slot
        /// Complete, saves and syncs, and replies Success.
        /// </summary>
        private void SuccessReward(int itemID, GachaboxSlotState itemState, long goldCount, long rubleCount)
        {
            long goldDiff = goldCount - player.Gold;
            if (goldDiff > 0)
            {
                DCCoin.lost("OpenTimeGachaboxCoinLost", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
            }
            goldDiff = rubleCount - player.Diamond;
            if (goldDiff > 0)
            {
                DCCoin.lost("OpenTimeGachaboxCoinLost", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
            }

            itemState.State = GachaboxOpenState.Complete;

            SaveState();
            SavePlayer();
            SaveInventory();
            SyncState();
            SyncPlayer();
            SyncInventory();
            clientService.RaiseReplyPayTimeGachaboxEvent(GachaboxResult.Success, itemID);
        }
        #endregion

        #region Gachabox
        /// <summary>
        /// Public entry for the free gacha countdown query.
        /// </summary>
        public void GetFreeGachaboxCountdown(GachaboxType gachaboxType)
        {
            LocalGetFreeGachaboxCountdown(gachaboxType);
        }

        /// <summary>
        /// Single gacha draw. It decides the special pity draw and the free draw, charges when not
        /// free, draws (a fixed tutorial pool on the first NormalPet draw), updates the pity
        /// counter, grants the entry plus the box's fixed reward, and replies with the entry and
        /// any duplicate conversion.
        /// </summary>
        public void OpenGachabox(GachaboxType gachaboxType)
        {
            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            Gachabox gachabox = gameData.GetGachabox(gachaboxType);
            bool isSpecial = CheckGachaboxSpecialCount(gachaboxType, gachabox);
            CurrencyType currency = gachabox.Config.OncePrice.Currency;
            int price = gachabox.Config.OncePrice.Price;
            // This call also stamps the free-draw time when the draw is free, so it must run only
            // once per draw.
            bool isFree = CheckUpdateGachaboxFree(gachaboxType, gachabox);
            // The affordability check is skipped for free draws, and Spend is skipped below as
            // well.
            if (!isFree && !CanAfford(currency, price))
            {
                clientService.RaiseReplyOpenGachaboxEvent(GetGachaboxOutOfMoneyError(currency, price), null);
                return;
            }

            if (!isFree)
            {
                Spend(currency, price);
            }

            GachaboxEntry entry = null;
            // The player's first NormalPet draw comes from the tutorial pool, and the flag makes
            // sure this happens only once.
            if (gachaboxType == GachaboxType.NormalPet && !player.OpenTutorialPetGachabox)
            {
                Gachabox tutorialGachabox = gameData.GetGachabox(GachaboxType.TutorialPet);
                // The point is drawn from [0, TotalWeight) of the tutorial box, and the draw is
                // never special.
                int point = random.Next(0, tutorialGachabox.TotalWeight);
                entry = tutorialGachabox.DrawItem(point, false);
                player.OpenTutorialPetGachabox = true;
            }
            else
            {
                int point = 0;
                if (isSpecial)
                {
                    point = random.Next(0, gachabox.SpecialTotalWeight);
                }
                else
                {
                    point = random.Next(0, gachabox.TotalWeight);
                }
                entry = gachabox.DrawItem(point, isSpecial);
            }
            // Runs for tutorial draws too, using the special flag computed from the main box.
            UpdateGachaboxSpecialCount(gachaboxType, isSpecial);

            // Checked before the item is added, because adding it would make every item look
            // already owned.
            bool isNewItem = IsNewItem(entry.ItemType, entry.ItemID);
            AddItem(entry.ItemType, entry.ItemID, entry.Amount);
            Reward fixedReward = gachabox.Config.FixedReward;
            // The box's fixed reward is added on every draw in addition to the drawn entry.
            AddItem(fixedReward.ItemType, fixedReward.ItemID, fixedReward.Amount);
            // Only describes the conversion for the reply; duplicate pets are turned into
            // fragments inside AddPetItem.
            GachaboxEntry exchangeEntry = ExchangeEntry(entry, isNewItem);

            if (entry.ItemType == ItemType.Pet)
            {
                objectiveManager.PostEvent(KPIType.LotteryOnePet, 1);
            }
            objectiveManager.PostEvent(KPIType.OpenAnyLottery, 1);

            GachaboxReplyMessage replyMsg = new GachaboxReplyMessage()
            {
                Type = gachaboxType,
                ItemType = entry.ItemType,
                ItemID = entry.ItemID,
                Amount = entry.Amount,
                IsNewItem = isNewItem,
            };
            if (exchangeEntry != null)
            {
                replyMsg.ExchangeAmount = exchangeEntry.Amount;
                replyMsg.ExchangeItemID = exchangeEntry.ItemID;
                replyMsg.ExchangeItemType = exchangeEntry.ItemType;
            }

            if (gachaboxType == GachaboxType.AdvancePet)
            {
                // Each advanced pet draw counts toward the daily diamond draw objective.
                objectiveManager.PostEvent(KPIType.DailyDiamonDrawTimes, 1);
            }

            long goldDiff = goldTemp - player.Gold;
            if (goldDiff > 0)
            {
                DCCoin.lost("OpenPetGachaboxCoinLost", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
            }
            goldDiff = rubleTemp - player.Diamond;
            if (goldDiff > 0)
            {
                DCCoin.lost("OpenPetGachaboxCoinLost", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
            }

            SaveInventory();
            SavePlayer();
            SaveState();
            SyncInventory();
            SyncPlayer();
            SyncState();
            clientService.RaiseReplyOpenGachaboxEvent(GachaboxResult.Success, replyMsg);
        }

        /// <summary>
        /// Multi-draw. It charges MultiplePrice once, then makes MultipleCount draws, each with its
        /// own pity check, grant, fixed reward and reply entry. There is no free or tutorial
        /// handling here.
        /// </summary>
        public void OpenSequenceGachaBox(GachaboxType gachaboxType)
        {
            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            Gachabox gachabox = gameData.GetGachabox(gachaboxType);
            GachaboxConfig config = gachabox.Config;
            Payment payment = config.MultiplePrice;
            if (!CanAfford(payment.Currency, payment.Price))
            {
                GachaboxResult result = GetGachaboxOutOfMoneyError(payment.Currency, payment.Price);
                clientService.RaiseReplyOpenSequenceGachaBoxEvent(result, null);
                return;
            }

            Spend(payment.Currency, payment.Price);

            SequenceGachaBoxReplyMessage replyMsg = new SequenceGachaBoxReplyMessage();
            replyMsg.Type = gachaboxType;
            for (int i = 0; i < config.MultipleCount; ++i)
            {
                GachaboxEntry entry = null;
                int point = 0;
                // Checked again on every draw, so the pity counter can trigger partway through the
                // batch.
                bool isSpecial = CheckGachaboxSpecialCount(gachaboxType, gachabox);
                if (isSpecial)
                {
                    point = random.Next(0, gachabox.SpecialTotalWeight);
                }
                else
                {
                    point = random.Next(0, gachabox.TotalWeight);
                }
                entry = gachabox.DrawItem(point, isSpecial);
                UpdateGachaboxSpecialCount(gachaboxType, isSpecial);

                bool isNewItem = IsNewItem(entry.ItemType, entry.ItemID);
                AddItem(entry.ItemType, entry.ItemID, entry.Amount);
                Reward fixedReward = gachabox.Config.FixedReward;
                AddItem(fixedReward.ItemType, fixedReward.ItemID, fixedReward.Amount);
                GachaboxEntry exchangeEntry = ExchangeEntry(entry, isNewItem);

                if (entry.ItemType == ItemType.Mecha)
                {
                    objectiveManager.PostEvent(KPIType.LotteryOneEquipment, 1);
                }
                else if (entry.ItemType == ItemType.Pet)
                {
                    objectiveManager.PostEvent(KPIType.LotteryOnePet, 1);
                }
                objectiveManager.PostEvent(KPIType.OpenAnyLottery, 1);

                GachaboxReplyMessage entryMsg = new GachaboxReplyMessage()
                {
                    Type = gachaboxType,
                    ItemType = entry.ItemType,
                    ItemID = entry.ItemID,
                    Amount = entry.Amount,
                    IsNewItem = isNewItem,
                };
                if (exchangeEntry != null)
                {
                    entryMsg.ExchangeAmount = exchangeEntry.Amount;
                    entryMsg.ExchangeItemID = exchangeEntry.ItemID;
                    entryMsg.ExchangeItemType = exchangeEntry.ItemType;
                }
                replyMsg.RewardList.Add(entryMsg);
            }

            if (gachaboxType == GachaboxType.AdvancePet)
            {
                // The advanced draw objective is credited with the whole batch size in one event.
                objectiveManager.PostEvent(KPIType.DailyDiamonDrawTimes, config.MultipleCount);
            }

            long goldDiff = goldTemp - player.Gold;
            if (goldDiff > 0)
            {
                DCCoin.lost("OpenPetGachaboxCoinLost", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
            }
            goldDiff = rubleTemp - player.Diamond;
            if (goldDiff > 0)
            {
                DCCoin.lost("OpenPetGachaboxCoinLost", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
            }

            SaveInventory();
            SavePlayer();
            SaveState();
            SyncInventory();
            SyncPlayer();
            SyncState();
            clientService.RaiseReplyOpenSequenceGachaBoxEvent(GachaboxResult.Success, replyMsg);
        }

        /// <summary>
        /// A draw is special once the box's pity counter has reached SpecialCount; box types other
        /// than the two pet boxes are never special. Example: SpecialCount 9 makes the tenth draw
        /// special after nine normal ones.
        /// </summary>
        private bool CheckGachaboxSpecialCount(GachaboxType gachaboxType, Gachabox gachabox)
        {
            bool isSpecial = false;
            switch (gachaboxType)
            {
                case GachaboxType.NormalPet:
                    isSpecial = player.SpecialNormalPetCounter >= gachabox.Config.SpecialCount;
                    break;
                case GachaboxType.AdvancePet:
                    isSpecial = player.SpecialAdvancePetCounter >= gachabox.Config.SpecialCount;
                    break;
            }
            return isSpecial;
        }

        /// <summary>
        /// Resets the pity counter after a special draw and increments it after a normal one, for
        /// the two pet boxes only.
        /// </summary>
        private void UpdateGachaboxSpecialCount(GachaboxType gachaboxType, bool isSpecial)
        {
            switch (gachaboxType)
            {
                case GachaboxType.NormalPet:
                    if (isSpecial)
                    {
                        player.SpecialNormalPetCounter = 0;
                    }
                    else
                    {
                        player.SpecialNormalPetCounter++;
                    }
                    break;
                case GachaboxType.AdvancePet:
                    if (isSpecial)
                    {
                        player.SpecialAdvancePetCounter = 0;
                    }
                    else
                    {
                        player.SpecialAdvancePetCounter++;
                    }
                    break;
            }
        }

        /// <summary>
        /// Decides whether this draw is free: the box's free interval must have passed since the
        /// last free draw. When it is free the timestamp is set to now, so the next free draw is
        /// one interval later.
        /// </summary>
        private bool CheckUpdateGachaboxFree(GachaboxType gachaboxType, Gachabox gachabox)
        {
            GachaboxConfig config = gachabox.Config;
            bool isFree = false;
            DateTime now = TimeUtility.Now();
            switch (gachaboxType)
            {
                case GachaboxType.AdvancePet:
                    isFree = now - player.FreeAdvancePetDateTime >= config.FreeInterval;
                    if (isFree)
                    {
                        player.FreeAdvancePetDateTime = TimeUtility.Now();
                    }
                    break;
                case GachaboxType.NormalPet:
                    isFree = now - player.FreeNormalPetDateTime >= config.FreeInterval;
                    if (isFree)
                    {
                        player.FreeNormalPetDateTime = TimeUtility.Now();
                    }
                    break;
            }
            return isFree;
        }

        /// <summary>
        /// Builds the duplicate-conversion entry for the reply: a pet already owned becomes its
        /// conversion fragments, and a fragment that matches an owned pet's exchange fragment
        /// becomes another fragment at the configured rate. Nothing is added to the inventory here.
        /// </summary>
        private GachaboxEntry ExchangeEntry(GachaboxEntry entry, bool isNewItem)
        {
            GachaboxEntry exchangeEntry = null;
            if (entry.ItemType == ItemType.Pet && !isNewItem)
            {
                PetItemData petData = gameData.GetPetItemData(entry.ItemID);
                exchangeEntry = new GachaboxEntry();
                exchangeEntry.ItemType = ItemType.Fragment;
                exchangeEntry.ItemID = petData.ConvertFragmentID;
                exchangeEntry.Amount = petData.ConvertFragmentAmount;
            }
            else if (entry.ItemType == ItemType.Fragment)
            {
                PetItemData petData = null;
                Exchange fragmentPayment;
                bool noOwnedPet = true;
                // Searches owned pets for one whose exchange payment uses the drawn fragment.
                foreach (PetItem pet in inventory.PetItems.Values)
                {
                    petData = gameData.GetPetItemData(pet.ItemID);
                    fragmentPayment = petData.FragmentPayment;
                    if (fragmentPayment.ItemID == entry.ItemID)
                    {
                        noOwnedPet = false;
                        break;
                    }
                }

                if (!noOwnedPet)
                {
                    FragmentItemData fragmentData = gameData.GetFragmentItemData(entry.ItemID);
                    ExchangeRate rate = fragmentData.FragmentExchangeRate;
                    if (rate == null)
                    {
                        return null;
                    }
                    exchangeEntry = new GachaboxEntry();
                    exchangeEntry.ItemType = ItemType.Fragment;
                    exchangeEntry.ItemID = rate.FragmentID;
                    // Rate times amount, truncated. Example: rate 0.5 and 7 fragments gives 3.
                    exchangeEntry.Amount = (int)(rate.Rate * entry.Amount);
                }
            }
            return exchangeEntry;
        }

        /// <summary>
        /// Replies with the time left before the next free draw, or with no countdown when one is
        /// available now. Any type other than NormalPet uses the advanced pet timestamp.
        /// </summary>
        private void LocalGetFreeGachaboxCountdown(GachaboxType gachaboxType)
        {
            Gachabox gachabox = gameData.GetGachabox(gachaboxType);
            TimeSpan elapsed;
            if (gachaboxType == GachaboxType.NormalPet)
            {
                elapsed = TimeUtility.Now() - player.FreeNormalPetDateTime;
            }
            else
            {
                elapsed = TimeUtility.Now() - player.FreeAdvancePetDateTime;
            }

            if (elapsed >= gachabox.Config.FreeInterval)
            {
                FreeGachaboxCountdownMessage message = new FreeGachaboxCountdownMessage();
                message.HasCountdown = false;
                message.FreeType = gachaboxType;
                clientService.RaiseReplyGetFreeGachaboxCountdownEvent(GachaboxResult.Success, message);
            }
            else
            {
                TimeSpan countdown = gachabox.Config.FreeInterval - elapsed;
                FreeGachaboxCountdownMessage message = new FreeGachaboxCountdownMessage() { HasCountdown = true, Countdown = countdown };
                message.FreeType = gachaboxType;
                clientService.RaiseReplyGetFreeGachaboxCountdownEvent(GachaboxResult.Success, message);
            }
        }
        #endregion

        #region Heart
        /// <summary>
        /// Full means the amount has reached capacity; it can be above capacity, since AddHeart
        /// does not cap.
        /// </summary>
        private bool IsHeartFull
        {
            get { return player.Heart.Amount >= player.Heart.Capacity; }
        }

        /// <summary>
        /// Restores hearts earned since the refill start, up to capacity, then restarts the timer
        /// with the leftover partial interval. Example: 30-minute refill, 75 minutes elapsed, 2 of
        /// 5 hearts gives 2 hearts back and the next one in 15 minutes.
        /// </summary>
        private void BeginHeart()
        {
            // When already full, nothing is restored and RefillStartTime is left unchanged.
            if (player.Heart.Amount >= player.Heart.Capacity)
            {
                return;
            }

            TimeSpan elapsed = TimeUtility.Now() - player.Heart.RefillStartTime;
            int restoreCount = (int)(elapsed.TotalSeconds / Config.HeartRefillTime.TotalSeconds);
            // Clamped so a long absence cannot push the amount past capacity, and a clock set
            // backwards cannot remove hearts.
            restoreCount = UnityEngine.Mathf.Clamp(restoreCount, 0, player.Heart.Capacity - player.Heart.Amount);
            logger.Debug("Restore Heart {0}", restoreCount);
            AddHeart(restoreCount);

            if (player.Heart.Amount < player.Heart.Capacity)
            {
                // The part of the interval already served, truncated to whole seconds, becomes the
                // head start for the next refill.
                int elapsedSeconds = (int)(elapsed.TotalSeconds % Config.HeartRefillTime.TotalSeconds);
                TimeSpan elapsedTime = TimeSpan.FromSeconds(elapsedSeconds);
                StartRefillHeartTask(elapsedTime);
            }
        }

        /// <summary>
        /// Cancels a pending refill task, if any, and clears the field so a new one can start.
        /// </summary>
        private void EndHeart()
        {
            if (heartRefillTask != null)
            {
                timeService.StopTask(heartRefillTask);
                heartRefillTask = null;
            }
        }

        /// <summary>
        /// Adds a heart item's amount, then follows its Extra link to another heart item, so
        /// chained items add in full.
        /// </summary>
        private void AddHeart(HeartItemData heartItemData)
        {
            if (!CheckItemData(heartItemData, ItemType.Heart))
            {
                return;
            }

            AddHeart(heartItemData.Amount);

            if (heartItemData.Extra == null)
            {
                return;
            }

            HeartItemData extraItemData = GameDataSet.Instance.GetHeartItemData(heartItemData.Extra);
            if (!CheckItemData(extraItemData, ItemType.Heart))
            {
                return;
            }
            AddHeart(extraItemData);
        }

        /// <summary>
        /// Adds or removes hearts, floored at zero but not capped at capacity, and reports balances
        /// to the platform. It does not start the refill timer.
        /// </summary>
        public void AddHeart(int amount)
        {
            int value = UnityEngine.Mathf.Max(player.Heart.Amount + amount, 0);
            player.Heart.Amount = value;
            Gravity.Platform.ServiceProviderManager.Instance.SyncGameMsg((int)player.Gold, (int)player.Diamond, player.Heart.Amount);
        }

        /// <summary>
        /// Removes hearts, floored at zero, then starts a refill if the amount is now below
        /// capacity and none is running.
        /// </summary>
        private void DoUseHeart(int amount)
        {
            int value = UnityEngine.Mathf.Max(player.Heart.Amount - amount, 0);
            player.Heart.Amount = value;
            CheckHeartAmount();
            Gravity.Platform.ServiceProviderManager.Instance.SyncGameMsg((int)player.Gold, (int)player.Diamond, player.Heart.Amount);
        }

        /// <summary>
        /// Starts the refill timer only when hearts are below capacity and no task is pending.
        /// </summary>
        private void CheckHeartAmount()
        {
            if (player.Heart.Amount >= player.Heart.Capacity)
            {
                return;
            }
            if (heartRefillTask != null)
            {
                return;
            }
            StartRefillHeartTask();
        }

        /// <summary>
        /// Starts a fresh full interval from now and records that as the refill start.
        /// </summary>
        private void StartRefillHeartTask()
        {
            logger.Debug("Start refill heart task");
            player.Heart.RefillStartTime = TimeUtility.Now();
            TimeSpan delayTime = Config.HeartRefillTime;
            DoStartRefillHeartTask(delayTime);
        }

        /// <summary>
        /// Backdates the refill start by the time already served, so the countdown query and the
        /// next BeginHeart agree with the shortened delay.
        /// </summary>
        private void StartRefillHeartTask(TimeSpan elapsedTime)
        {
            logger.Debug("Start refill heart task, elapsedTime={0}", elapsedTime);
            player.Heart.RefillStartTime = TimeUtility.Now() - elapsedTime;
            TimeSpan delayTime = Config.HeartRefillTime - elapsedTime;
            DoStartRefillHeartTask(delayTime);
        }

        /// <summary>
        /// Schedules the refill callback after the delay. A second start while one is pending is
        /// refused and logged.
        /// </summary>
        private void DoStartRefillHeartTask(TimeSpan delayTime)
        {
            if (heartRefillTask != null)
            {
                logger.Error("Task is already started");
                return;
            }

            heartRefillTask = timeService.CreateScheduledAction(() => { RefillHeartCallback(); }, delayTime);
            timeService.StartTask(heartRefillTask);
        }

        /// <summary>
        /// Adds one heart, clears the finished task before possibly starting the next one, saves
        /// and syncs, and notifies the client. The order matters: clearing first lets
        /// StartRefillHeartTask schedule again.
        /// </summary>
        private void RefillHeartCallback()
        {
            logger.Debug("RefillHeartCallback called.");
            AddHeart(1);
            heartRefillTask = null;
            SyncPlayer();
            SavePlayer();

            if (player.Heart.Amount < player.Heart.Capacity)
            {
                StartRefillHeartTask();
            }
            else
            {
                logger.Debug("Heart is full. Refill task is finished.");
            }
            clientService.RaiseNotifyHeartRefillDoneEvent();
        }

        /// <summary>
        /// True when the current amount covers the requested hearts; an amount of 0 always passes.
        /// </summary>
        public bool CanAffordHeart(int amount)
        {
            if (player.Heart.Amount < amount)
            {
                return false;
            }
            return true;
        }

        public void BuyHeart()
        {
        }

        public void BuyHeartContainer()
        {
        }

        /// <summary>
        /// Spends hearts on request. Non-positive amounts and shortfalls are refused; otherwise the
        /// amount goes down, refill may start, and the player is saved and pushed.
        /// </summary>
        public void UseHeart(int amount)
        {
            if (amount <= 0)
            {
                clientService.RaiseReplyUseHeartEvent(HeartResult.InvalidAmount);
                return;
            }

            if (!CanAffordHeart(amount))
            {
                clientService.RaiseReplyUseHeartEvent(HeartResult.NotEnoughHeart);
                return;
            }

            DoUseHeart(amount);
            SavePlayer();
            SyncPlayer();
            clientService.RaiseReplyUseHeartEvent(HeartResult.Success);
        }

        /// <summary>
        /// Replies with the time left until the next heart. When that time has already passed
        /// without the callback running, the refill is rebuilt through EndHeart and BeginHeart,
        /// which also restores the hearts owed, and the countdown is recomputed.
        /// </summary>
        public void GetHeartRefillCountdown()
        {
            if (IsHeartFull)
            {
                clientService.RaiseReplyHeartRefillCountdownEvent(false, TimeSpan.Zero);
                return;
            }

            TimeSpan elapsed = TimeUtility.Now() - player.Heart.RefillStartTime;
            TimeSpan countdown = Config.HeartRefillTime - elapsed;
            // A negative countdown means the refill moment has passed, so the restore logic runs
            // again.
            if (countdown < TimeSpan.Zero)
            {
                EndHeart();
                BeginHeart();
                if (IsHeartFull)
                {
                    clientService.RaiseReplyHeartRefillCountdownEvent(false, TimeSpan.Zero);
                    return;
                }
                elapsed = TimeUtility.Now() - player.Heart.RefillStartTime;
                countdown = Config.HeartRefillTime - elapsed;
            }
            // Saved because the rebuild above may have changed the amount and the refill start
            // time.
            SavePlayer();
            SyncPlayer();
            clientService.RaiseReplyHeartRefillCountdownEvent(true, countdown);
        }

        public void SendHeart(string uid)
        {
        }
        #endregion

        #region In-App Purchase
        /// <summary>
        /// Registers every product from the product table with the platform provider and subscribes
        /// to purchase success, failure and restore callbacks. Init calls it once.
        /// </summary>
        private void InitIAP()
        {
            Gravity.Platform.ServiceProviderManager provider = Gravity.Platform.ServiceProviderManager.Instance;
            foreach (ProductData productData in gameData.productDataDictionary.Values)
            {
                provider.Products.AddProductData(productData);
            }
            provider.PurchaseSucceeded += OnPurchaseSucceeded;
            provider.PurchaseFailed += OnPurchaseFailed;
            provider.RestoreProductItem += OnRestoreProductItem;
        }

        /// <summary>
        /// Restores a purchase. Shop items grant the forever character if it applies and then the
        /// shop item; mecha products first make sure the mecha is owned at the unlock level, then
        /// apply the final upgrade.
        /// </summary>
        private void OnRestoreProductItem(Gravity.Platform.Product product)
        {
            ProductData productData = gameData.GetProductData(product.productID);
            ProductType productType = productData.itemRef.Type;
            if (productType == ProductType.ShopItem)
            {
                RestoreForeverMecha(productData);
                LocalAddShopItem(productData.itemRef.ItemID);
            }
            else if (productType == ProductType.MechaEvolveMaxLevel)
            {
                MechaProductData mechaProduct = gameData.GetMechaProductData(productData.itemRef.ItemID);
                RestoreMechaItemState(mechaProduct.ItemID, false);
                LoacalUpgradeMechaStarLevel(mechaProduct.ItemID, true);
            }
            else if (productType == ProductType.MechaRunesMaxLevel)
            {
                MechaProductData mechaProduct = gameData.GetMechaProductData(productData.itemRef.ItemID);
                RestoreMechaItemState(mechaProduct.ItemID, true);
                LocalUpgradeRunesItem(mechaProduct.ItemID, true);
            }
            else
            {
                logger.Error("Unhandled orderType {0}", productType);
            }
        }

        /// <summary>
        /// Maps a failed platform purchase to the failure reply of the feature that started it.
        /// Unknown product types are logged.
        /// </summary>
        private void OnPurchaseFailed(Gravity.Platform.Product product, string error)
        {
            ProductData productData = gameData.GetProductData(product.productID);
            ProductType productType = productData.itemRef.Type;
            if (productType == ProductType.ShopItem)
            {
                clientService.RaiseReplyBuyShopItemEvent(InventoryResult.PurchaseFailed, productData.itemRef.ItemID, error);
            }
            else if (productType == ProductType.ReviveItem)
            {
                clientService.RaiseReplyReviveCharacterEvent(ReviveResult.Fail);
            }
            else if (productType == ProductType.MechaEvolveMaxLevel)
            {
                clientService.RaiseReplyUpgradeMechaStarLevelEvent(InventoryResult.PurchaseFailed);
            }
            else if (productType == ProductType.MechaRunesMaxLevel)
            {
                clientService.RaiseReplyUpgradeRunesItemEvent(InventoryResult.PurchaseFailed);
            }
            else
            {
                logger.Error("Unhandled orderType {0}", productType);
            }
        }

        /// <summary>
        /// Handles a completed platform purchase. It adds the price to the paid total for ad
        /// removal, grants or upgrades according to product type, replies success, and records the
        /// real-money payment through the DC* analytics calls.
        /// </summary>
        private void OnPurchaseSucceeded(Gravity.Platform.Product product)
        {
            ProductData productData = gameData.GetProductData(product.productID);
            ProductType productType = productData.itemRef.Type;
            UpdatePaymentAmount(productType, productData.itemRef.ItemID);
            if (productType == ProductType.ShopItem)
            {
                LocalAddShopItem(productData.itemRef.ItemID);
                // Package purchases are also sent to the platform's equipment statistics.
                CKSDKStatisticGetEquipment(productData);
                clientService.RaiseReplyBuyShopItemEvent(InventoryResult.Success, productData.itemRef.ItemID, string.Empty);
            }
            else if (productType == ProductType.ReviveItem)
            {
                clientService.RaiseReplyReviveCharacterEvent(ReviveResult.Success);
            }
            else if (productType == ProductType.MechaEvolveMaxLevel)
            {
                MechaProductData mechaProduct = gameData.GetMechaProductData(productData.itemRef.ItemID);
                LoacalUpgradeMechaStarLevel(mechaProduct.ItemID, true);
                clientService.RaiseReplyUpgradeMechaStarLevelEvent(InventoryResult.Success);
            }
            else if (productType == ProductType.MechaRunesMaxLevel)
            {
                MechaProductData mechaProduct = gameData.GetMechaProductData(productData.itemRef.ItemID);
                LocalUpgradeRunesItem(mechaProduct.ItemID, true);
                clientService.RaiseReplyUpgradeRunesItemEvent(InventoryResult.Success);
            }
            else
            {
                logger.Error("Unhandled orderType {0}", productType);
            }

            DCVirtualCurrency.paymentSuccess(product.orderID, product.productID, (double)productData.price, CurrencyType.CNY.ToString(), product.paymentInfo);
            DCCoin.gain("万家充值", CurrencyType.CNY.ToString(), (long)productData.price, (long)productData.price);
            DCCoin.lost("购买" + product.productID, CurrencyType.CNY.ToString(), (long)productData.price, 0L);
        }

        /// <summary>
        /// Starts a platform purchase for the product ID. The result arrives later through
        /// OnPurchaseSucceeded or OnPurchaseFailed.
        /// </summary>
        private void PurchaseProductItem(string productID)
        {
            Gravity.Platform.Product product = new Gravity.Platform.Product();
            product.productID = productID;
            Gravity.Platform.ServiceProviderManager.Instance.Purchase(product);
        }

        /// <summary>
        /// For package shop items, sends "Package_&lt;id&gt;" with a get type of RMB for real-money
        /// prices and Exchange otherwise.
        /// </summary>
        private void CKSDKStatisticGetEquipment(ProductData productData)
        {
            ShopItemData shopData = gameData.GetShopItemData(productData.itemRef.ItemID);
            if (shopData.Category == ShopCategory.Package)
            {
                PackageItemData packageData = gameData.GetPackageItemData(shopData.ItemRef.ItemID);
                StringBuilder builder = new StringBuilder();
                builder.AppendFormat("{0}_{1}", ItemType.Package, packageData.ItemID);
                ItemGetType getType = shopData.Currency == CurrencyType.CNY ? ItemGetType.RMB : ItemGetType.Exchange;
                Gravity.Platform.ServiceProviderManager.Instance.GetEquipment(builder.ToString(), (int)getType);
            }
        }

        /// <summary>
        /// Adds this purchase's CNY price to the player's total and sets RemoveAds once the total
        /// reaches the target. It stops early if ads are already removed or no target is
        /// configured. Example: target 30, total 25, a 6 purchase makes 31 and removes ads.
        /// </summary>
        private void UpdatePaymentAmount(ProductType productType, int shopID)
        {
            if (player.PaymentState.RemoveAds || gameData.removeAdsTargetItem == null)
            {
                return;
            }

            switch (productType)
            {
                case ProductType.ShopItem:
                    {
                        ShopItemData shopData = gameData.GetShopItemData(shopID);
                        if (shopData.Currency == CurrencyType.CNY)
                        {
                            player.PaymentAmount += (uint)shopData.IntPrice;
                        }
                    }
                    break;
                case ProductType.ReviveItem:
                    {
                        // The revive price comes from the first entry of the revive table.
                        ReviveItemData reviveData = gameData.reviveItemDataDictionary.Values.FirstOrDefault();
                        if (reviveData.IOSItemPayment.Currency == CurrencyType.CNY)
                        {
                            player.PaymentAmount += (uint)reviveData.IOSItemPayment.Price;
                        }
                    }
                    break;
                case ProductType.MechaEvolveMaxLevel:
                    {
                        MechaProductData mechaProduct = gameData.GetMechaProductData(shopID);
                        MechaEvolveUpgradeData evolveData = gameData.GetMechaEvolveUpgradeData(mechaProduct.ItemID);
                        Payment payment = evolveData.FinalEvolvePayment;
                        if (payment.Currency == CurrencyType.CNY)
                        {
                            player.PaymentAmount += (uint)payment.Price;
                        }
                    }
                    break;
                case ProductType.MechaRunesMaxLevel:
                    {
                        MechaProductData mechaProduct = gameData.GetMechaProductData(shopID);
                        MechaRunesData runesData = gameData.GetMechaRunesUpgradeData(mechaProduct.ItemID);
                        Payment payment = runesData.FinalRunesPayment;
                        if (payment.Currency == CurrencyType.CNY)
                        {
                            player.PaymentAmount += (uint)payment.Price;
                        }
                    }
                    break;
                default:
                    break;
            }

            // Recomputed after every counted purchase from the running total.
            player.PaymentState.RemoveAds = player.PaymentAmount >= gameData.removeAdsTargetItem.TargetPayment;
        }

        /// <summary>
        /// Grants the character tied to a mecha bundle when a shop package purchase is restored.
        /// Only packages in the CabenetMechaBundle category get past the check, and the switch maps
        /// that category to the WaterDragon character.
        /// </summary>
        private void RestoreForeverMecha(ProductData productData)
        {
            ShopItemData shopData = gameData.GetShopItemData(productData.itemRef.ItemID);
            if (shopData == null)
            {
                return;
            }
            if (shopData.ItemRef.ItemType != ItemType.Package)
            {
                return;
            }

            PackageItemData packageData = gameData.GetPackageItemData(shopData.ItemRef.ItemID);
            if (packageData.ItemCategory != PackageCategoryFlag.CabenetMechaBundle)
            {
                return;
            }

            CharacterItemData characterData = null;
            switch (packageData.ItemCategory)
            {
                case PackageCategoryFlag.RayGuManMechaBundle:
                    characterData = gameData.GetCharacterItemData(CharacterEnum.RedDragon);
                    break;
                case PackageCategoryFlag.KaweiliMechaBundle:
                    characterData = gameData.GetCharacterItemData(CharacterEnum.GoldDragon);
                    break;
                case PackageCategoryFlag.GiardaMechaBundle:
                    characterData = gameData.GetCharacterItemData(CharacterEnum.EarthDragon);
                    break;
                case PackageCategoryFlag.CabenetMechaBundle:
                    characterData = gameData.GetCharacterItemData(CharacterEnum.WaterDragon);
                    break;
                case PackageCategoryFlag.SammyMechaBundle:
                    characterData = gameData.GetCharacterItemData(CharacterEnum.WoodDragon);
                    break;
                case PackageCategoryFlag.SorieMechaBundle:
                    characterData = gameData.GetCharacterItemData(CharacterEnum.LightDragon);
                    break;
                default:
                    break;
            }
            AddCharacterItem(characterData);
        }

        /// <summary>
        /// Used by purchase restore. It makes sure the mecha is owned, adding its character if
        /// needed, then raises the mecha level to the rune unlock level or the character level to
        /// the evolve unlock level, never lowering either.
        /// </summary>
        private void RestoreMechaItemState(string mechaItemID, bool isRunes)
        {
            MechaItemData mechaData = gameData.GetMechaItemData(mechaItemID);
            if (mechaData == null)
            {
                return;
            }

            MechaItem mecha = null;
            if (!inventory.MechaItems.TryGetValue(mechaItemID, out mecha))
            {
                CharacterItemData characterData = gameData.GetCharacterItemData(mechaData.CharacterID);
                AddCharacterItem(characterData);
                // Adding the character also adds its mecha, so the entry can be read right after
                // AddCharacterItem.
                mecha = inventory.MechaItems[mechaItemID];
            }

            if (isRunes)
            {
                mecha.Level = UnityEngine.Mathf.Max(mecha.Level, mechaData.UnlockRunesLevel);
            }
            else
            {
                CharacterItem character = inventory.CharacterItems[mechaData.CharacterID];
                character.Level = UnityEngine.Mathf.Max(character.Level, mechaData.UnlockEvoleLevel);
            }
        }
        #endregion

        #region Account
        /// <summary>
        /// In local play account creation, login and logout always succeed and are answered at
        /// once.
        /// </summary>
        public void CreateAccount(string username, string password)
        {
            clientService.RaiseReplyCreateAccountEvent(AccountResult.Success, string.Empty);
        }

        public void Login(string username, string password)
        {
            clientService.RaiseReplyLoginEvent(LoginResult.Success, string.Empty);
        }

        public void Logout()
        {
            clientService.RaiseReplyLogoutEvent(LoginResult.Success);
        }

        /// <summary>
        /// The three Get*Data calls answer by pushing the current record to the client.
        /// </summary>
        public void GetPlayerData()
        {
            SyncPlayer();
        }

        public void GetInventoryData()
        {
            SyncInventory();
        }

        public void GetStateData()
        {
            SyncState();
        }
        #endregion

        #region Inventory
        /// <summary>
        /// Spends power-ups during a run. The item must exist and the amount must not be negative;
        /// 0 is allowed. The count is floored at zero and an analytics event is sent by category.
        /// </summary>
        public void UsePowerUpItem(string itemID, int amount)
        {
            PowerUpItem item = inventory.GetPowerUpItem(itemID);
            if (item == null)
            {
                clientService.RaiseReplyUsePowerUpItemEvent(InventoryResult.InvalidInstanceID);
                return;
            }

            if (amount < 0)
            {
                clientService.RaiseReplyUsePowerUpItemEvent(InventoryResult.InvalidAmount);
                return;
            }

            PowerUpItemData powerUpData = gameData.GetPowerUpItemData(item.ItemID);
            if (powerUpData != null)
            {
                switch (powerUpData.Category)
                {
                    case PowerUpItemCategory.AddHPItem:
                        DCEvent.onEvent("UseShield");
                        break;
                    case PowerUpItemCategory.BoostItem:
                        DCEvent.onEvent("UseRush");
                        break;
                    case PowerUpItemCategory.CoinScaleItem:
                        DCEvent.onEvent("UseMagnet");
                        break;
                    case PowerUpItemCategory.ScoreScaleItem:
                        DCEvent.onEvent("UseDoubleCoin");
                        break;
                    default:
                        break;
                }
            }

            item.Count = Math.Max(item.Count - amount, 0);
            SaveInventory();
            SyncInventory();
            clientService.RaiseReplyUsePowerUpItemEvent(InventoryResult.Success);
        }

        /// <summary>
        /// Raises a pick-up item's level by spending fragments. The cost comes from the column at
        /// index level - 1, so upgrading from level 1 uses the first entry. The new level is capped
        /// at MaxLevel.
        /// </summary>
        public void UpgradePickUpItem(string itemID)
        {
            PickUpItem item = inventory.GetPickUpItem(itemID);
            if (item == null)
            {
                clientService.RaiseReplyUpgradePickUpItemEvent(InventoryResult.InvalidInstanceID);
                return;
            }

            PickUpItemUpgradeData upgradeData = gameData.GetPickUpItemUpgradeData(item.ItemID);
            if (upgradeData == null)
            {
                clientService.RaiseReplyUpgradePickUpItemEvent(InventoryResult.InvalidItemID);
                return;
            }

            if (item.Level >= upgradeData.MaxLevel)
            {
                clientService.RaiseReplyUpgradePickUpItemEvent(InventoryResult.ReachMaxLevel);
                return;
            }

            int index = item.Level - 1;
            string fragmentID = upgradeData.FragmentID;
            int fragmentCost = upgradeData.CostColumn.GetValue(index);
            if (!CanAffordFragment(fragmentID, fragmentCost))
            {
                clientService.RaiseReplyUpgradePickUpItemEvent(InventoryResult.NotEnoughFragment);
                return;
            }

            SpendFragment(fragmentID, fragmentCost);
            int newLevel = UnityEngine.Mathf.Clamp(item.Level + 1, 0, upgradeData.MaxLevel);
            item.Level = newLevel;

            SavePlayer();
            SaveInventory();
            SyncInventory();
            SyncPlayer();
            clientService.RaiseReplyUpgradePickUpItemEvent(InventoryResult.Success);
        }

        /// <summary>
        /// Routes level upgrades: characters and mechas have their own methods, pets are refused,
        /// and other types do nothing. Afterwards any drop in gold or diamonds is reported.
        /// </summary>
        public void UpgradeItemLevel(ItemType itemType, string itemID)
        {
            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            if (itemType == ItemType.Character)
            {
                UpgradeCharacterLevel(itemID);
            }
            else if (itemType == ItemType.Mecha)
            {
                UpgradeMechaLevel(itemID);
            }
            else if (itemType == ItemType.Pet)
            {
                clientService.RaiseReplyUpgradeItemLevelEvent(InventoryResult.InvalidItemType);
                return;
            }

            long goldDiff = goldTemp - player.Gold;
            if (goldDiff > 0)
            {
                DCCoin.lost("CoinLostUpgradeLevel", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
            }
            goldDiff = rubleTemp - player.Diamond;
            if (goldDiff > 0)
            {
                DCCoin.lost("CoinLostUpgradeLevel", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
            }
        }

        /// <summary>
        /// Routes star upgrades: pets go to UpgradePetStarLevel, characters and mechas do nothing
        /// here, and other types are refused.
        /// </summary>
        public void UpgradeItemStarLevel(ItemType itemType, string itemID)
        {
            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            if (itemType == ItemType.Pet)
            {
                UpgradePetStarLevel(itemID);
            }
            else if (itemType != ItemType.Character && itemType != ItemType.Mecha)
            {
                clientService.RaiseReplyUpgradeItemStarLevelEvent(InventoryResult.InvalidItemType);
            }

            long goldDiff = goldTemp - player.Gold;
            if (goldDiff > 0)
            {
                DCCoin.lost("CoinLostUpgradeStar", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
            }
            goldDiff = rubleTemp - player.Diamond;
            if (goldDiff > 0)
            {
                DCCoin.lost("CoinLostUpgradeStar", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
            }
        }

        /// <summary>
        /// Raises a mecha's star level. The final upgrade is bought with real money and applied
        /// when the purchase succeeds. A normal step needs every fragment cost for the current star
        /// index and the currency cost, then LoacalUpgradeMechaStarLevel applies it.
        /// </summary>
        public void UpgradeMechaStarLevel(string itemID, bool isFinalUpgrade)
        {
            MechaItem mecha = inventory.GetMechaItem(itemID);
            if (mecha == null)
            {
                clientService.RaiseReplyUpgradeMechaStarLevelEvent(InventoryResult.InvalidInstanceID);
                return;
            }

            MechaEvolveUpgradeData upgradeData = gameData.GetMechaEvolveUpgradeData(mecha.ItemID);
            if (upgradeData == null)
            {
                clientService.RaiseReplyUpgradeMechaStarLevelEvent(InventoryResult.InvalidItemID);
                return;
            }

            if (mecha.StarLevel >= upgradeData.MaxStarLevel)
            {
                clientService.RaiseReplyUpgradeMechaStarLevelEvent(InventoryResult.ReachMaxStarLevel);
                return;
            }

            MechaItemData mechaData = gameData.GetMechaItemData(itemID);
            int starLevel = mecha.StarLevel;
            // Costs are indexed from the mecha's starting star level. Example: InitStarLevel 1 and
            // StarLevel 3 read index 2.
            Payment costPayment = upgradeData.CostColumn[starLevel - mechaData.InitStarLevel];
            Payment finalPayment = upgradeData.FinalEvolvePayment;
            CurrencyType currency = isFinalUpgrade ? finalPayment.Currency : costPayment.Currency;
            int price = isFinalUpgrade ? 0 : costPayment.Price;
            if (isFinalUpgrade)
            {
                MechaProductData productData = gameData.GetMechaProductData(itemID);
                PurchaseProductItem(productData.FinalEvolveProductID);
                return;
            }

            // The fragment column index is clamped to the valid range of steps between the initial
            // and maximum star levels.
            int costIndex = UnityEngine.Mathf.Clamp(mecha.StarLevel - mechaData.InitStarLevel, 0, upgradeData.MaxStarLevel - mechaData.InitStarLevel);
            List<MechaFragment> fragmentCosts = upgradeData.CostFramentColumn[costIndex].Costs;
            // Every fragment cost is checked before anything is spent, so a shortfall leaves the
            // inventory unchanged.
            foreach (MechaFragment fragment in fragmentCosts)
            {
                if (!CanAffordFragment(fragment.ItemID, fragment.Price))
                {
                    clientService.RaiseReplyUpgradeMechaStarLevelEvent(InventoryResult.NotEnoughFragment);
                    return;
                }
            }

            if (!CanAfford(currency, price))
            {
                clientService.RaiseReplyUpgradeMechaStarLevelEvent(GetInventoryOutOfMoneyError(currency, price));
                return;
            }

            LoacalUpgradeMechaStarLevel(itemID, false);
            clientService.RaiseReplyUpgradeMechaStarLevelEvent(InventoryResult.Success);
        }

        /// <summary>
        /// Applies a mecha star upgrade. A normal step spends the step's fragments and currency and
        /// adds one star; the final upgrade spends no in-game currency and jumps to MaxStarLevel.
        /// Then it posts objectives, saves and syncs. It sends no reply itself.
        /// </summary>
        private void LoacalUpgradeMechaStarLevel(string itemID, bool isFinalUpgrade)
        {
            MechaItem mecha = inventory.GetMechaItem(itemID);
            if (mecha == null)
            {
                return;
            }

            MechaEvolveUpgradeData upgradeData = gameData.GetMechaEvolveUpgradeData(mecha.ItemID);
            if (upgradeData == null)
            {
                return;
            }

            MechaItemData mechaData = gameData.GetMechaItemData(itemID);
            if (mechaData == null)
            {
                return;
            }

            // A mecha already at max is left alone on the final upgrade, so a restored purchase
            // cannot apply twice.
            if (isFinalUpgrade && mecha.StarLevel >= upgradeData.MaxStarLevel)
            {
                return;
            }

            int starLevel = mecha.StarLevel;
            Payment costPayment = upgradeData.CostColumn[starLevel - mechaData.InitStarLevel];
            Payment finalPayment = upgradeData.FinalEvolvePayment;
            CurrencyType currency = isFinalUpgrade ? finalPayment.Currency : costPayment.Currency;
            int price = isFinalUpgrade ? 0 : costPayment.Price;
            if (!isFinalUpgrade)
            {
                int costIndex = UnityEngine.Mathf.Clamp(mecha.StarLevel - mechaData.InitStarLevel, 0, upgradeData.MaxStarLevel - mechaData.InitStarLevel);
                List<MechaFragment> fragmentCosts = upgradeData.CostFramentColumn[costIndex].Costs;
                foreach (MechaFragment fragment in fragmentCosts)
                {
                    SpendFragment(fragment.ItemID, fragment.Price);
                }
            }
            Spend(currency, price);

            int newStarLevel = UnityEngine.Mathf.Clamp(mecha.StarLevel + 1, 0, upgradeData.MaxStarLevel);
            if (isFinalUpgrade)
            {
                newStarLevel = upgradeData.MaxStarLevel;
            }
            // Number of stars gained. Example: going from star 2 to a maximum of 5 through the
            // final upgrade counts 3.
            int upgradeCount = newStarLevel - mecha.StarLevel;
            mecha.StarLevel = newStarLevel;

            objectiveManager.PostEvent(KPIType.AnyMechaEvolveTo, newStarLevel);
            objectiveManager.PostEvent(KPIType.AnyMechaEvolveCount, upgradeCount);

            SavePlayer();
            SaveInventory();
            SaveState();
            SyncInventory();
            SyncPlayer();
            SyncState();
        }

        /// <summary>
        /// Raises a mecha's rune level. A final upgrade priced in CNY is bought on the platform; a
        /// final upgrade priced in game currency is charged here. A normal step needs the step's
        /// fragments. Then LocalUpgradeRunesItem applies it.
        /// </summary>
        public void UpgradeRunesItem(string itemID, bool finalUpgrade)
        {
            MechaItem mecha = inventory.GetMechaItem(itemID);
            if (mecha == null)
            {
                clientService.RaiseReplyUpgradeRunesItemEvent(InventoryResult.InvalidInstanceID);
                return;
            }

            MechaRunesData runesData = gameData.GetMechaRunesUpgradeData(mecha.ItemID);
            if (runesData == null)
            {
                clientService.RaiseReplyUpgradeRunesItemEvent(InventoryResult.InvalidItemID);
                return;
            }

            if (mecha.RunesLevel >= runesData.MaxRunesLevel)
            {
                clientService.RaiseReplyUpgradeRunesItemEvent(InventoryResult.ReachMaxStarLevel);
                return;
            }

            MechaItemData mechaData = gameData.GetMechaItemData(mecha.ItemID);
            int runesLevel = mecha.RunesLevel;
            // Costs are indexed from the mecha's initial rune level; the same index selects the
            // fragment cost.
            int costIndex = runesLevel - mechaData.InitRunesLevel;
            Payment costPayment = runesData.CostColumn[costIndex];
            Payment finalPayment = runesData.FinalRunesPayment;
            CurrencyType currency = finalUpgrade ? finalPayment.Currency : costPayment.Currency;
            int price = finalUpgrade ? finalPayment.Price : costPayment.Price;
            if (finalUpgrade)
            {
                if (currency == CurrencyType.CNY)
                {
                    MechaProductData productData = gameData.GetMechaProductData(itemID);
                    PurchaseProductItem(productData.FinalRunesProductID);
                    return;
                }
            }
            else
            {
                MechaFragment fragmentCost = runesData.CostFragmentColumn[costIndex];
                if (!CanAffordFragment(fragmentCost.ItemID, fragmentCost.Price))
                {
                    clientService.RaiseReplyUpgradeRunesItemEvent(InventoryResult.NotEnoughFragment);
                    return;
                }
            }

            if (!CanAfford(currency, price))
            {
                clientService.RaiseReplyUpgradeRunesItemEvent(GetInventoryOutOfMoneyError(currency, price));
                return;
            }

            LocalUpgradeRunesItem(itemID, finalUpgrade);
            clientService.RaiseReplyUpgradeRunesItemEvent(InventoryResult.Success);
        }

        /// <summary>
        /// Applies a rune upgrade: spends the step's fragments on normal steps and the currency
        /// cost, then sets the level to next or to max, posts the objectives, saves and syncs.
        /// </summary>
        private void LocalUpgradeRunesItem(string itemID, bool finalUpgrade)
        {
            MechaItem mecha = inventory.GetMechaItem(itemID);
            if (mecha == null)
            {
                return;
            }

            MechaRunesData runesData = gameData.GetMechaRunesUpgradeData(mecha.ItemID);
            if (runesData == null)
            {
                return;
            }

            MechaItemData mechaData = gameData.GetMechaItemData(mecha.ItemID);
            if (mechaData == null)
            {
                return;
            }

            if (finalUpgrade && mecha.RunesLevel >= runesData.MaxRunesLevel)
            {
                return;
            }

            int costIndex = mecha.RunesLevel - mechaData.InitRunesLevel;
            Payment costPayment = runesData.CostColumn[costIndex];
            Payment finalPayment = runesData.FinalRunesPayment;
            CurrencyType currency = finalUpgrade ? finalPayment.Currency : costPayment.Currency;
            int price = finalUpgrade ? finalPayment.Price : costPayment.Price;
            if (!finalUpgrade)
            {
                MechaFragment fragmentCost = runesData.CostFragmentColumn[costIndex];
                SpendFragment(fragmentCost.ItemID, fragmentCost.Price);
            }
            // On the final path after a CNY purchase, Spend deducts nothing, because CNY has no
            // in-game balance.
            Spend(currency, price);

            int nextLevel = UnityEngine.Mathf.Clamp(mecha.RunesLevel + 1, 0, runesData.MaxRunesLevel);
            int oldLevel = mecha.RunesLevel;
            if (finalUpgrade)
            {
                mecha.RunesLevel = runesData.MaxRunesLevel;
            }
            else
            {
                mecha.RunesLevel = nextLevel;
            }
            int upgradeCount = mecha.RunesLevel - oldLevel;

            objectiveManager.PostEvent(KPIType.AnyMechaRunesTo, mecha.RunesLevel);
            objectiveManager.PostEvent(KPIType.AnyMechaRunesCount, upgradeCount);

            SavePlayer();
            SaveInventory();
            SaveState();
            SyncInventory();
            SyncPlayer();
            SyncState();
        }

        /// <summary>
        /// Levels a pet by feeding fragments. CalculatePetUpgradeData works out the new level,
        /// leftover experience and gold cost. Gold and every food stack are checked before anything
        /// is spent, then all costs are paid and the results applied.
        /// </summary>
        public void UpgradePetLevel(string itemID, PetFoodMessage message)
        {
            PetItem pet = inventory.GetPetItem(itemID);
            if (pet == null)
            {
                clientService.RaiseReplyUpgradePetEvent(InventoryResult.InvalidInstanceID);
                return;
            }

            PetItemUpgradeData upgradeData = gameData.GetPetItemUpgradeData(pet.ItemID);
            if (upgradeData == null)
            {
                clientService.RaiseReplyUpgradePetEvent(InventoryResult.InvalidItemID);
                return;
            }

            if (pet.Level >= upgradeData.MaxLevel)
            {
                clientService.RaiseReplyUpgradePetEvent(InventoryResult.ReachMaxLevel);
                return;
            }

            CurrencyType currency = CurrencyType.Gold;
            int goldCost = 0;
            int currentLevelExp = 0;
            int expProvided = 0;
            int newLevel = pet.Level;
            CalculatePetUpgradeData(ref currentLevelExp, ref expProvided, ref newLevel, ref goldCost, message, pet, upgradeData);

            if (!CanAfford(currency, goldCost))
            {
                clientService.RaiseReplyUpgradePetEvent(GetInventoryOutOfMoneyError(currency, goldCost));
                return;
            }

            // All stacks are checked first, so a shortfall in the third food type leaves the first
            // two untouched.
            foreach (PetFoodData food in message.FoodDataList)
            {
                if (!CanAffordFragment(food.ItemID, food.Amount))
                {
                    clientService.RaiseReplyUpgradePetEvent(InventoryResult.NotEnoughFragment);
                    return;
                }
            }

            foreach (PetFoodData food in message.FoodDataList)
            {
                SpendFragment(food.ItemID, food.Amount);
            }
            Spend(currency, goldCost);

            pet.Level = newLevel;
            pet.Exp = currentLevelExp;
            // Total experience is capped at the upgrade table's MaxExp.
            pet.TotalExp = Math.Min(pet.TotalExp + expProvided, upgradeData.MaxExp);

            objectiveManager.PostEvent(KPIType.AnyPetUpgradeCount, 1);
            objectiveManager.PostEvent(KPIType.AnyPetUpgradeTo, newLevel);

            SavePlayer();
            SaveInventory();
            SaveState();
            SyncInventory();
            SyncPlayer();
            SyncState();
            clientService.RaiseReplyUpgradePetEvent(InventoryResult.Success);
        }

        /// <summary>
        /// Sets a pet straight to max level and experience at no cost, if it is not already there.
        /// </summary>
        public void UpgradePetLevelMax(string itemID)
        {
            PetItem pet = inventory.GetPetItem(itemID);
            if (pet == null)
            {
                clientService.RaiseReplyUpgradePetEvent(InventoryResult.InvalidInstanceID);
                return;
            }

            PetItemUpgradeData upgradeData = gameData.GetPetItemUpgradeData(pet.ItemID);
            if (upgradeData == null)
            {
                clientService.RaiseReplyUpgradePetEvent(InventoryResult.InvalidItemID);
                return;
            }

            if (pet.Level >= upgradeData.MaxLevel)
            {
                clientService.RaiseReplyUpgradePetEvent(InventoryResult.ReachMaxLevel);
                return;
            }

            int expProvided = 0;
            pet.Level = upgradeData.MaxLevel;
            pet.Exp = upgradeData.MaxExp;
            pet.TotalExp = Math.Min(pet.TotalExp + expProvided, upgradeData.MaxExp);

            objectiveManager.PostEvent(KPIType.AnyPetUpgradeCount, 1);
            objectiveManager.PostEvent(KPIType.AnyPetUpgradeTo, pet.Level);

            SavePlayer();
            SaveInventory();
            SaveState();
            SyncInventory();
            SyncPlayer();
            SyncState();
            clientService.RaiseReplyUpgradePetEvent(InventoryResult.Success);
        }

        /// <summary>
        /// Selects the active pet. An empty ID clears the selection without a lookup; otherwise the
        /// pet must be owned, and its new flag is cleared.
        /// </summary>
        public void SelectPet(string itemID)
        {
            if (itemID != string.Empty)
            {
                PetItem pet = inventory.GetPetItem(itemID);
                if (pet == null)
                {
                    clientService.RaiseReplySelectPetEvent(SelectionResult.InvalidInstanceID);
                    return;
                }
                pet.IsNew = false;
            }

            player.SelectedPet = itemID;
            objectiveManager.PostEvent(KPIType.EquipOnePet, 1);

            SavePlayer();
            SyncPlayer();
            clientService.RaiseReplySelectPetEvent(SelectionResult.Success);
        }

        /// <summary>
        /// Clears the new flag on a mecha and posts the equip objective; the player record does not
        /// store a mecha selection. An empty ID skips the lookup.
        /// </summary>
        public void SelectMecha(string itemID)
        {
            if (itemID != string.Empty)
            {
                MechaItem mecha = inventory.GetMechaItem(itemID);
                if (mecha == null)
                {
                    clientService.RaiseReplySelectEquipmentEvent(SelectionResult.InvalidInstanceID);
                    return;
                }
                mecha.IsNew = false;
            }

            objectiveManager.PostEvent(KPIType.EquipOneEquipment, 1);

            SaveInventory();
            SavePlayer();
            SyncInventory();
            SyncPlayer();
            clientService.RaiseReplySelectEquipmentEvent(SelectionResult.Success);
        }

        /// <summary>
        /// Selects a character and its mecha. It copies the actor ID from the character data,
        /// clears both new flags, records the selection, and calls SelectMecha, which saves, syncs
        /// and sends its own reply before the character reply. An unowned character returns without
        /// a reply.
        /// </summary>
        public void SelectCharacter(string itemID)
        {
            CharacterItem character = inventory.GetCharacterItem(itemID);
            CharacterItemData characterData = GameDataSet.Instance.characterItemDataDictionary[itemID];
            if (character == null)
            {
                return;
            }

            string mechaID = gameData.GetCharacterItemData(itemID).MechaID.ToString();
            MechaItem mecha = inventory.GetMechaItem(mechaID);
            if (mecha == null)
            {
                clientService.RaiseReplySelectCharacterEvent(SelectionResult.InvalidInstanceID);
                return;
            }

            character.IsNew = false;
            character.ActorID = characterData.ActorID;
            mecha.IsNew = false;
            player.SelectedCharacter = itemID;
            SelectMecha(mechaID);

            SavePlayer();
            SyncPlayer();
            clientService.RaiseReplySelectCharacterEvent(SelectionResult.Success);
        }

        public void SelectEquipment(string itemID, MechaSlot slot)
        {
        }

        /// <summary>
        /// Sends a sale to the handler for mechas, fragments or power-ups; other types are refused.
        /// </summary>
        public void SellItem(ItemType itemType, string itemID, int amount)
        {
            if (itemType == ItemType.Mecha)
            {
                SellEquipmentItem(itemID);
            }
            else if (itemType == ItemType.Fragment)
            {
                SellFragmentItem(itemID, amount);
            }
            else if (itemType == ItemType.PowerUpItem)
            {
                SellPowerUpItem(itemID, amount);
            }
            else
            {
                clientService.RaiseReplySellItemEvent(InventoryResult.InvalidItemType);
            }
        }

        /// <summary>
        /// Sends an exchange to the character or pet handler; other types are refused.
        /// </summary>
        public void ExchangeItem(ItemType itemType, string itemID)
        {
            if (itemType == ItemType.Character)
            {
                ExchangeCharacter(itemID);
            }
            else if (itemType == ItemType.Pet)
            {
                ExchangePet(itemID);
            }
            else
            {
                clientService.RaiseReplyExchangeItemEvent(InventoryResult.InvalidItemType);
            }
        }

        /// <summary>
        /// True when the inventory has no item with this ID for characters, mechas, pets and
        /// fragments; other types always report false.
        /// </summary>
        private bool IsNewItem(ItemType itemType, string itemID)
        {
            bool isNew = false;
            switch (itemType)
            {
                case ItemType.Character:
                    isNew = inventory.GetCharacterItemByItemID(itemID) == null;
                    break;
                case ItemType.Mecha:
                    isNew = inventory.GetMechaItemByItemID(itemID) == null;
                    break;
                case ItemType.Pet:
                    isNew = inventory.GetPetItemByItemID(itemID) == null;
                    break;
                case ItemType.Fragment:
                    isNew = inventory.GetFragmentItemByItemID(itemID) == null;
                    break;
                default:
                    break;
            }
            return isNew;
        }

        /// <summary>
        /// Clears the new flag on an owned character, mecha or pet, saving and syncing only if one
        /// was found. The reply is always Success.
        /// </summary>
        public void RemoveItemNewFlag(ItemType itemType, string itemID)
        {
            bool changed = false;
            switch (itemType)
            {
                case ItemType.Character:
                    {
                        CharacterItem character = inventory.GetCharacterItemByItemID(itemID);
                        if (character != null)
                        {
                            changed = true;
                            character.IsNew = false;
                        }
                    }
                    break;
                case ItemType.Mecha:
                    {
                        MechaItem mecha = inventory.GetMechaItemByItemID(itemID);
                        if (mecha != null)
                        {
                            changed = true;
                            mecha.IsNew = false;
                        }
                    }
                    break;
                case ItemType.Pet:
                    {
                        PetItem pet = inventory.GetPetItemByItemID(itemID);
                        if (pet != null)
                        {
                            changed = true;
                            pet.IsNew = false;
                        }
                    }
                    break;
                default:
                    break;
            }

            if (changed)
            {
                SaveInventory();
                SyncInventory();
            }
            clientService.RaiseReplyRemoveItemNewFlagEvent(RemoveItemNewFlagResult.Success, itemID);
        }

        /// <summary>
        /// Posts the element-specific character level objective for the character's enum value;
        /// other characters post nothing.
        /// </summary>
        private void PostCharacterUpgradeObjectiveEvent(string itemID, int level)
        {
            CharacterItemData characterData = gameData.GetCharacterItemData(itemID);
            switch (characterData.Character)
            {
                case CharacterEnum.RedDragon:
                    objectiveManager.PostEvent(KPIType.UpgradeFireLevel, level);
                    break;
                case CharacterEnum.GoldDragon:
                    objectiveManager.PostEvent(KPIType.UpgradeMetalLevel, level);
                    break;
                case CharacterEnum.EarthDragon:
                    objectiveManager.PostEvent(KPIType.UpgradeSoilLevel, level);
                    break;
                case CharacterEnum.WoodDragon:
                    objectiveManager.PostEvent(KPIType.UpgradeWoodLevel, level);
                    break;
                case CharacterEnum.WaterDragon:
                    objectiveManager.PostEvent(KPIType.UpgradeWaterLevel, level);
                    break;
                case CharacterEnum.LightDragon:
                    objectiveManager.PostEvent(KPIType.UpgradeLightLevel, level);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets a character to max level at no cost and posts the same objectives as a normal
        /// upgrade.
        /// </summary>
        public void UpgradeCharacterLevelMax(string itemID)
        {
            CharacterItem character = inventory.GetCharacterItem(itemID);
            if (character == null)
            {
                clientService.RaiseReplyUpgradeItemLevelEvent(InventoryResult.InvalidInstanceID);
                return;
            }

            CharacterItemUpgradeData upgradeData = gameData.GetCharacterItemUpgradeData(character.ItemID);
            if (upgradeData == null)
            {
                clientService.RaiseReplyUpgradeItemLevelEvent(InventoryResult.InvalidItemID);
                return;
            }

            if (character.Level >= upgradeData.MaxLevel)
            {
                clientService.RaiseReplyUpgradeItemLevelEvent(InventoryResult.ReachMaxLevel);
                return;
            }

            int newLevel = upgradeData.MaxLevel;
            character.Level = newLevel;

            objectiveManager.PostEvent(KPIType.AnyRoleUpgradeCount, 1);
            objectiveManager.PostEvent(KPIType.AnyRoleUpgradeTo, newLevel);
            PostCharacterUpgradeObjectiveEvent(itemID, newLevel);

            SavePlayer();
            SaveInventory();
            SaveState();
            SyncInventory();
            SyncPlayer();
            SyncState();
            clientService.RaiseReplyUpgradeItemLevelEvent(InventoryResult.Success);
        }

        /// <summary>
        /// Raises a character one level. The cost is the payment for the current level, and the
        /// change runs only inside the CheckBuy success callback, so nothing changes unless
        /// CheckBuy invokes it.
        /// </summary>
        private void UpgradeCharacterLevel(string itemID)
        {
            CharacterItem item = inventory.GetCharacterItem(itemID);
            if (item == null)
            {
                clientService.RaiseReplyUpgradeItemLevelEvent(InventoryResult.InvalidInstanceID);
                return;
            }

            CharacterItemUpgradeData upgradeData = gameData.GetCharacterItemUpgradeData(item.ItemID);
            if (upgradeData == null)
            {
                clientService.RaiseReplyUpgradeItemLevelEvent(InventoryResult.InvalidItemID);
                return;
            }

            if (item.Level >= upgradeData.MaxLevel)
            {
                clientService.RaiseReplyUpgradeItemLevelEvent(InventoryResult.ReachMaxLevel);
                return;
            }

            Payment payment = upgradeData.Payments.GetValue(item.Level);
            CurrencyType currency = payment.Currency;
            int price = payment.Price;
            LocalMode.Instance.CheckBuy(price, currency, () =>
            {
                // Recomputed inside the callback from the item's level at that moment, capped at
                // MaxLevel.
                int newLevel = UnityEngine.Mathf.Clamp(item.Level + 1, 0, upgradeData.MaxLevel);
                item.Level = newLevel;

                objectiveManager.PostEvent(KPIType.AnyRoleUpgradeCount, 1);
                objectiveManager.PostEvent(KPIType.AnyRoleUpgradeTo, newLevel);
                PostCharacterUpgradeObjectiveEvent(itemID, newLevel);

                SavePlayer();
                SaveInventory();
                SaveState();
                SyncInventory();
                SyncPlayer();
                SyncState();
                clientService.RaiseReplyUpgradeItemLevelEvent(InventoryResult.Success);
            }, 0, null);
        }

        /// <summary>
        /// Raises a mecha one level through CheckBuy, with the cost taken from the currency column
        /// for the current level.
        /// </summary>
        private void UpgradeMechaLevel(string itemID)
        {
            MechaItem item = inventory.GetMechaItem(itemID);
            if (item == null)
            {
                clientService.RaiseReplyUpgradeItemLevelEvent(InventoryResult.InvalidInstanceID);
                return;
            }

            MechaItemUpgradeData upgradeData = gameData.GetMechaItemUpgradeData(item.ItemID);
            if (upgradeData == null)
            {
                clientService.RaiseReplyUpgradeItemLevelEvent(InventoryResult.InvalidItemID);
                return;
            }

            if (item.Level >= upgradeData.MaxLevel)
            {
                clientService.RaiseReplyUpgradeItemLevelEvent(InventoryResult.ReachMaxLevel);
                return;
            }

            Payment payment = upgradeData.CurrencyColumn.GetValue(item.Level);
            CurrencyType currency = payment.Currency;
            int price = payment.Price;
            LocalMode.Instance.CheckBuy(price, currency, () =>
            {
                int newLevel = UnityEngine.Mathf.Clamp(item.Level + 1, 0, upgradeData.MaxLevel);
                item.Level = newLevel;

                objectiveManager.PostEvent(KPIType.AnyMechaUpgradeLevelTo, newLevel);

                SavePlayer();
                SaveInventory();
                SaveState();
                SyncInventory();
                SyncPlayer();
                SyncState();
                clientService.RaiseReplyUpgradeItemLevelEvent(InventoryResult.Success);
            }, 0, null);
        }

        /// <summary>
        /// Raises a pet one star. Fragments are checked before CheckBuy and spent inside its
        /// success callback along with the level change; the currency and cost columns are indexed
        /// by the current star level.
        /// </summary>
        private void UpgradePetStarLevel(string itemID)
        {
            PetItem item = inventory.GetPetItem(itemID);
            if (item == null)
            {
                clientService.RaiseReplyUpgradeItemStarLevelEvent(InventoryResult.InvalidInstanceID);
                return;
            }

            PetItemStarUpgradeData upgradeData = gameData.GetPetItemStarUpgradeData(item.ItemID);
            if (upgradeData == null)
            {
                clientService.RaiseReplyUpgradeItemStarLevelEvent(InventoryResult.InvalidItemID);
                return;
            }

            if (item.StarLevel >= upgradeData.MaxStarLevel)
            {
                clientService.RaiseReplyUpgradeItemStarLevelEvent(InventoryResult.ReachMaxStarLevel);
                return;
            }

            int starLevel = item.StarLevel;
            CurrencyType currency = upgradeData.CurrencyColumn.GetValue(starLevel);
            int price = upgradeData.CostColumn.GetValue(starLevel);
            string fragmentID = upgradeData.FragmentID;
            int fragmentCost = upgradeData.FragmentCostColumn.GetValue(starLevel);
            if (!CanAffordFragment(fragmentID, fragmentCost))
            {
                clientService.RaiseReplyUpgradeItemStarLevelEvent(InventoryResult.NotEnoughFragment);
                return;
            }

            LocalMode.Instance.CheckBuy(price, currency, () =>
            {
                SpendFragment(fragmentID, fragmentCost);
                int newStarLevel = UnityEngine.Mathf.Clamp(item.StarLevel + 1, 0, upgradeData.MaxStarLevel);
                item.StarLevel = newStarLevel;

                objectiveManager.PostEvent(KPIType.AnyPetUpgradeCount, 1);
                objectiveManager.PostEvent(KPIType.AnyPetUpgradeTo, newStarLevel);

                SavePlayer();
                SaveInventory();
                SaveState();
                SyncInventory();
                SyncPlayer();
                SyncState();
                clientService.RaiseReplyUpgradeItemStarLevelEvent(InventoryResult.Success);
            }, 0, null);
        }

        /// <summary>
        /// Buys a character with a listed payment. It checks the data, payment index and ownership,
        /// then affordability, spends, grants, saves, syncs and replies. Afterwards
        /// "Character_&lt;id&gt;" is reported with get type 2.
        /// </summary>
        private void BuyCharacter(string itemID, int paymentIndex)
        {
            CharacterItemData characterData = gameData.GetCharacterItemData(itemID);
            if (characterData == null)
            {
                clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidItemID);
                return;
            }

            if (paymentIndex < 0 || paymentIndex >= characterData.Payments.Count)
            {
                clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidPayment);
                return;
            }

            CharacterItem item = inventory.GetCharacterItemByItemID(itemID);
            if (item != null)
            {
                clientService.RaiseReplyBuyItemEvent(InventoryResult.AlreadyBought);
                return;
            }

            Payment payment = characterData.Payments[paymentIndex];
            if (!CanAfford(payment.Currency, payment.Price))
            {
                clientService.RaiseReplyBuyItemEvent(GetInventoryOutOfMoneyError(payment.Currency, payment.Price));
                return;
            }

            Spend(payment.Currency, payment.Price);
            AddCharacterItem(characterData);

            SavePlayer();
            SaveInventory();
            SaveState();
            SyncPlayer();
            SyncInventory();
            SyncState();
            clientService.RaiseReplyBuyItemEvent(InventoryResult.Success);

            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0}_{1}", ItemType.Character, itemID);
            Gravity.Platform.ServiceProviderManager.Instance.GetEquipment(builder.ToString(), 2);
        }

        /// <summary>
        /// Sells an owned mecha by removing it from the inventory and crediting a sale price, then
        /// saves, syncs and replies.
        /// </summary>
        private void SellEquipmentItem(string itemID)
        {
            MechaItem mecha = inventory.GetMechaItem(itemID);
            if (mecha == null)
            {
                clientService.RaiseReplySellItemEvent(InventoryResult.InvalidInstanceID);
                return;
            }

            MechaItemData mechaData = gameData.GetMechaItemData(mecha.ItemID);
            if (mechaData == null)
            {
                clientService.RaiseReplySellItemEvent(InventoryResult.InvalidItemID);
                return;
            }

            inventory.RemoveEquipmentItem(itemID);
            int sellPrice = 0;
            AddGold(sellPrice);
            objectiveManager.PostEvent(KPIType.Coin, sellPrice);

            SaveInventory();
            SavePlayer();
            SyncInventory();
            SyncPlayer();
            clientService.RaiseReplySellItemEvent(InventoryResult.Success);
        }

        /// <summary>
        /// Sells fragments for their unit sell price. The amount must be positive and not exceed
        /// the stack. Example: SellPrice 5 for 4 fragments credits 20 gold.
        /// </summary>
        private void SellFragmentItem(string itemID, int amount)
        {
            FragmentItem fragment = inventory.GetFragmentItem(itemID);
            if (fragment == null)
            {
                clientService.RaiseReplySellItemEvent(InventoryResult.InvalidInstanceID);
                return;
            }

            FragmentItemData fragmentData = gameData.GetFragmentItemData(fragment.ItemID);
            if (fragmentData == null)
            {
                clientService.RaiseReplySellItemEvent(InventoryResult.InvalidItemID);
                return;
            }

            if (amount <= 0 || fragment.Count < amount)
            {
                clientService.RaiseReplySellItemEvent(InventoryResult.InvalidAmount);
                return;
            }

            SpendFragment(fragment.ItemID, amount);
            int sellPrice = fragmentData.SellPrice * amount;
            AddGold(sellPrice);
            objectiveManager.PostEvent(KPIType.Coin, sellPrice);

            SaveInventory();
            SavePlayer();
            SyncInventory();
            SyncPlayer();
            clientService.RaiseReplySellItemEvent(InventoryResult.Success);
        }

        /// <summary>
        /// Sells power-ups with the same amount rules. The count is reduced in place and the stack
        /// is not removed at zero.
        /// </summary>
        private void SellPowerUpItem(string itemID, int amount)
        {
            PowerUpItem item = inventory.GetPowerUpItem(itemID);
            if (item == null)
            {
                clientService.RaiseReplySellItemEvent(InventoryResult.InvalidInstanceID);
                return;
            }

            PowerUpItemData powerUpData = gameData.GetPowerUpItemData(item.ItemID);
            if (powerUpData == null)
            {
                clientService.RaiseReplySellItemEvent(InventoryResult.InvalidItemID);
                return;
            }

            if (amount <= 0 || item.Count < amount)
            {
                clientService.RaiseReplySellItemEvent(InventoryResult.InvalidAmount);
                return;
            }

            item.Count = Math.Max(item.Count - amount, 0);
            int sellPrice = powerUpData.SellPrice * amount;
            AddGold(sellPrice);
            objectiveManager.PostEvent(KPIType.Coin, sellPrice);

            SaveInventory();
            SavePlayer();
            SyncInventory();
            SyncPlayer();
            clientService.RaiseReplySellItemEvent(InventoryResult.Success);
        }

        /// <summary>
        /// Grants a character for free through AddCharacterItem, which skips owned ones, and
        /// replies Success whenever the data exists.
        /// </summary>
        private void ExchangeCharacter(string itemID)
        {
            CharacterItemData characterData = gameData.GetCharacterItemData(itemID);
            if (characterData == null)
            {
                clientService.RaiseReplyExchangeItemEvent(InventoryResult.InvalidItemID);
                return;
            }

            AddCharacterItem(characterData);

            SavePlayer();
            SaveInventory();
            SaveState();
            SyncInventory();
            SyncPlayer();
            SyncState();
            clientService.RaiseReplyExchangeItemEvent(InventoryResult.Success);
        }

        /// <summary>
        /// Exchanges the pet's configured fragment cost for the pet. If the pet is already owned,
        /// AddPetItem converts it into fragments. The S-grade objective is posted for S-grade pets.
        /// </summary>
        private void ExchangePet(string itemID)
        {
            PetItemData petData = gameData.GetPetItemData(itemID);
            if (petData == null)
            {
                clientService.RaiseReplyExchangeItemEvent(InventoryResult.InvalidItemID);
                return;
            }

            string fragmentID = petData.FragmentPayment.ItemID;
            int fragmentCost = petData.FragmentPayment.Prices;
            FragmentItemData fragmentData = gameData.GetFragmentItemData(fragmentID);
            if (fragmentData == null)
            {
                logger.Error("Invalid fragmentID {0}", fragmentID);
                clientService.RaiseReplyExchangeItemEvent(InventoryResult.InvalidFragmentID);
                return;
            }

            if (!CanAffordFragment(fragmentID, fragmentCost))
            {
                clientService.RaiseReplyExchangeItemEvent(InventoryResult.NotEnoughFragment);
                return;
            }

            SpendFragment(fragmentID, fragmentCost);
            AddPetItem(petData);

            objectiveManager.PostEvent(KPIType.FragmentExchangePetCount, 1);
            if (petData.Grade == MechaSlot.S)
            {
                objectiveManager.PostEvent(KPIType.GetSGradePetCount, 1);
            }

            SavePlayer();
            SaveInventory();
            SaveState();
            SyncInventory();
            SyncPlayer();
            SyncState();
            clientService.RaiseReplyExchangeItemEvent(InventoryResult.Success);

            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0}_{1}", ItemType.Pet, itemID);
            Gravity.Platform.ServiceProviderManager.Instance.GetEquipment(builder.ToString(), 2);
        }

        public void UpgradeGeneralLevel()
        {
        }

        /// <summary>
        /// Works out a feeding result: total experience and gold from the foods, then level-ups
        /// through the experience column. Example: level 1 with 20 exp, column values 50 then 80,
        /// and 100 food exp: level 2 uses 30 and leaves 70, which is short of 80, so the result is
        /// level 2 with 70 exp.
        /// </summary>
        private void CalculatePetUpgradeData(ref int currentLevelExp, ref int expProvided, ref int newLevel, ref int goldCost, PetFoodMessage message, PetItem pet, PetItemUpgradeData petUpgradeData)
        {
            expProvided = 0;
            goldCost = 0;
            currentLevelExp = pet.Exp;
            foreach (PetFoodData food in message.FoodDataList)
            {
                // Every food ID must be a fragment with ExpProvideData; each unit gives Exp and
                // costs Price gold.
                ExpProvideData provideData = GameDataSet.Instance.GetFragmentItemData(food.ItemID).ExpProvideData;
                expProvided = expProvided + provideData.Exp * food.Amount;
                goldCost = goldCost + provideData.Price * food.Amount;
            }

            int remainExp = expProvided;
            newLevel = pet.Level;
            int levelExp = pet.Exp;
            int requiredExp = 0;
            while (true)
            {
                // The experience needed is read by current level, and the level's stored exp
                // counts toward the first step only.
                requiredExp = petUpgradeData.ExpColumn.GetValue(newLevel);
                if (levelExp + remainExp >= requiredExp)
                {
                    newLevel = newLevel + 1;
                    remainExp -= requiredExp - levelExp;
                    levelExp = 0;
                    // Reaching max level stops the loop and fills the level's exp; experience left
                    // over is discarded.
                    if (newLevel >= petUpgradeData.MaxLevel)
                    {
                        newLevel = petUpgradeData.MaxLevel;
                        currentLevelExp = requiredExp;
                        break;
                    }
                    // Landing exactly on a threshold leaves the new level at zero exp.
                    if (remainExp == 0)
                    {
                        currentLevelExp = 0;
                        break;
                    }
                }
                else
                {
                    currentLevelExp = levelExp + remainExp;
                    break;
                }
            }
        }
        #endregion

        #region Story & Endless Level
        /// <summary>
        /// Claims a chapter star chest. The chapter's star count must reach the chest target, and
        /// the chest's bit in the chapter ClaimState must be clear; the bit is set before granting
        /// so a second claim is refused.
        /// </summary>
        public void ClaimLevelChapterStarTreasure(int treasureID)
        {
            LevelChapterStarItemData treasureData = gameData.GetLevelChapterStarItemData(treasureID);
            if (treasureData == null)
            {
                clientService.RaiseReplyClaimLevelChapterStarTreasureEvent(MissionResult.InvalidMissionID, treasureID);
                return;
            }
            LevelChapterState chapterState = state.GetLevelChapterState(treasureData.ChapterID);

            if (chapterState.LevelChapterStarNumber < treasureData.TargetStarNumber)
            {
                clientService.RaiseReplyClaimLevelChapterStarTreasureEvent(MissionResult.UncompletedMission, treasureID);
                return;
            }

            if ((chapterState.ClaimState & treasureData.ClaimLevel) != ClaimLevelChapterRewardFlag.None)
            {
                clientService.RaiseReplyClaimLevelChapterStarTreasureEvent(MissionResult.AlreadyClaimed, treasureID);
                return;
            }

            chapterState.ClaimState |= treasureData.ClaimLevel;
            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            foreach (Reward reward in treasureData.Rewards)
            {
                AddItem(reward.GetItemRef(), reward.Amount);
            }

            SavePlayer();
            SaveInventory();
            SaveState();
            SyncPlayer();
            SyncInventory();
            SyncState();
            clientService.RaiseReplyClaimLevelChapterStarTreasureEvent(MissionResult.Success, treasureID);

            long goldDiff = player.Gold - goldTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("ClaimStoryLevelStarBoxReward", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
            }
            goldDiff = player.Diamond - rubleTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("ClaimStoryLevelStarBoxReward", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
            }
        }

        /// <summary>
        /// Starts a story level without a heart cost, challenge check or reply. It only checks that
        /// the level and chapter are unlocked and marks the level as started so EndStoryLevel will
        /// accept it.
        /// </summary>
        public void FreeStartStoryLevel(int levelID)
        {
            if (!CheckLevelChapterUnlocked(levelID))
            {
                return;
            }
            if (!CheckLevelUnlocked(levelID))
            {
                return;
            }

            LevelData levelData = gameData.GetLevelData(levelID);
            if (levelData == null)
            {
                return;
            }

            LevelState levelState = state.GetLevelState(levelID);
            if (levelState == null)
            {
                logger.Error("LevelState is null");
                return;
            }

            startedStoryLevelID = levelID;
            storyLevelStarted = true;
            DCLevels.begin(levelID.ToString());

            SaveState();
            SavePlayer();
        }

        /// <summary>
        /// Starts a story level: chapter and level must be unlocked, a state must exist, a
        /// challenge must remain and hearts must cover the cost. Hearts are taken at start; the
        /// challenge count is reduced only when the level is cleared.
        /// </summary>
        public void StartStoryLevel(int levelID)
        {
            if (!CheckLevelChapterUnlocked(levelID))
            {
                clientService.RaiseReplyStartStoryLevelEvent(LevelResult.LockedLevelChapter);
                return;
            }
            if (!CheckLevelUnlocked(levelID))
            {
                clientService.RaiseReplyStartStoryLevelEvent(LevelResult.LockedLevel);
                return;
            }

            LevelData levelData = gameData.GetLevelData(levelID);
            if (levelData == null)
            {
                clientService.RaiseReplyStartStoryLevelEvent(LevelResult.InvalidLevelID);
                return;
            }

            LevelState levelState = state.GetLevelState(levelID);
            if (levelState == null)
            {
                logger.Error("LevelState is null");
                clientService.RaiseReplyStartStoryLevelEvent(LevelResult.InvalidLevelID);
                return;
            }

            if (levelState.ChallengeCount <= 0)
            {
                clientService.RaiseReplyStartStoryLevelEvent(LevelResult.NotEnoughChallengeCount);
                return;
            }

            if (!CanAffordHeart(levelData.HeartCount))
            {
                clientService.RaiseReplyStartStoryLevelEvent(LevelResult.NotEnoughHeart);
                return;
            }

            DoUseHeart(levelData.HeartCount);
            startedStoryLevelID = levelID;
            storyLevelStarted = true;
            DCLevels.begin(levelID.ToString());

            // Starting any level clears free-start ad use for every level, so the two free starts
            // apply per run.
            foreach (var data in state.LevelStates)
            {
                data.Value.FreeAdCount = 0;
            }

            SaveState();
            SavePlayer();
            SyncPlayer();
            SyncState();
            clientService.RaiseReplyStartStoryLevelEvent(LevelResult.Success);
        }

        /// <summary>
        /// Finishes a story level. The message is filtered to level KPIs and their objectives are
        /// posted, then stars are scored. A clear adds coins, updates star totals, scores and
        /// unlocks, then grants random and fixed rewards and keeps them for a double-reward ad. In
        /// both cases it saves, syncs, ends the run and replies.
        /// </summary>
        public void EndStoryLevel(StoryLevelEndMessage message)
        {
            if (!storyLevelStarted)
            {
                clientService.RaiseReplyEndStoryLevelEvent(LevelResult.NotStarted, null);
                return;
            }

            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            LevelData levelData = gameData.GetLevelData(startedStoryLevelID);
            if (levelData == null)
            {
                clientService.RaiseReplyEndStoryLevelEvent(LevelResult.InvalidLevelID, null);
                return;
            }

            // Replaces the message's values with level KPIs only, negatives clamped to 0, so later
            // steps see only checked values.
            VerifyStoryLevelEndMessage(message);

            KPIConfig kpiConfig = null;
            foreach (var data in message.valueDictionary)
            {
                objectiveManager.PostEvent(data.Key, data.Value);
                kpiConfig = gameData.GetKPIConfig(data.Key);
                // Each value is posted under its own KPI and again under the KPI it is configured
                // to feed.
                objectiveManager.PostEvent(kpiConfig.RelatedType, data.Value);
            }

            LevelStarNumber starNumber = EvaluateLevelStarNumber(levelData, message);
            LevelEndReplyMessage replyMsg = new LevelEndReplyMessage();
            if (starNumber == LevelStarNumber.None)
            {
                DCLevels.fail(startedStoryLevelID.ToString(), "未通关");
                Gravity.Platform.ServiceProviderManager.Instance.ExitLevel("StoryMode_" + startedStoryLevelID, false);
            }
            else
            {
                Gravity.Platform.ServiceProviderManager.Instance.ExitLevel("StoryMode_" + startedStoryLevelID, true);
                DCLevels.complete(startedStoryLevelID.ToString());

                if (message.valueDictionary.ContainsKey(KPIType.Coin))
                {
                    AddGold(message.valueDictionary[KPIType.Coin]);
                }

                LevelState levelState = state.GetLevelState(startedStoryLevelID);
                LevelChapterState chapterState = state.GetLevelChapterState(levelData.ChapterID);
                // Chapter stars count each level once, adjusted by the change from the last
                // result. Example: last Two, now Three adds 1 to the chapter.
                if (starNumber > levelState.LastStarLevel)
                {
                    chapterState.LevelChapterStarNumber -= (int)levelState.LastStarLevel;
                    chapterState.LevelChapterStarNumber += (int)starNumber;
                }
                levelState.LastStarLevel = starNumber;
                // The best result never decreases, while LastStarLevel keeps the latest result.
                levelState.BestStarLevel = Max(levelState.BestStarLevel, starNumber);

                int score = levelState.BestScore;
                if (message.valueDictionary.ContainsKey(KPIType.Score))
                {
                    score = message.valueDictionary[KPIType.Score];
                }
                levelState.BestScore = Math.Max(levelState.BestScore, score);

                // A clear uses one challenge, floored at zero.
                int challengeCount = levelState.ChallengeCount - 1;
                levelState.ChallengeCount = Math.Max(challengeCount, 0);

                // The total is recomputed from all levels' best stars before the unlock checks,
                // which compare against it.
                int totalStarNumber = GetLevelTotalStarNumber();
                state.LevelStarAmount = totalStarNumber;
                UnlockNextLevel(levelData);
                UnlockNextChapter(levelData);

                objectiveManager.PostEvent(KPIType.LevelStarCount, totalStarNumber);
                int threeStarNumber = GetLevelThreeStarNumber();
                objectiveManager.PostEvent(KPIType.DoneThreeStarCount, threeStarNumber);
                objectiveManager.PostEvent(KPIType.DoneStoryLevelCount, 1);
                objectiveManager.PostEvent(KPIType.DoneSomeOneStoryLevel, startedStoryLevelID);

                List<Reward> randomRewards = GenerateLevelRandomRewardList(levelData);
                foreach (Reward reward in randomRewards)
                {
                    AddItem(reward.GetItemRef(), reward.Amount);
                }
                foreach (Reward reward in levelData.FixedRewards)
                {
                    AddItem(reward.GetItemRef(), reward.Amount);
                }

                if (message.valueDictionary.ContainsKey(KPIType.DogFood))
                {
                    // The DogFood value is paid out as the "PetFood_Small" fragment.
                    AddItem(ItemType.Fragment, "PetFood_Small", message.valueDictionary[KPIType.DogFood]);
                }

                SaveInventory();
                SyncInventory();

                replyMsg.Rewards.AddRange(randomRewards);
                replyMsg.Rewards.AddRange(levelData.FixedRewards);
                // The stored list is the reply's own list, random plus fixed rewards, which
                // HandleRewarded grants again for the double-reward ad.
                viewAdRewardList = replyMsg.Rewards;
            }

            SaveState();
            SavePlayer();
            SyncState();
            SyncPlayer();
            storyLevelStarted = false;
            clientService.RaiseReplyEndStoryLevelEvent(LevelResult.Success, replyMsg);

            long goldDiff = player.Gold - goldTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("StoryLevelPickup", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
            }
            goldDiff = player.Diamond - rubleTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("StoryLevelPickup", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
            }
        }

        /// <summary>
        /// Sweeps a level that already has three stars count times without playing. It checks
        /// challenges, a level ticket for multi-sweeps and hearts for all runs, then rolls random
        /// rewards once per run. Example: HeartCount 5 and count 3 cost 15 hearts.
        /// </summary>
        public void CrushStoryLevel(int levelID, int count)
        {
            if (count <= 0)
            {
                clientService.RaiseReplyCrushStoryLevelEvent(LevelResult.InvalidCount, null);
                return;
            }

            if (!CheckLevelUnlocked(levelID))
            {
                clientService.RaiseReplyCrushStoryLevelEvent(LevelResult.LockedLevel, null);
                return;
            }

            LevelData levelData = gameData.GetLevelData(levelID);
            if (levelData == null)
            {
                clientService.RaiseReplyCrushStoryLevelEvent(LevelResult.InvalidLevelID, null);
                return;
            }

            LevelState levelState = state.GetLevelState(levelID);
            if (levelState == null)
            {
                logger.Error("LevelState is null");
                clientService.RaiseReplyCrushStoryLevelEvent(LevelResult.InvalidLevelID, null);
                return;
            }

            if (levelState.BestStarLevel != LevelStarNumber.Three)
            {
                clientService.RaiseReplyCrushStoryLevelEvent(LevelResult.NotEnoughStarNumber, null);
                return;
            }

            if (levelState.ChallengeCount < count)
            {
                clientService.RaiseReplyCrushStoryLevelEvent(LevelResult.NotEnoughChallengeCount, null);
                return;
            }

            // A multi-sweep needs at least one ticket; the ticket count is not changed here.
            if (player.LevelTicketCount < 1 && count > 1)
            {
                clientService.RaiseReplyCrushStoryLevelEvent(LevelResult.NotEnoughLevelTicket, null);
                return;
            }

            if (!CanAffordHeart(levelData.HeartCount * count))
            {
                clientService.RaiseReplyCrushStoryLevelEvent(LevelResult.NotEnoughHeart, null);
                return;
            }

            levelState.ChallengeCount -= count;
            DoUseHeart(levelData.HeartCount * count);

            CrushLevelReplyMessage replyMsg = new CrushLevelReplyMessage();
            for (int i = 0; i < count; ++i)
            {
                List<Reward> rewards = GenerateLevelRandomRewardList(levelData);
                foreach (Reward reward in rewards)
                {
                    AddItem(reward.GetItemRef(), reward.Amount);
                }
                // Rewards are keyed by run index so the client can show each run separately.
                replyMsg.RewardDic.Add(i, rewards);
            }

            objectiveManager.PostEvent(KPIType.DoneStoryLevelCount, 1);
            objectiveManager.PostEvent(KPIType.DoneSomeOneStoryLevel, levelID);

            SavePlayer();
            SaveInventory();
            SaveState();
            SyncPlayer();
            SyncInventory();
            SyncState();
            clientService.RaiseReplyCrushStoryLevelEvent(LevelResult.Success, replyMsg);
        }

        /// <summary>
        /// Buys back a level's daily challenges with diamonds. It is refused when challenges are
        /// already full or the daily reset limit is reached. The price comes from the level config
        /// row for the number of resets used today, clamped to the last row. Example: with 3 rows,
        /// the fifth reset uses row index 2.
        /// </summary>
        public void ResetLevelChallengeCount(int levelID)
        {
            if (!CheckLevelChapterUnlocked(levelID))
            {
                clientService.RaiseReplyResetLevelChallengeCountEvent(LevelResult.LockedLevelChapter);
                return;
            }
            if (!CheckLevelUnlocked(levelID))
            {
                clientService.RaiseReplyResetLevelChallengeCountEvent(LevelResult.LockedLevel);
                return;
            }

            LevelData data = gameData.GetLevelData(levelID);
            LevelState levelState = state.GetLevelState(levelID);
            if (data == null || levelState == null)
            {
                clientService.RaiseReplyResetLevelChallengeCountEvent(LevelResult.InvalidLevelID);
                return;
            }

            if (levelState.ChallengeCount == data.ChallengeCount)
            {
                clientService.RaiseReplyResetLevelChallengeCountEvent(LevelResult.ChallengeCountReachMax);
                return;
            }

            if (levelState.DailyResetCount >= player.LevelChallengeResetMax)
            {
                clientService.RaiseReplyResetLevelChallengeCountEvent(LevelResult.ResetChallengeCountReachUpperLimit);
                return;
            }

            int configIndex = UnityEngine.Mathf.Clamp(levelState.DailyResetCount, 0, gameData.levelConfigData.Count - 1);
            int price = gameData.levelConfigData[configIndex].ResetChallengeCountPrice;
            // The reset counter and challenge count change only in the success callback.
            LocalMode.Instance.CheckBuy(price, CurrencyType.Diamond, () =>
            {
                levelState.DailyResetCount++;
                levelState.ChallengeCount = data.ChallengeCount;
                SaveState();
                SavePlayer();
                SyncPlayer();
                SyncState();
                clientService.RaiseReplyResetLevelChallengeCountEvent(LevelResult.Success);
            }, 0, null);
        }

        /// <summary>
        /// Unlocks a chapter early with a payment when its star requirement is not met. The chapter
        /// must be locked, and the player must have reached the level just before it and cleared it
        /// if that is the highest unlocked one. The payment callback unlocks the chapter and its
        /// first level.
        /// </summary>
        public void UnlockLevelChapter(int chapterID)
        {
            LevelChapterState chapterState;
            if (!state.LevelChapterStates.TryGetValue(chapterID, out chapterState))
            {
                clientService.RaiseReplyUnlockLevelChapterEvent(LevelResult.InvalidChapterID, chapterID);
                return;
            }

            if (chapterState.LevelChapterID <= state.UnlockedLevelChapters)
            {
                clientService.RaiseReplyUnlockLevelChapterEvent(LevelResult.ALreadyUnlockChapter, chapterID);
                return;
            }

            LevelChapterData chapterData = gameData.GetLevelChapterData(chapterState.LevelChapterID);
            // When the stars already cover the requirement the chapter is unlocked without paying
            // through UnlockNextChapter or CheckLevelChapterState, so paying is refused.
            if (chapterData.UnlockStarNumber <= state.LevelStarAmount)
            {
                clientService.RaiseReplyUnlockLevelChapterEvent(LevelResult.NotUsePayForUnlock, chapterID);
                return;
            }

            // Example: chapter levels 11 to 20 give minLevelID 10, the level before the chapter; a
            // chapter starting at level 1 uses 1.
            int minLevelID = UnityEngine.Mathf.Min(chapterData.levelIDs.ToArray());
            minLevelID = UnityEngine.Mathf.Max(minLevelID - 1, 1);
            if (state.UnlockedLevels < minLevelID)
            {
                clientService.RaiseReplyUnlockLevelChapterEvent(LevelResult.NotUsePayForUnlock, chapterID);
                return;
            }

            if (state.UnlockedLevels == minLevelID)
            {
                LevelState levelState = null;
                if (!state.LevelStates.TryGetValue(minLevelID, out levelState))
                {
                    clientService.RaiseReplyUnlockLevelChapterEvent(LevelResult.NotUsePayForUnlock, chapterID);
                    return;
                }
                if (levelState.BestStarLevel == LevelStarNumber.None)
                {
                    clientService.RaiseReplyUnlockLevelChapterEvent(LevelResult.NotUsePayForUnlock, chapterID);
                    return;
                }
            }

            Payment payment = chapterData.UnlockPayment;
            LocalMode.Instance.CheckBuy(payment.Price, payment.Currency, () =>
            {
                state.UnlockedLevelChapters++;
                LevelState lastLevelState = state.LevelStates[minLevelID];
                // The first level of the chapter is unlocked only when the preceding level has a
                // result.
                if (state.UnlockedLevels == minLevelID && lastLevelState.LastStarLevel != LevelStarNumber.None)
                {
                    state.UnlockedLevels++;
                    objectiveManager.PostEvent(KPIType.StoryLevelTo, state.UnlockedLevels);
                }
                SavePlayer();
                SaveState();
                SyncPlayer();
                SyncState();
                clientService.RaiseReplyUnlockLevelChapterEvent(LevelResult.Success, chapterID);
            }, 0, null);
        }

        /// <summary>
        /// Starts an endless run for a fixed 30 hearts, resets the run timer and ladder baseline,
        /// and in Online mode also asks the server to start a ladder tournament.
        /// </summary>
        public void StartEndlessLevel()
        {
            if (!CanAffordHeart(30))
            {
                clientService.RaiseReplyStartEndlessLevelEvent(LevelResult.NotEnoughHeart);
                return;
            }

            endlessLevelStarted = true;
            lastLadderGroup = player.CurrentLadderGroup;
            DoUseHeart(30);
            endlessLevelElapseTime = TimeSpan.Zero;
            startEndlessLevelTime = TimeUtility.Now();

            SavePlayer();
            SaveState();
            SyncPlayer();
            SyncState();
            clientService.RaiseReplyStartEndlessLevelEvent(LevelResult.Success);

            if (networkMode == NetworkMode.Online)
            {
                remoteServerService.StartLadderTournament();
            }
        }

        /// <summary>
        /// Finishes an endless run. It keeps the best score, posts the level objectives, grants
        /// treasure boxes, pet food, diamonds and coins from the reported values, records the run
        /// time, saves and syncs, uploads ladder data when online, and replies.
        /// </summary>
        public void EndEndlessLevel(EndlessLevelEndMessage message)
        {
            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            if (!endlessLevelStarted)
            {
                clientService.RaiseReplyEndEndlessLevelEvent(LevelResult.NotStarted, null);
                return;
            }
            endlessLevelStarted = false;

            VerifyEndlessLevelEndMessage(message);

            int score = 0;
            if (message.valueDictionary.TryGetValue(KPIType.Score, out score))
            {
                if (score > player.EndlessScore)
                {
                    // The beat-best objective is not posted for the first scored run, when the
                    // previous best is 0.
                    if (player.EndlessScore != 0)
                    {
                        objectiveManager.PostEvent(KPIType.BeyondEndlessBestScore, 1);
                    }
                    player.EndlessScore = score;
                }
                objectiveManager.PostEvent(KPIType.EndlessGetScore, score);
            }
            else
            {
                logger.Warn("No score value");
            }

            KPIConfig kpiConfig = null;
            foreach (var data in message.valueDictionary)
            {
                objectiveManager.PostEvent(data.Key, data.Value);
                kpiConfig = gameData.GetKPIConfig(data.Key);
                objectiveManager.PostEvent(kpiConfig.RelatedType, data.Value);
            }

            int finalScore = 0;
            if (message.valueDictionary.ContainsKey(KPIType.Score))
            {
                finalScore = message.valueDictionary[KPIType.Score];
            }
            // Keeps the larger of the stored best and this run's score.
            player.EndlessScore = Math.Max(player.EndlessScore, (long)finalScore);

            CollectTimeGachbox(message.treasureboxCount);

            if (message.valueDictionary.ContainsKey(KPIType.DogFood))
            {
                AddItem(ItemType.Fragment, "PetFood_Small", message.valueDictionary[KPIType.DogFood]);
            }
            if (message.valueDictionary.ContainsKey(KPIType.EndlessGetDiamond))
            {
                // Each unit of the reported diamond value is one "DiamondOne" currency item, so
                // the total is multiplied by that item's unit amount.
                AddItem(ItemType.Currency, "DiamondOne", message.valueDictionary[KPIType.EndlessGetDiamond]);
            }
            if (message.valueDictionary.ContainsKey(KPIType.Coin))
            {
                AddGold(message.valueDictionary[KPIType.Coin]);
            }

            objectiveManager.PostEvent(KPIType.DoneEndlessLevelCount, 1);
            endlessLevelElapseTime = TimeUtility.Now() - startEndlessLevelTime;

            SaveState();
            SaveInventory();
            SavePlayer();
            SyncState();
            SyncInventory();
            SyncPlayer();

            UploadDataForEndLadderTournament(message);

            LevelEndReplyMessage replyMsg = new LevelEndReplyMessage();
            clientService.RaiseReplyEndEndlessLevelEvent(LevelResult.Success, replyMsg);
            DCLevels.complete(" EndlessLevel");
            Gravity.Platform.ServiceProviderManager.Instance.ExitLevel("EndlessMode", true);

            long goldDiff = player.Gold - goldTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("EndlessLevelPickup", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
            }
            goldDiff = player.Diamond - rubleTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("EndlessLevelPickup", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
            }
        }

        /// <summary>
        /// Sends the run's level KPIs with the stored tournament token to the server; offline it
        /// does nothing.
        /// </summary>
        private void UploadDataForEndLadderTournament(EndlessLevelEndMessage message)
        {
            if (networkMode == NetworkMode.Offline)
            {
                return;
            }

            LadderTournamentEndMessage endMessage = new LadderTournamentEndMessage();
            endMessage.token = ladderTournamentToken;
            endMessage.valueDictionary = new Dictionary<KPIType, int>();
            KPIConfig kpiConfig;
            foreach (var data in message.valueDictionary)
            {
                kpiConfig = gameData.GetKPIConfig(data.Key);
                if (kpiConfig.Category != KPICategory.Level)
                {
                    continue;
                }
                endMessage.valueDictionary.Add(data.Key, data.Value);
            }
            remoteServerService.EndLadderTournament(endMessage);
        }
        #endregion

        #region Tutorial
        /// <summary>
        /// Stores the tutorial step, saves without pushing the player, and echoes the stored value.
        /// </summary>
        public void SetTutorialState(int state)
        {
            player.TutorialState = state;
            SavePlayer();
            clientService.RaiseReplySetTutorialStateEvent(TutorialResult.Success, player.TutorialState);
        }

        public void SetTriggerTutorialState(uint triggerStep)
        {
            player.TriggerTutorialState = triggerStep;
            SavePlayer();
            clientService.RaiseReplySetTriggerTutorialStateEvent(TutorialResult.Success, player.TriggerTutorialState);
        }

        public void GetTutorialState()
        {
            clientService.RaiseReplyGetTutorialStateEvent(TutorialResult.Success, player.TutorialState);
        }

        public void GetTriggerTutorialState()
        {
            clientService.RaiseReplyGetTriggerTutorialStateEvent(player.TriggerTutorialState);
        }
        #endregion

        /// <summary>
        /// Revives the character during a level. The first two story levels revive free; otherwise
        /// the revive table must not be empty, and the price and currency come from the fixed shop
        /// entry 600001, charged through CheckBuy with success and failure replies.
        /// </summary>
        public void ReviveCharacter()
        {
            if (storyLevelStarted && startedStoryLevelID <= 2)
            {
                clientService.RaiseReplyReviveCharacterEvent(ReviveResult.Success);
                return;
            }

            ReviveItemData reviveData = gameData.reviveItemDataDictionary.Values.FirstOrDefault();
            if (reviveData == null)
            {
                clientService.RaiseReplyReviveCharacterEvent(ReviveResult.Fail);
                return;
            }

            gamedef.ShopDefine shopDefine = ShopConfigHelper.Instance.Get(600001u);
            LocalMode.Instance.CheckBuy(LocalMode.GetPriceByOperator(shopDefine.Price), (CurrencyType)shopDefine.ConsumeType, () =>
            {
                clientService.RaiseReplyReviveCharacterEvent(ReviveResult.Success);
            }, shopDefine.ShopPoint, () =>
            {
                clientService.RaiseReplyReviveCharacterEvent(ReviveResult.Fail);
            });
        }

        #region Ladder
        /// <summary>
        /// Replies only when the current ladder group is above the recorded one; otherwise it
        /// returns without a reply.
        /// </summary>
        public void GetLadderGroupUpState()
        {
            if (lastLadderGroup >= player.CurrentLadderGroup)
            {
                return;
            }

            LadderTournamentGroup fromGroup = lastLadderGroup;
            clientService.RaiseReplyGetLadderGroupUpStateEvent(fromGroup, player.CurrentLadderGroup);
        }

        /// <summary>
        /// Grants the rewards of every group passed since the baseline and merges equal item IDs
        /// into one reply entry. Example: from group 1 to 3 pays the missions of groups 1 and 2.
        /// The baseline then moves to the current group.
        /// </summary>
        public void ClaimLadderGroupUpReward()
        {
            if (lastLadderGroup == player.CurrentLadderGroup)
            {
                return;
            }

            Dictionary<string, LadderMissionData> missionDic = gameData.ladderMissionDataDictionary;
            Dictionary<LadderTournamentGroup, LadderGroupData> groupDic = gameData.ladderGroupDataDictionary;
            Dictionary<string, Reward> rewardDic = new Dictionary<string, Reward>();
            for (int group = (int)lastLadderGroup; group < (int)player.CurrentLadderGroup; ++group)
            {
                LadderGroupData groupData = groupDic[(LadderTournamentGroup)group];
                LadderMissionData missionData = missionDic[groupData.MissionID];
                foreach (Reward reward in missionData.Rewards)
                {
                    ItemReferenceData itemRef = reward.GetItemRef();
                    AddItem(itemRef.ItemType, itemRef.ItemID, reward.Amount);
                    if (rewardDic.ContainsKey(reward.ItemID))
                    {
                        // Sums amounts for repeated item IDs in the reply only; every reward has
                        // already been granted on its own.
                        rewardDic[reward.ItemID].Amount += reward.Amount;
                    }
                    else
                    {
                        rewardDic.Add(reward.ItemID, new Reward(reward.ItemType, reward.ItemID, reward.Amount));
                    }
                }
            }
            lastLadderGroup = player.CurrentLadderGroup;

            SavePlayer();
            SaveState();
            SyncPlayer();
            SyncState();

            RewardReplyMessage replyMsg = new RewardReplyMessage();
            replyMsg.Rewards = new List<Reward>(rewardDic.Values);
            clientService.RaiseReplyClaimLadderGroupUpRewardEvent(LadderGroupUpResult.Success, replyMsg);
        }
        #endregion

        /// <summary>
        /// Gift codes need the server; offline they are refused with NeedOnline and an empty
        /// message.
        /// </summary>
        public void RedeemGift(string code)
        {
            if (networkMode != NetworkMode.Online)
            {
                clientService.RaiseReplyRedeemGiftEvent(GiftResult.NeedOnline, null);
                return;
            }
            remoteServerService.RedeemGift(code);
        }

        #region Admin
        /// <summary>
        /// Sets a player property by name through reflection, saving only when the value changed.
        /// Any exception is logged and swallowed.
        /// </summary>
        public void AdminSetPlayerProperty(string propertyName, ObjectWrapper wrapper)
        {
            try
            {
                bool changed = Utility.SetPropertyValue(player, propertyName, wrapper.obj);
                if (changed)
                {
                    SavePlayer();
                    logger.Debug("Set Player property {0} to {1}", propertyName, wrapper.obj);
                }
            }
            catch (Exception e)
            {
                logger.Warn("Set player property failed: {0}", e.Message);
            }
        }

        public void AdminSetInventoryProperty(string propertyName, ObjectWrapper wrapper)
        {
        }

        /// <summary>
        /// Sets a property on one inventory item by name, with the same save-on-change and
        /// exception handling.
        /// </summary>
        public void AdminSetItemProperty(string itemID, string propertyName, ObjectWrapper wrapper)
        {
            INetworkObject item = inventory.GetItem(itemID);
            if (item == null)
            {
                logger.Warn("Failed to find item: {0}", itemID);
                return;
            }

            try
            {
                bool changed = Utility.SetPropertyValue(item, propertyName, wrapper.obj);
                if (changed)
                {
                    SaveInventory();
                    logger.Debug("Set item {0} property {1} to {2}", item, propertyName, wrapper.obj);
                }
            }
            catch (Exception e)
            {
                logger.Warn("Set inventory property failed: {0}", e.Message);
            }
        }

        /// <summary>
        /// Runs the daily reset at once. It does not save or sync.
        /// </summary>
        public void AdminDailyReset()
        {
            DailyReset();
        }

        public void AdminDisconnect()
        {
        }

        public void AdminInventoryReset()
        {
        }

        public void AdminStateReset()
        {
        }

        /// <summary>
        /// Adds one copy of any item by type and ID and saves, without pushing to the client.
        /// </summary>
        public void AdminAddItem(ItemType itemType, string itemID)
        {
            ItemReferenceData itemRef = new ItemReferenceData(itemType, itemID);
            logger.Debug("AdminAddItem ItemType: {0} ItemID: {1}", itemType, itemID);
            AddItem(itemRef);
            SavePlayer();
            SaveInventory();
        }

        public void AdminSetMissionState(MissionType type, int missionID, MissionState state)
        {
        }

        public void AdminPostEvent(KPIType type, int value)
        {
        }

        /// <summary>
        /// Calls any method of this class by name with one argument through reflection. Exceptions
        /// thrown by the target arrive wrapped, so the logged message is the wrapper's.
        /// </summary>
        public void AdminRPC(string methodName, ObjectWrapper wrapper)
        {
            System.Reflection.MethodInfo method = Utility.GetMethod(GetType(), methodName);
            if (method == null)
            {
                logger.Warn("Call method {0} failed", methodName);
                return;
            }

            try
            {
                method.Invoke(this, new object[] { wrapper.obj });
            }
            catch (Exception e)
            {
                logger.Warn("Call method {0} failed: {1}", methodName, e.Message);
            }
        }

        /// <summary>
        /// Two-argument form of AdminRPC.
        /// </summary>
        public void AdminRPC2(string methodName, ObjectWrapper valueA, ObjectWrapper valueB)
        {
            System.Reflection.MethodInfo method = Utility.GetMethod(GetType(), methodName);
            if (method == null)
            {
                logger.Warn("Call method {0} failed", methodName);
                return;
            }

            try
            {
                method.Invoke(this, new object[] { valueA.obj, valueB.obj });
            }
            catch (Exception e)
            {
                logger.Warn("Call method {0} failed: {1}", methodName, e.Message);
            }
        }

        public void AdminSetLevelState(int levelID, LevelState newState)
        {
        }
        #endregion

        #region Missions
        private void CheckPetPackageBundleState(string petItemID)
        {
            PackageItemData data = gameData.GetPackageItemData(PackageCategoryFlag.SPetBundle);
            if (data == null)
            {
                return;
            }

            Reward reward = data.Data.FirstOrDefault(x => x.ItemType == ItemType.Pet);
            if (reward == null)
            {
                return;
            }
            if (petItemID != reward.ItemID)
            {
                return;
            }
        }

        private void CheckAllCharacterBundleState()
        {
            PackageItemData data = gameData.GetPackageItemData(PackageCategoryFlag.AllCharacterBundle);
            foreach (Reward reward in data.Data)
            {
                if (reward.ItemType != ItemType.Character)
                {
                    continue;
                }
                if (IsNewItem(reward.ItemType, reward.ItemID))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Objective progress lives in the state record, so any change is pushed to the client.
        /// </summary>
        private void HandleObjectiveStateChanged()
        {
            SyncState();
        }

        /// <summary>
        /// Replaces today's daily missions: removes the objectives tagged with the old mission
        /// messages, draws a new set, and registers a Mission objective for each, with a completion
        /// handler.
        /// </summary>
        private void ResetDailyMission()
        {
            // clear old
            foreach (var data in state.DailyMissions)
            {
                IObjective objective = objectiveManager.FindWithTag(data.Value);
                objectiveManager.RemoveObjective(objective);
            }

            // The new dictionary replaces the old one, so progress on yesterday's missions is
            // dropped.
            state.DailyMissions = GenerateDailyMissions();

            // generate new
            foreach (var data in state.DailyMissions)
            {
                MissionMessage missionMessage = data.Value;
                DailyMissionData missionData = gameData.GetDailyMissionData(missionMessage.MissionID);
                KPIConfig kpiConfig = gameData.GetKPIConfig(missionData.Type);
                Mission mission = new Mission(missionMessage, kpiConfig.Type, kpiConfig.Operation, kpiConfig.Function, missionData.TargetValue);
                objectiveManager.AddObjective(mission);
                mission.MissionCompleted += () => { HandleDailyMissionCompleted(missionData.MissionID); };
            }
        }

        /// <summary>
        /// Clears activity points and returns every activity mission to Uncompleted with zero
        /// progress.
        /// </summary>
        private void ResetActivityMissions()
        {
            player.ActivityValue = 0;

            foreach (var data in state.ActivityMissions)
            {
                MissionMessage missionMessage = data.Value;
                missionMessage.State = MissionState.Uncompleted;
                missionMessage.CurrentValue = 0;
            }
        }

        /// <summary>
        /// Claimed VIP missions become Completed again, so the VIP reward can be claimed once per
        /// day.
        /// </summary>
        private void ResetVipMissions()
        {
            foreach (var data in state.VipMissions)
            {
                MissionMessage missionMessage = data.Value;
                if (missionMessage.State == MissionState.Claimed)
                {
                    missionMessage.State = MissionState.Completed;
                }
            }
        }

        /// <summary>
        /// Brings the saved achievement, star, activity and tutorial mission lists in line with the
        /// static tables: adds entries for new missions and removes those no longer in the data.
        /// Removals are collected first, because removing from a dictionary while enumerating it
        /// throws.
        /// </summary>
        private void CheckMission()
        {
            List<int> removedList = new List<int>();

            foreach (var data in gameData.achievementMissionDataDictionary)
            {
                if (state.AchievementMissions.ContainsKey(data.Key))
                {
                    continue;
                }

                AchievementMissionData missionData = data.Value;
                // New achievements start at level 0 with the table's initial progress value.
                LevelMissionMessage levelMission = new LevelMissionMessage
                {
                    MissionID = missionData.MissionID,
                    Level = 0,
                    CurrentValue = missionData.InitialValue,
                };
                state.AchievementMissions.Add(data.Key, levelMission);
            }
            removedList.Clear();
            foreach (var data in state.AchievementMissions)
            {
                if (gameData.achievementMissionDataDictionary.ContainsKey(data.Value.MissionID))
                {
                    continue;
                }
                // Removal uses MissionID as the key, which relies on state keys equal to mission
                // IDs, as the add loop creates them.
                removedList.Add(data.Value.MissionID);
            }
            foreach (var missionID in removedList)
            {
                state.AchievementMissions.Remove(missionID);
            }

            foreach (var data in gameData.starMissionDataDictionary)
            {
                if (state.StarMissions.ContainsKey(data.Key))
                {
                    continue;
                }

                StarMissionData missionData = data.Value;
                MissionMessage mission = new MissionMessage
                {
                    MissionID = missionData.MissionID,
                };
                state.StarMissions.Add(data.Key, mission);
            }
            removedList.Clear();
            foreach (var data in state.StarMissions)
            {
                if (gameData.starMissionDataDictionary.ContainsKey(data.Value.MissionID))
                {
                    continue;
                }
                removedList.Add(data.Value.MissionID);
            }
            foreach (var missionID in removedList)
            {
                state.StarMissions.Remove(missionID);
            }

            foreach (var data in gameData.activityMissionDataDictionary)
            {
                if (state.ActivityMissions.ContainsKey(data.Key))
                {
                    continue;
                }

                ActivityMissionData missionData = data.Value;
                MissionMessage activityMission = new MissionMessage
                {
                    MissionID = missionData.MissionID,
                };
                state.ActivityMissions.Add(data.Key, activityMission);
            }
            removedList.Clear();
            foreach (var data in state.ActivityMissions)
            {
                if (gameData.activityMissionDataDictionary.ContainsKey(data.Value.MissionID))
                {
                    continue;
                }
                removedList.Add(data.Value.MissionID);
            }
            foreach (var missionID in removedList)
            {
                state.ActivityMissions.Remove(missionID);
            }

            foreach (var tutorial in gameData.tutorialMissionDic)
            {
                if (state.TutorialMissions.ContainsKey(tutorial.Key))
                {
                    continue;
                }

                TutorialMissionData missionData = tutorial.Value;
                MissionMessage activityMission = new MissionMessage
                {
                    MissionID = missionData.MissionID,
                };
                state.TutorialMissions.Add(tutorial.Key, activityMission);
            }
            removedList.Clear();
            foreach (var data in state.TutorialMissions)
            {
                if (gameData.tutorialMissionDic.ContainsKey(data.Value.MissionID))
                {
                    continue;
                }
                removedList.Add(data.Value.MissionID);
            }
            foreach (var missionID in removedList)
            {
                state.TutorialMissions.Remove(missionID);
            }
        }

        /// <summary>
        /// Rebuilds all objectives from saved missions. It clears the manager, syncs the mission
        /// lists with data, then registers objectives for unfinished daily, star, activity, VIP and
        /// tutorial missions, and for achievements that still have levels to go. Completion
        /// handlers post counters or apply VIP and tutorial effects.
        /// </summary>
        private void BeginMission()
        {
            this.objectiveManager.Reset();

            CheckMission();

            foreach (var missionData in state.DailyMissions)
            {
                MissionMessage missionMessage = missionData.Value;
                DailyMissionData staticMission = gameData.GetDailyMissionData(missionMessage.MissionID);
                KPIConfig kpiConfig = gameData.GetKPIConfig(staticMission.Type);

                if (missionMessage.State == MissionState.Uncompleted)
                {
                    var newMission = new Mission(missionMessage, kpiConfig.Type, kpiConfig.Operation, kpiConfig.Function, staticMission.TargetValue);
                    objectiveManager.AddObjective(newMission);
                    newMission.MissionCompleted += () => { HandleDailyMissionCompleted(staticMission.MissionID); };
                }
            }

            foreach (var missionData in state.AchievementMissions)
            {
                LevelMissionMessage missionMessage = missionData.Value;
                AchievementMissionData staticMission = gameData.GetAchievementMissionData(missionMessage.MissionID);
                KPIConfig kpiConfig = gameData.GetKPIConfig(staticMission.Type);

                // Achievements at max level are skipped unless still marked Uncompleted.
                if (missionMessage.Level >= staticMission.MaxLevel && missionMessage.State != MissionState.Uncompleted)
                {
                    continue;
                }

                // The objective is given both the current level's target and the last level's
                // target.
                long targetValue = staticMission.TargetValues.GetValue(missionMessage.Level);
                long totalValue = staticMission.TargetValues.GetValue(staticMission.MaxLevel - 1);
                var newMission = new LevelMission(missionMessage, kpiConfig.Type, kpiConfig.Operation, kpiConfig.Function, totalValue, targetValue);
                objectiveManager.AddObjective(newMission);
                newMission.MissionCompleted += () => { HandleAchievementMissionCompleted(staticMission.MissionID); };
            }

            foreach (var missionData in state.StarMissions)
            {
                MissionMessage missionMessage = missionData.Value;
                StarMissionData staticMission = gameData.GetStarMissionData(missionMessage.MissionID);
                KPIConfig kpiConfig = gameData.GetKPIConfig(staticMission.Type);

                if (missionMessage.State == MissionState.Uncompleted)
                {
                    var newMission = new Mission(missionMessage, kpiConfig.Type, kpiConfig.Operation, kpiConfig.Function, staticMission.TargetValue);
                    objectiveManager.AddObjective(newMission);
                }
            }

            foreach (var missionData in state.ActivityMissions)
            {
                MissionMessage missionMessage = missionData.Value;
                ActivityMissionData staticMission = gameData.GetActivityMissionData(missionMessage.MissionID);
                KPIConfig kpiConfig = gameData.GetKPIConfig(staticMission.Type);

                if (missionMessage.State == MissionState.Uncompleted)
                {
                    var newMission = new Mission(missionMessage, kpiConfig.Type, kpiConfig.Operation, kpiConfig.Function, staticMission.TargetValue);
                    objectiveManager.AddObjective(newMission);
                }
            }

            foreach (var missionData in state.VipMissions)
            {
                MissionMessage missionMessage = missionData.Value;
                VipData staticMission = gameData.GetVipData(missionMessage.MissionID);
                KPIConfig kpiConfig = gameData.GetKPIConfig(staticMission.Type);

                if (missionMessage.State == MissionState.Uncompleted)
                {
                    var newMission = new Mission(missionMessage, kpiConfig.Type, kpiConfig.Operation, kpiConfig.Function, staticMission.TargetValue);
                    // The handler is attached before the objective is added.
                    newMission.MissionCompleted += () => { HandleVipMissionCompleted(staticMission); };
                    objectiveManager.AddObjective(newMission);
                }
            }

            foreach (var missionData in state.TutorialMissions)
            {
                var missionMessage = missionData.Value;
                var staticMission = gameData.GetTutorialData(missionMessage.MissionID);
                var kpiConfig = gameData.GetKPIConfig(staticMission.Type);
                if (missionMessage.State == MissionState.Uncompleted)
                {
                    var newMission = new Mission(missionMessage, kpiConfig.Type, kpiConfig.Operation, kpiConfig.Function, staticMission.TargetValue);
                    newMission.MissionCompleted += () => { HandleTutorialMissionCompleted(newMission.MissionID); };
                    objectiveManager.AddObjective(newMission);
                }
            }
        }

        /// <summary>
        /// Clears every objective; BeginMission rebuilds them at the next session.
        /// </summary>
        private void EndMission()
        {
            this.objectiveManager.Reset();
        }

        /// <summary>
        /// Picks one mission at random from each daily group and keys it by mission ID; two groups
        /// yielding the same ID would make Add throw.
        /// </summary>
        private Dictionary<int, MissionMessage> GenerateDailyMissions()
        {
            Dictionary<int, MissionMessage> messages = new Dictionary<int, MissionMessage>();
            foreach (var group in gameData.dailyMissionGroupDictionary)
            {
                int index = random.Next(0, group.Value.Count);
                DailyMissionData generatedMission = group.Value[index];
                MissionMessage msg = new MissionMessage { MissionID = generatedMission.MissionID };
                messages.Add(msg.MissionID, msg);
            }

            return messages;
        }

        /// <summary>
        /// Applies sign-in streak rules at session start. Nothing happens on the day of the last
        /// sign-in. A finished week starts over in stage B. A gap of more than one whole day resets
        /// the day counter.
        /// </summary>
        private void VerifyDailyReward()
        {
            var now = TimeUtility.Now();

            // same day
            if (TimeUtility.IsSameDay(now, player.LastSignTime))
            {
                return;
            }

            if (player.SignDays >= 7)
            {
                player.SignDays = 0;
                player.SignStage = DailyRewardType.DailyReward_B;
            }
            // reset if gap > 1 day
            if ((now - player.LastSignTime).Days > 1)
            {
                player.SignDays = 0;
            }
        }

        /// <summary>
        /// Each completed achievement level feeds the achievement-count objective.
        /// </summary>
        private void HandleAchievementMissionCompleted(int missionID)
        {
            this.objectiveManager.PostEvent(KPIType.DoneAchievementTaskCount);
        }

        /// <summary>
        /// Tutorial completion is saved, pushed and announced to the client by mission ID.
        /// </summary>
        private void HandleTutorialMissionCompleted(int missionID)
        {
            this.SaveState();
            this.SyncState();
            this.clientService.RaiseNotifyTutorialMissionStateEvent(missionID, MissionState.Completed);
        }

        /// <summary>
        /// Completing a daily mission feeds both the daily and the any-mission counters.
        /// </summary>
        private void HandleDailyMissionCompleted(int missionID)
        {
            this.objectiveManager.PostEvent(KPIType.DoneDailyMissionCount);
            this.objectiveManager.PostEvent(KPIType.DoneAnyMissionCount);
        }

        /// <summary>
        /// Reaching a VIP mission target raises the player's VIP level and grants that level's
        /// permanent package; each reward goes through the amount overload.
        /// </summary>
        private void HandleVipMissionCompleted(VipData vipData)
        {
            logger.Debug("VIP level changed from {0} to {1}", player.VipLevel, vipData.VipLevel);
            player.VipLevel = vipData.VipLevel;

            PackageItemData permanentPackage = gameData.GetPackageItemData(vipData.ForeverPackageID);
            foreach (var reward in permanentPackage.Data)
            {
                this.AddItem(reward.GetItemRef(), reward.Amount);
            }
            SavePlayer();
            SaveState();
            SyncPlayer();
            SyncState();
        }

        /// <summary>
        /// Claims one completed daily mission. It is marked Claimed before granting, so repeats are
        /// refused. Rewards and the mission's activity score are added, then everything is saved
        /// and synced.
        /// </summary>
        public void ClaimDailyMission(int missionID)
        {
            var mission = state.GetDailyMission(missionID);
            if (mission == null)
            {
                clientService.RaiseReplyClaimDailyMissionEvent(MissionResult.InvalidMissionID);
                return;
            }
            if (mission.State == MissionState.Uncompleted)
            {
                clientService.RaiseReplyClaimDailyMissionEvent(MissionResult.UncompletedMission);
                return;
            }
            if (mission.State == MissionState.Claimed)
            {
                clientService.RaiseReplyClaimDailyMissionEvent(MissionResult.AlreadyClaimed);
                return;
            }

            var missionData = gameData.GetDailyMissionData(missionID);
            if (missionData == null)
            {
                logger.Error("StorylineMissionData is null");
                clientService.RaiseReplyClaimDailyMissionEvent(MissionResult.InvalidMissionID);
                return;
            }
            mission.State = MissionState.Claimed;

            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            foreach (var rewardData in missionData.Rewards)
            {
                var itemRef = rewardData.GetItemRef();
                AddItem(itemRef.ItemType, itemRef.ItemID, rewardData.Amount);
            }
            long goldDiff = player.Gold - goldTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("DailyTaskCoinGain", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
            }
            goldDiff = player.Diamond - rubleTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("DailyTaskCoinGain", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
            }

            AddActivityValue(missionData.ActivityScore);
            SavePlayer();
            SaveInventory();
            SaveState();
            SyncPlayer();
            SyncInventory();
            SyncState();
            clientService.RaiseReplyClaimDailyMissionEvent(MissionResult.Success);
        }

        /// <summary>
        /// Claims every Completed daily mission at once. Rewards are granted one by one and merged
        /// by item ID for the reply, each mission's activity score is added, and the mission is
        /// marked Claimed.
        /// </summary>
        public void ClaimAllDailyMission()
        {
            Dictionary<string, Reward> rewardDic = new Dictionary<string, Reward>();
            DailyMissionData missionData = null;
            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            foreach (var data in state.DailyMissions)
            {
                if (data.Value.State == MissionState.Completed)
                {
                    missionData = gameData.GetDailyMissionData(data.Key);
                }
                if (missionData == null)
                    continue;
                AddActivityValue(missionData.ActivityScore);
                foreach (var rewardData in missionData.Rewards)
                {
                    var itemRef = rewardData.GetItemRef();
                    AddItem(itemRef.ItemType, itemRef.ItemID, rewardData.Amount);
                    if (rewardDic.ContainsKey(rewardData.ItemID))
                    {
                        rewardDic[rewardData.ItemID].Amount += rewardData.Amount;
                    }
                    else
                    {
                        rewardDic.Add(rewardData.ItemID, new Reward(rewardData.ItemType, rewardData.ItemID, rewardData.Amount));
                    }
                }
                data.Value.State = MissionState.Claimed;
                // Reset for each mission so that a mission which is not Completed is skipped by
                // the null check above.
                missionData = null;
            }

            long goldDiff = player.Gold - goldTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("DailyTaskCoinGain", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
            }
            goldDiff = player.Diamond - rubleTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("DailyTaskCoinGain", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
            }

            SavePlayer();
            SaveInventory();
            SaveState();
            SyncPlayer();
            SyncInventory();
            SyncState();
            RewardReplyMessage replyMsg = new RewardReplyMessage();
            replyMsg.Rewards = rewardDic.Values.ToList();
            clientService.RaiseReplyClaimAllDailyMissionEvent(MissionResult.Success, replyMsg);
        }

        /// <summary>
        /// Claims the current level of a tiered achievement. It grants that level's reward, moves
        /// to the next level, and sets the state from the progress already made. Example: targets
        /// 50, 100, 200 with progress 120: claiming level 0 moves to level 1, and since 100 ≤ 120
        /// it is Completed at once; claiming again moves to level 2 with target 200, so it becomes
        /// Uncompleted.
        /// </summary>
        public void ClaimArrestMission(int missionID)
        {
            LevelMissionMessage mission = state.GetAchievementMission(missionID);
            if (mission == null)
            {
                clientService.RaiseReplyClaimArrestMissionEvent(MissionResult.InvalidMissionID);
                return;
            }
            if (mission.State == MissionState.Uncompleted)
            {
                clientService.RaiseReplyClaimArrestMissionEvent(MissionResult.UncompletedMission);
                return;
            }
            if (mission.State == MissionState.Claimed)
            {
                clientService.RaiseReplyClaimArrestMissionEvent(MissionResult.AlreadyClaimed);
                return;
            }

            AchievementMissionData missionData = gameData.GetAchievementMissionData(missionID);
            if (missionData == null)
            {
                logger.Error("ArrestMissionData is null");
                clientService.RaiseReplyClaimArrestMissionEvent(MissionResult.InvalidMissionID);
                return;
            }
            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            // The reward ID is picked by the current level index.
            string rewardID = missionData.RewardIDList[mission.Level];
            AchievementRewardData rewardData = gameData.GetAchievementRewardData(rewardID);
            if (rewardData != null)
            {
                AddItem(rewardData.RewardData.GetItemRef(), rewardData.RewardData.Amount);
            }
            int nextLevel = UnityEngine.Mathf.Min(mission.Level + 1, missionData.MaxLevel);
            // The last level is claimed for good: the level is set to max and the state stays
            // Claimed.
            if (nextLevel >= missionData.MaxLevel)
            {
                if (mission.Level < missionData.MaxLevel)
                {
                    mission.Level = missionData.MaxLevel;
                }
                mission.State = MissionState.Claimed;
            }
            else
            {
                mission.Level = nextLevel;
                mission.State = MissionState.Claimed;
                if (missionData.TargetValues.GetValue(nextLevel) <= mission.CurrentValue)
                {
                    mission.State = MissionState.Completed;
                }
                else
                {
                    mission.State = MissionState.Uncompleted;
                    // The running objective keeps counting, and only its target is raised to the
                    // new level's value.
                    IObjective objective = this.objectiveManager.FindWithTag(mission);
                    if (objective != null && objective is LevelMission)
                    {
                        LevelMission arrestMission = objective as LevelMission;
                        arrestMission.CurrentTargetValue = missionData.TargetValues.GetValue(nextLevel);
                    }
                }
            }

            long goldDiff = player.Gold - goldTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("AchievementCoinGain", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
            }
            goldDiff = player.Diamond - rubleTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("AchievementCoinGain", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
            }

            SavePlayer();
            SaveInventory();
            SaveState();
            SyncPlayer();
            SyncInventory();
            SyncState();
            clientService.RaiseReplyClaimArrestMissionEvent(MissionResult.Success);
        }

        /// <summary>
        /// Claims a completed star mission, marking it Claimed before granting its rewards.
        /// </summary>
        public void ClaimStarMission(int missionID)
        {
            MissionMessage mission = state.GetStarMission(missionID);
            if (mission == null)
            {
                clientService.RaiseReplyClaimStarMissionEvent(MissionResult.InvalidMissionID);
                return;
            }
            if (mission.State == MissionState.Uncompleted)
            {
                clientService.RaiseReplyClaimStarMissionEvent(MissionResult.UncompletedMission);
                return;
            }
            if (mission.State == MissionState.Claimed)
            {
                clientService.RaiseReplyClaimStarMissionEvent(MissionResult.AlreadyClaimed);
                return;
            }

            var missionData = gameData.GetStarMissionData(missionID);
            if (missionData == null)
            {
                logger.Error("StarMissionData is null");
                clientService.RaiseReplyClaimStarMissionEvent(MissionResult.InvalidMissionID);
                return;
            }
            mission.State = MissionState.Claimed;
            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            foreach (var rewardData in missionData.Rewards)
            {
                var itemRef = rewardData.GetItemRef();
                AddItem(itemRef.ItemType, itemRef.ItemID, rewardData.Amount);
            }
            long goldDiff = player.Gold - goldTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("DailyTaskCoinGain", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
            }
            goldDiff = player.Diamond - rubleTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("DailyTaskCoinGain", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
            }

            SavePlayer();
            SaveInventory();
            SaveState();
            SyncPlayer();
            SyncInventory();
            SyncState();
            clientService.RaiseReplyClaimStarMissionEvent(MissionResult.Success);
        }

        /// <summary>
        /// Claims a completed activity mission the same way. ResetActivityMissions makes it
        /// available again at the daily reset.
        /// </summary>
        public void ClaimActivityMission(int missionID)
        {
            MissionMessage mission = state.GetActivityMission(missionID);
            if (mission == null)
            {
                clientService.RaiseReplyClaimActivityMissionEvent(MissionResult.InvalidMissionID);
                return;
            }
            if (mission.State == MissionState.Uncompleted)
            {
                clientService.RaiseReplyClaimActivityMissionEvent(MissionResult.UncompletedMission);
                return;
            }
            if (mission.State == MissionState.Claimed)
            {
                clientService.RaiseReplyClaimActivityMissionEvent(MissionResult.AlreadyClaimed);
                return;
            }

            var missionData = gameData.GetActivityMissionData(missionID);
            if (missionData == null)
            {
                logger.Error("ActivityMissionData is null");
                clientService.RaiseReplyClaimActivityMissionEvent(MissionResult.InvalidMissionID);
                return;
            }
            mission.State = MissionState.Claimed;
            long goldTemp = player.Gold;
            long rubleTemp = player.Diamond;
            foreach (var rewardData in missionData.Rewards)
            {
                var itemRef = rewardData.GetItemRef();
                AddItem(itemRef.ItemType, itemRef.ItemID, rewardData.Amount);
            }
            long goldDiff = player.Gold - goldTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("DailyTaskCoinGain", CurrencyType.Gold.ToString(), goldDiff, player.Gold);
            }
            goldDiff = player.Diamond - rubleTemp;
            if (goldDiff > 0)
            {
                DCCoin.gain("DailyTaskCoinGain", CurrencyType.Diamond.ToString(), goldDiff, player.Diamond);
            }

            SavePlayer();
            SaveInventory();
            SaveState();
            SyncPlayer();
            SyncInventory();
            SyncState();
            clientService.RaiseReplyClaimActivityMissionEvent(MissionResult.Success);
        }

        #endregion

        #region Popup
        /// <summary>
        /// Builds the reply for a popup trigger from the popup config. Each condition succeeds only
        /// if its panel is enabled and sets the package to show. Clear-level and in-game drops also
        /// grant free rewards. Diamond, gold and Other always reply Success. A missing config
        /// returns without any reply.
        /// </summary>
        public void Popup(PopupCondition condition, PackageCategoryFlag packageType, LevelStarNumber starNumber)
        {
            CKGamePersonal config = GetGamePersonalConfig();
            if (config == null)
            {
                return;
            }

            ReplyPopupResult result = ReplyPopupResult.Failed;
            PopupReplyMessage replyMsg = new PopupReplyMessage();
            replyMsg.Condition = condition;
            replyMsg.PackageType = packageType;
            replyMsg.CloseBtnState = PopupCloseButtonType.Normal;
            replyMsg.BuyBtnState = PopupBuyButtonType.Normal;
            replyMsg.BuyBtnText = PopupBuyButtonText.Normal;
            replyMsg.EnableFinger = false;

            switch (condition)
            {
                case PopupCondition.StartGame:
                    if (config.VIPPanel.Enable)
                    {
                        result = ReplyPopupResult.Success;
                        replyMsg.PackageType = PackageCategoryFlag.VIPBundle;
                        SetPopupReplyMsg(replyMsg, config.VIPPanel);
                    }
                    break;
                case PopupCondition.ClearLevel:
                    if (config.ClearLevelSuccess.Enable)
                    {
                        result = ReplyPopupResult.Success;
                        // The clear-level bundle is offered only after the first two story levels.
                        replyMsg.PopClearLevelBundle = config.ClearLevelSuccess.isPopClearLevelBundle && startedStoryLevelID > 2;
                        replyMsg.PackageType = PackageCategoryFlag.ClearLevelReward;
                        replyMsg.StarLevel = starNumber;
                        switch (starNumber)
                        {
                            case LevelStarNumber.One:
                                replyMsg.ClearLevelAmount = config.ClearLevelSuccess.OneStarCount;
                                break;
                            case LevelStarNumber.Two:
                                replyMsg.ClearLevelAmount = config.ClearLevelSuccess.TwoStarCount;
                                break;
                            case LevelStarNumber.Three:
                                replyMsg.ClearLevelAmount = config.ClearLevelSuccess.ThreeStarCount;
                                break;
                            default:
                                break;
                        }
                        SetPopupReplyMsg(replyMsg, config.ClearLevelSuccess);
                        // Free rewards are looked up by star count and granted at once.
                        FreePopUpData freePopUpData = GameDataSet.Instance.GetFreePopUpData((int)starNumber);
                        foreach (Reward reward in freePopUpData.RewardList)
                        {
                            AddItem(reward.GetItemRef(), reward.Amount);
                        }
                    }
                    break;
                case PopupCondition.ClearLevelFail:
                    if (config.ClearLevelFail.Enable)
                    {
                        result = ReplyPopupResult.Success;
                        replyMsg.PackageType = PackageCategoryFlag.ClearLevelBundle;
                        SetPopupReplyMsg(replyMsg, config.ClearLevelFail);
                    }
                    break;
                case PopupCondition.EntePet:
                    if (config.PetPanel.Enable)
                    {
                        result = ReplyPopupResult.Success;
                        replyMsg.PackageType = PackageCategoryFlag.SPetBundle;
                        SetPopupReplyMsg(replyMsg, config.PetPanel);
                    }
                    break;
                case PopupCondition.EnterCharacter:
                    if (config.RolePanel.Enable)
                    {
                        result = ReplyPopupResult.Success;
                        replyMsg.PackageType = PackageCategoryFlag.AllCharacterBundle;
                        SetPopupReplyMsg(replyMsg, config.RolePanel);
                    }
                    break;
                case PopupCondition.NoOperation:
                    if (config.MainMenuPanel.Enable)
                    {
                        result = ReplyPopupResult.Success;
                        replyMsg.PackageType = PackageCategoryFlag.None;
                        replyMsg.IndicateWaitTime = config.MainMenuPanel.IndicateWaitTime;
                        replyMsg.EnableIndicate = config.MainMenuPanel.Enable;
                    }
                    break;
                case PopupCondition.Tutorial:
                    if (config.Tutorial.Enable)
                    {
                        result = ReplyPopupResult.Success;
                        replyMsg.PackageType = PackageCategoryFlag.BenefitsBundle;
                        replyMsg.EnableNewPlayer = config.Tutorial.Enable;
                        SetPopupReplyMsg(replyMsg, config.Tutorial);
                    }
                    break;
                case PopupCondition.InGame:
                    if (config.InLevelDrop.Enable)
                    {
                        // In-game drops: levels 1 and 2 show the reward, level 3 the bundle, and
                        // later levels pick by probability. Example: probability 0.3 shows the
                        // bundle when the roll in 0 to 99 is below 30.
                        switch (startedStoryLevelID)
                        {
                            case 1:
                            case 2:
                                replyMsg.PackageType = PackageCategoryFlag.ClearLevelReward;
                                break;
                            case 3:
                                replyMsg.PackageType = PackageCategoryFlag.ClearLevelBundle;
                                break;
                            default:
                                if (random.Next(0, 100) < config.InLevelDrop.ClearLevelBundleProbability * 100f)
                                {
                                    replyMsg.PackageType = PackageCategoryFlag.ClearLevelBundle;
                                }
                                else
                                {
                                    replyMsg.PackageType = PackageCategoryFlag.ClearLevelReward;
                                }
                                break;
                        }
                        FreePopUpData popUpData;
                        // Picks a random free popup entry, grants its rewards and returns its star
                        // level for the reply.
                        replyMsg.StarLevel = gameData.RandomGetPopUpData(out popUpData);
                        foreach (Reward reward in popUpData.RewardList)
                        {
                            AddItem(reward.GetItemRef(), reward.Amount);
                        }
                        result = ReplyPopupResult.Success;
                        replyMsg.PopClearLevelBundle = false;
                        replyMsg.ClearLevelAmount = 1;
                        SetPopupReplyMsg(replyMsg, config.InLevelDrop);
                    }
                    break;
                case PopupCondition.StoryLevelDrop:
                    if (config.StoryLevelDrop.Enable)
                    {
                        result = ReplyPopupResult.Success;
                        replyMsg.PackageType = PackageCategoryFlag.BenefitsBundle;
                        SetPopupReplyMsg(replyMsg, config.InLevelDrop);
                    }
                    break;
                case PopupCondition.Diamond:
                    result = ReplyPopupResult.Success;
                    replyMsg.PackageType = packageType;
                    if (config.DiamondPanel.Enable)
                    {
                        SetPopupReplyMsg(replyMsg, config.DiamondPanel);
                    }
                    break;
                case PopupCondition.Gold:
                    result = ReplyPopupResult.Success;
                    replyMsg.PackageType = packageType;
                    if (config.GoldPanel.Enable)
                    {
                        SetPopupReplyMsg(replyMsg, config.GoldPanel);
                    }
                    break;
                case PopupCondition.Other:
                    result = ReplyPopupResult.Success;
                    if (packageType == PackageCategoryFlag.ClearLevelBundle && config.ClearLevelSuccess.Enable)
                    {
                        SetPopupReplyMsg(replyMsg, config.ClearLevelSuccess);
                    }
                    break;
                default:
                    break;
            }

            clientService.RaiseReplyPopupEvent(result, replyMsg);
        }

        private void CheckPackageEnable(CKGamePersonal config)
        {
        }

        private void SetPopupReplyMsg(PopupReplyMessage replyMsg, CKPopBaseConfig itemConfig)
        {
        }

        /// <summary>
        /// Reads the default popup config from the game data.
        /// </summary>
        private CKGamePersonal GetGamePersonalConfig()
        {
            return gameData.defaultGamePersonal;
        }

        /// <summary>
        /// Checks whether a popup item may be shown once more today. VIP bundles need the finger
        /// option and obey the panel's daily count; benefits bundles need the story drop panel and
        /// have no limit. The per-item counter is created on first use, incremented and saved;
        /// DailyReset sets it back to zero.
        /// </summary>
        public void VerifyPopupItem(PackageCategoryFlag popUpItem)
        {
            CKGamePersonal config = GetGamePersonalConfig();
            if (config == null)
            {
                clientService.RaiseReplyVerifyPopupItemEvent(ReplyPopupResult.Failed, null);
                return;
            }

            PopupReplyMessage replyMsg = new PopupReplyMessage();
            int dailyCount = 0;
            CKPopBaseConfig itemConfig = null;
            switch (popUpItem)
            {
                case PackageCategoryFlag.VIPBundle:
                    if (!config.VIPPanel.EnableFinger)
                    {
                        clientService.RaiseReplyVerifyPopupItemEvent(ReplyPopupResult.Failed, null);
                        return;
                    }
                    itemConfig = config.VIPPanel;
                    SetPopupReplyMsg(replyMsg, itemConfig);
                    replyMsg.PackageType = PackageCategoryFlag.VIPBundle;
                    dailyCount = config.VIPPanel.DailyCount;
                    break;
                case PackageCategoryFlag.BenefitsBundle:
                    if (!config.StoryLevelDrop.Enable)
                    {
                        clientService.RaiseReplyVerifyPopupItemEvent(ReplyPopupResult.Failed, null);
                        return;
                    }
                    // int.MaxValue stands for no daily limit.
                    dailyCount = int.MaxValue;
                    itemConfig = config.StoryLevelDrop;
                    SetPopupReplyMsg(replyMsg, itemConfig);
                    replyMsg.PackageType = PackageCategoryFlag.BenefitsBundle;
                    break;
                default:
                    break;
            }

            if (itemConfig == null || !itemConfig.Enable)
            {
                clientService.RaiseReplyVerifyPopupItemEvent(ReplyPopupResult.Failed, null);
                return;
            }

            PopupItemState itemState = null;
            if (!state.PopupItemStates.TryGetValue(popUpItem, out itemState))
            {
                itemState = new PopupItemState() { PopupType = popUpItem };
                state.PopupItemStates.Add(popUpItem, itemState);
            }

            if (itemState.Count >= dailyCount)
            {
                clientService.RaiseReplyVerifyPopupItemEvent(ReplyPopupResult.Failed, null);
                return;
            }

            itemState.Count++;
            SaveState();
            clientService.RaiseReplyVerifyPopupItemEvent(ReplyPopupResult.Success, replyMsg);
        }
        #endregion

        #region Feature Unlock
        private void BeginFeatureUnlockMission()
        {
        }

        /// <summary>
        /// Unlocks the feature named by a completed feature mission.
        /// </summary>
        private void HandleFeatureUnlockMissionCompleted(FeatureUnlockMissionData missionData)
        {
            logger.Info("FeatureUnlockMission {0} completed, unlock feature {1}", missionData.MissionID, missionData.Feature);
            UnlockFeature(missionData.Feature);
        }

        /// <summary>
        /// True when any bit of the feature is set in the player's unlock flags.
        /// </summary>
        private bool CheckFeatureUnlocked(FeatureUnlockFlag feature)
        {
            return (player.FeatureUnlock & feature) != FeatureUnlockFlag.None;
        }

        private void UnlockFeature(FeatureUnlockFlag feature)
        {
            player.FeatureUnlock |= feature;
        }

        private void LockFeature(FeatureUnlockFlag feature)
        {
            // Clears the feature's bits, leaving the others as they are.
            player.FeatureUnlock &= (~feature);
        }
        #endregion

        #region Level
        /// <summary>
        /// Brings chapter and level states in line with the static tables: creates missing states
        /// with zero stars and the level's full challenge count, and removes states whose data is
        /// gone. Removals are collected first because dictionaries cannot change during
        /// enumeration.
        /// </summary>
        private void BeginLevel()
        {
            List<int> removedIDList = new List<int>();

            foreach (var data in gameData.levelChapterDataDictionary)
            {
                if (state.LevelChapterStates.ContainsKey(data.Key))
                {
                    continue;
                }
                LevelChapterState chapter = new LevelChapterState
                {
                    LevelChapterID = data.Value.ChapterID,
                    LevelChapterStarNumber = 0,
                    ClaimState = ClaimLevelChapterRewardFlag.None,
                };
                state.LevelChapterStates.Add(data.Value.ChapterID, chapter);
            }
            foreach (var data in state.LevelChapterStates)
            {
                if (gameData.levelChapterDataDictionary.ContainsKey(data.Key))
                {
                    continue;
                }
                removedIDList.Add(data.Key);
            }
            foreach (int id in removedIDList)
            {
                state.LevelChapterStates.Remove(id);
            }
            removedIDList.Clear();

            foreach (var data in gameData.levelDataDictionary)
            {
                if (state.LevelStates.ContainsKey(data.Key))
                {
                    continue;
                }
                LevelState level = new LevelState()
                {
                    LevelID = data.Value.LevelID,
                    ChallengeCount = data.Value.ChallengeCount,
                };
                state.LevelStates.Add(data.Value.LevelID, level);
            }
            foreach (var data in state.LevelStates)
            {
                if (gameData.levelDataDictionary.ContainsKey(data.Key))
                {
                    continue;
                }
                removedIDList.Add(data.Key);
            }
            foreach (int id in removedIDList)
            {
                state.LevelStates.Remove(id);
            }
            removedIDList.Clear();
        }

        /// <summary>
        /// A level's chapter is unlocked when its chapter ID is at most the unlocked chapter count,
        /// so chapter IDs are numbered from 1 in order.
        /// </summary>
        private bool CheckLevelChapterUnlocked(int levelID)
        {
            LevelData data = gameData.GetLevelData(levelID);
            if (data.ChapterID <= state.UnlockedLevelChapters)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlocks the next level when the highest unlocked level is cleared, unless it is the last
        /// level of its chapter; UnlockNextChapter handles that case. Example: levels 1 to 10 in
        /// the chapter, 7 unlocked, clearing 7 unlocks 8, while clearing 10 does nothing here.
        /// </summary>
        private void UnlockNextLevel(LevelData currentData)
        {
            if(currentData == null)
            {
                return;
            }
            if (currentData.LevelID < state.UnlockedLevels)
            {
                return;
            }
            LevelChapterData chapterData = gameData.GetLevelChapterData(currentData.ChapterID);
            int maxValue = chapterData.levelIDs.Max();
            if (currentData.LevelID < maxValue)
            {
                state.UnlockedLevels++;
                this.objectiveManager.PostEvent(KPIType.StoryLevelTo, state.UnlockedLevels);
            }
        }

        /// <summary>
        /// Unlocks the following chapter and its first level after a clear. The next chapter must
        /// exist, the current chapter's last level must have stars, the next chapter must still be
        /// locked, and total stars must meet its requirement.
        /// </summary>
        private void UnlockNextChapter(LevelData currentData)
        {
            // check chapter number first
            int chapterNumber = currentData.ChapterID + 1;
            // Compared with the chapter count, so chapter IDs must run from 1 without gaps.
            if (chapterNumber > state.LevelChapterStates.Count)
            {
                return;
            }

            // check last level
            LevelChapterData chapterDataJustCleared = gameData.GetLevelChapterData(currentData.ChapterID);
            int lastLevelID = chapterDataJustCleared.levelIDs.Max();
            LevelState lastLevelState;
            if (!state.LevelStates.TryGetValue(lastLevelID, out lastLevelState))
            {
                return;
            }
            if (lastLevelState.BestStarLevel == LevelStarNumber.None)
            {
                return;
            }

            LevelChapterState nextChapter = null;
            if (!state.LevelChapterStates.TryGetValue(chapterNumber, out nextChapter))
            {
                return;
            }

            if (chapterNumber <= state.UnlockedLevelChapters)
            {
                return;
            }

            LevelChapterData chapterDataToBeUnlocked = gameData.GetLevelChapterData(chapterNumber);
            if (state.LevelStarAmount < chapterDataToBeUnlocked.UnlockStarNumber)
            {
                // not enough star
                return;
            }

            state.UnlockedLevelChapters++;
            state.UnlockedLevels++;
            this.objectiveManager.PostEvent(KPIType.StoryLevelTo, state.UnlockedLevels);
        }

        /// <summary>
        /// Levels are unlocked in ID order, so a level is open when its ID is at most the unlocked
        /// count.
        /// </summary>
        private bool CheckLevelUnlocked(int levelID)
        {
            if (levelID <= state.UnlockedLevels)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps only level-category KPIs from a story result and clamps negative values to 0,
        /// replacing the message's dictionary in place.
        /// </summary>
        private void VerifyStoryLevelEndMessage(StoryLevelEndMessage message)
        {
            Dictionary<KPIType, int> valueDictionary = new Dictionary<KPIType, int>();
            foreach (var data in message.valueDictionary)
            {
                KPIConfig config = gameData.GetKPIConfig(data.Key);
                if (config.Category != KPICategory.Level)
                {
                    continue;
                }
                int value = Math.Max(0, data.Value);
                valueDictionary.Add(data.Key, value);
            }
            message.valueDictionary = valueDictionary;
        }

        /// <summary>
        /// Same filtering for endless results, applied before scores and rewards are read.
        /// </summary>
        private void VerifyEndlessLevelEndMessage(EndlessLevelEndMessage message)
        {
            Dictionary<KPIType, int> valueDictionary = new Dictionary<KPIType, int>();
            foreach (var data in message.valueDictionary)
            {
                KPIConfig config = gameData.GetKPIConfig(data.Key);
                if (config.Category != KPICategory.Level)
                {
                    continue;
                }
                int value = Math.Max(0, data.Value);
                valueDictionary.Add(data.Key, value);
            }
            message.valueDictionary = valueDictionary;
        }

        /// <summary>
        /// Scores a story result. Without the level's task value, or without a clear, it is zero
        /// stars; otherwise the value is tested against the three-star, then two-star, then
        /// one-star target. Example: GreaterEqual with targets 100, 200, 300 and value 250 gives
        /// Two.
        /// </summary>
        private LevelStarNumber EvaluateLevelStarNumber(LevelData levelData, StoryLevelEndMessage message)
        {
            LevelStarNumber levelStarNumber = LevelStarNumber.None;
            if (!message.valueDictionary.ContainsKey(levelData.TaskType))
            {
                return levelStarNumber;
            }
            if (!message.isClearLevel)
            {
                return levelStarNumber;
            }

            KPIType kpiType = levelData.TaskType;
            int currentValue = message.valueDictionary[kpiType];
            if (CheckLevelStarMissionDone(kpiType, currentValue, levelData.TargetValueC))
            {
                levelStarNumber = LevelStarNumber.Three;
            }
            else if (CheckLevelStarMissionDone(kpiType, currentValue, levelData.TargetValueB))
            {
                levelStarNumber = LevelStarNumber.Two;
            }
            else if (CheckLevelStarMissionDone(kpiType, currentValue, levelData.TargetValueA))
            {
                levelStarNumber = LevelStarNumber.One;
            }

            return levelStarNumber;
        }

        /// <summary>
        /// Steps a star result up by one, staying at Three.
        /// </summary>
        private LevelStarNumber PromoteLevelStarNumber(LevelStarNumber currentResult)
        {
            switch (currentResult)
            {
                case LevelStarNumber.None:
                    return LevelStarNumber.One;
                case LevelStarNumber.One:
                    return LevelStarNumber.Two;
                case LevelStarNumber.Two:
                case LevelStarNumber.Three:
                    return LevelStarNumber.Three;
                default:
                    return currentResult;
            }
        }

        /// <summary>
        /// Compares a value with a target using the KPI's configured function; Never and Always
        /// ignore the values, and unknown functions log and fail.
        /// </summary>
        private bool CheckLevelStarMissionDone(KPIType type, int currentValue, int targetValue)
        {
            KPIConfig kpiConfig = gameData.GetKPIConfig(type);
            switch (kpiConfig.Function)
            {
                case KPICompleteFunction.Never:
                    return false;
                case KPICompleteFunction.Less:
                    return currentValue < targetValue;
                case KPICompleteFunction.LessEqual:
                    return currentValue <= targetValue;
                case KPICompleteFunction.Greater:
                    return currentValue > targetValue;
                case KPICompleteFunction.GreaterEqual:
                    return currentValue >= targetValue;
                case KPICompleteFunction.Equal:
                    return currentValue == targetValue;
                case KPICompleteFunction.NotEqual:
                    return currentValue != targetValue;
                case KPICompleteFunction.Always:
                    return true;
                default:
                    logger.Error("Unsupported function {0}", kpiConfig.Function);
                    return false;
            }
        }

        /// <summary>
        /// Adds up best stars across level states, stopping at the first state with no stars. If
        /// the sum is above the stored total, it stores the sum and checks whether a chapter now
        /// unlocks.
        /// </summary>
        private void CheckStarAmountLevelItems()
        {
            int totalValue = 0;
            foreach (var data in state.LevelStates)
            {
                if (data.Value.BestStarLevel == LevelStarNumber.None)
                {
                    break;
                }
                totalValue += (int)data.Value.BestStarLevel;
            }
            if (state.LevelStarAmount < totalValue)
            {
                state.LevelStarAmount = totalValue;
                CheckLevelChapterState();
            }
        }

        /// <summary>
        /// Unlocks at most one chapter per call: the first locked chapter whose star requirement is
        /// met while the highest unlocked level is the one just before it. It also unlocks that
        /// chapter's first level.
        /// </summary>
        private void CheckLevelChapterState()
        {
            LevelChapterData chapterData = null;
            LevelChapterState chapterState = null;
            foreach (var data in state.LevelChapterStates)
            {
                chapterData = gameData.GetLevelChapterData(data.Key);
                int minLevel = chapterData.levelIDs.Min();
                minLevel = UnityEngine.Mathf.Max(minLevel - 1, 1);
                chapterState = state.GetLevelChapterState(chapterData.ConditionChapterID);
                if (chapterData.ChapterID > state.UnlockedLevelChapters && state.LevelStarAmount >= chapterData.UnlockStarNumber && state.UnlockedLevels == minLevel)
                {
                    state.UnlockedLevelChapters++;
                    state.UnlockedLevels++;
                    this.objectiveManager.PostEvent(KPIType.StoryLevelTo, state.UnlockedLevels);
                    break;
                }
            }
        }

        /// <summary>
        /// Total stars from every level's best result, one to three each.
        /// </summary>
        private int GetLevelTotalStarNumber()
        {
            int amount = 0;
            foreach (var data in state.LevelStates)
            {
                amount += ConvertLevelStarNumber(data.Value.BestStarLevel);
            }
            return amount;
        }

        /// <summary>
        /// Maps the star enum to a count of 0 to 3.
        /// </summary>
        private int ConvertLevelStarNumber(LevelStarNumber level)
        {
            int number = 0;
            switch (level)
            {
                case LevelStarNumber.None:
                    break;
                case LevelStarNumber.One:
                    number = 1;
                    break;
                case LevelStarNumber.Two:
                    number = 2;
                    break;
                case LevelStarNumber.Three:
                    number = 3;
                    break;
                default:
                    break;
            }
            return number;
        }

        /// <summary>
        /// Counts levels whose best result is three stars.
        /// </summary>
        private int GetLevelThreeStarNumber()
        {
            int amount = 0;
            foreach (var data in state.LevelStates)
            {
                if (data.Value.BestStarLevel == LevelStarNumber.Three)
                {
                    ++amount;
                }
            }
            return amount;
        }

        /// <summary>
        /// Rolls a level's random rewards. One threshold is drawn from [MinValue, MaxValue), and
        /// each reward whose own threshold is at least that draw gets an amount in [MinAmount,
        /// MaxAmount]; zero amounts are dropped. Example: range 0 to 100 and a reward threshold of
        /// 80 pays whenever the draw is 80 or less.
        /// </summary>
        private List<Reward> GenerateLevelRandomRewardList(LevelData levelData)
        {
            List<Reward> result = new List<Reward>();
            int threshold = random.Next(levelData.ThresholdRange.MinValue, levelData.ThresholdRange.MaxValue);
            foreach (LevelData.RandomReward randomReward in levelData.RandomRewards)
            {
                if (randomReward.Threshold < threshold)
                {
                    continue;
                }

                int amount = random.Next(randomReward.MinAmount, randomReward.MaxAmount + 1);
                if (amount <= 0)
                {
                    continue;
                }

                Reward reward = new Reward(randomReward.ItemRef, amount);
                result.Add(reward);
            }
            return result;
        }

        /// <summary>
        /// Compares star results by their numeric value and returns the larger.
        /// </summary>
        private LevelStarNumber Max(LevelStarNumber lhs, LevelStarNumber rhs)
        {
            int max = Math.Max((int)lhs, (int)rhs);
            return (LevelStarNumber)max;
        }
        #endregion

        #region Charactor Revive
        /// <summary>
        /// Grants the "Revive" package read from DataLoader. Its ID, type and count fields are
        /// slash-separated lists read by position. Example: "A/B", "Fragment/Currency", "2/5"
        /// grants 2 of A and 5 of B. Counts are parsed with int.Parse, which throws on non-numeric
        /// text. Then it saves and syncs.
        /// </summary>
        public void AddRevivieItem()
        {
            var reviveItemData = GameDataSet.Instance.reviveItemDataDictionary.Values.FirstOrDefault();

            var package = global::DataLoader.Instance.GetPackage("Revive");
            string[] dataIDs = package.DataID.Split('/');
            string[] dataTypes = package.DataType.Split('/');
            string[] dataCounts = package.DataCount.Split('/');

            for (int i = 0; i < dataIDs.Length; ++i)
            {
                var type = DataLoader.GetType<ItemType>(dataTypes[i]);
                AddItem(type, dataIDs[i], int.Parse(dataCounts[i]));
            }

            SaveState();
            SaveInventory();
            SavePlayer();

            SyncState();
            SyncInventory();
            SyncPlayer();
        }

        #endregion
    }
}
