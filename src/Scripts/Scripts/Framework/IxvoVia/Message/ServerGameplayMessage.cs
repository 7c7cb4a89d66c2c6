/*
 * Defers calls to an IServerService. Each public request method wraps the matching call, with its
 * arguments captured, in a closure and enqueues it on writeQueue instead of running it. A consumer
 * calls GetQueue: after Utility.Swap exchanges the two queues, the queue that was collecting comes
 * back for draining in order, while new requests go to the other one. Because the returned queue
 * becomes the write queue again at the next swap, it must be drained before then, or new requests
 * get appended behind leftovers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gravity.IxvoVia
{
	public class ServerServiceWrapper : IServerService
	{
		/// <summary>
		/// The real service; it is reached only when a queued action is run, never directly from
		/// the request methods.
		/// </summary>
		IServerService serverService;

        /// <summary>
        /// The buffer GetQueue hands out for draining.
        /// </summary>
        Queue<System.Action> readQueue;

        /// <summary>
        /// Collects every new request from SendMessage until the next GetQueue call.
        /// </summary>
        Queue<System.Action> writeQueue;

        public ServerServiceWrapper(IServerService serverService)
		{
			this.serverService = serverService;
			writeQueue = new Queue<System.Action>();
            readQueue = new Queue<System.Action>();

        }

        /// <summary>
        /// GetCurrentMethod's declaring type here is this class, so log lines carry its full name.
        /// </summary>
        readonly static ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        //Account
        public void CreateAccount(string username, string password)
        {
            // Nothing is sent here; username and password are kept in the closure and passed on
            // only when the queued action runs.
            SendMessage(()=>
            {
                serverService.CreateAccount(username, password);
            });
        }


        /// <summary>
        /// Goes to the back of the same queue as every other request, so it reaches the service
        /// after anything queued earlier.
        /// </summary>
        public void Login(string username, string password)
        {
            SendMessage(()=>
            {
                serverService.Login(username, password);
            });
        }

        public void Logout()
        {
            SendMessage(()=>
            {
                serverService.Logout();
            });
        }

        public void SetUsername(string username)
        {
            SendMessage(()=>
            {
                serverService.SetUsername(username);
            });
        }

        public void SetUserIcon(string icon)
        {
            SendMessage(()=>
            {
                serverService.SetUserIcon(icon);
            });
        }

        /// <summary>
        /// The method returns nothing, so any data it requests must arrive through the wrapped
        /// service once the action runs.
        /// </summary>
        public void GetPlayerData()
        {
            SendMessage(() =>
            {
                serverService.GetPlayerData();
            });
            
        }

        public void GetInventoryData()
        {
            SendMessage(() =>
            {
                serverService.GetInventoryData();
            });
        }

         public void GetStateData()
        {
             SendMessage(() =>
            {
                serverService.GetStateData();
            });
        }

        /// <summary>
        /// id is captured from this call's own parameter, so later changes to the caller's variable
        /// do not alter the queued request.
        /// </summary>
        public void BuyShopItem(int id)
        {
            SendMessage(()=>
            {
                serverService.BuyShopItem(id);
            });
        }

        /// <summary>
        /// Forwards amount unchanged; zero or negative values are not checked here and reach the
        /// service as given.
        /// </summary>
        public void UsePowerUpItem(string itemID, int amount)
        {
             SendMessage(()=>
            {
                serverService.UsePowerUpItem(itemID, amount);
            });
        }

        public void UpgradePickUpItem(string itemID)
        {
             SendMessage(()=>
            {
                serverService.UpgradePickUpItem(itemID);
            });
        }

        public void BuyHeart()
        {
             SendMessage(()=>
            {
                serverService.BuyHeart();
            });
        }

        public void BuyHeartContainer()
        {
             SendMessage(()=>
            {
                serverService.BuyHeartContainer();
            });
        }

        /// <summary>
        /// Calling this twice queues two separate actions; duplicates are never merged.
        /// </summary>
        public void UseHeart(int amount)
        {
             SendMessage(()=>
            {
                serverService.UseHeart(amount);
            });
        }

        /// <summary>
        /// A null or empty uid is queued as-is.
        /// </summary>
        public void SendHeart(string uid)
        {
             SendMessage(()=>
            {
                serverService.SendHeart(uid);
            });
        }

        public void GetHeartRefillCountdown()
        {
             SendMessage(()=>
            {
                serverService.GetHeartRefillCountdown();
            });
        }

        /// <summary>
        /// All three arguments are forwarded exactly as received, with no range check on amount.
        /// </summary>
        public void SellItem(ItemType itemType, string itemID, int amount)
        {
             SendMessage(()=>
            {
                serverService.SellItem(itemType, itemID, amount);
            });
        }

        public void UpgradeItemLevel(ItemType itemType, string itemID)
        {
            SendMessage(()=>
            {
                serverService.UpgradeItemLevel(itemType, itemID);
            });
        }

        public void UpgradeItemStarLevel(ItemType itemType, string itemID)
		{
            SendMessage(()=>
            {
                serverService.UpgradeItemStarLevel(itemType, itemID);
            });
        }

        public void UpgradeMechaStarLevel(string itemID, bool isFinalUpgrade)
        {
             SendMessage(()=>
            {
                serverService.UpgradeMechaStarLevel(itemID, isFinalUpgrade);
            });
        }

        public void UpgradeRunesItem(string id, bool finalUpgrade)
        {
            SendMessage(()=>
            {
                serverService.UpgradeRunesItem(id, finalUpgrade);
            });
        }

        /// <summary>
        /// payment is forwarded unchanged; any check on it happens only inside the wrapped service,
        /// if at all.
        /// </summary>
        public void BuyItem(ItemType itemType, string itemID, int payment)
		{
             SendMessage(()=>
            {
                serverService.BuyItem(itemType, itemID, payment);
            });
        }

        public void SelectCharacter(string itemID)
		{
             SendMessage(()=>
            {
                serverService.SelectCharacter(itemID);
            });
        }

        public void SelectPet(string itemID)
		{
             SendMessage(()=>
            {
                serverService.SelectPet(itemID);
            });
        }

        /// <summary>
        /// The closure holds a reference to message, so if PetFoodMessage is a reference type and
        /// is changed before the queue is drained, the changed contents are passed on.
        /// </summary>
        public void UpgradePetLevel(string itemID, PetFoodMessage message)
        {
            SendMessage(()=>
            {
                serverService.UpgradePetLevel(itemID, message);
            });
        }

        public void SelectEquipment(string itemID, MechaSlot slot)
		{
             SendMessage(()=>
            {
                serverService.SelectEquipment(itemID, slot);
            });
        }

        public void SelectMecha(string id)
        {
             SendMessage(()=>
            {
                serverService.SelectMecha(id);
            });            
        }

        public void ExchangeItem(ItemType itemType, string itemID)
        {
             SendMessage(()=>
            {
                serverService.ExchangeItem(itemType, itemID);
            });
        }

        /// <summary>
        /// The enum value is copied at call time; an undefined gachaboxType value is queued like
        /// any other.
        /// </summary>
        public void OpenGachabox(GachaboxType gachaboxType)
        {
             SendMessage(()=>
            {
                serverService.OpenGachabox(gachaboxType);
            });
        }

        public void OpenSequenceGachaBox(GachaboxType gachaboxType)
        {
             SendMessage(()=>
            {
                serverService.OpenSequenceGachaBox(gachaboxType);
            });
        }

        public void GetFreeGachaboxCountdown(GachaboxType gachaboxType)
        {
             SendMessage(()=>
            {
                serverService.GetFreeGachaboxCountdown(gachaboxType);
            });
        }

		/// <summary>
		/// Each claim is its own queued action, so a single claim queued next to
		/// ClaimAllDailyMission runs in whichever order they were called.
		/// </summary>
		public void ClaimDailyMission(int missionID)
		{
             SendMessage(()=>
            {
                serverService.ClaimDailyMission(missionID);
            });
        }

        public void ClaimAllDailyMission()
        {
             SendMessage(()=>
            {
                serverService.ClaimAllDailyMission();
            });
        }

        public void ClaimArrestMission(int missionID)
        {
             SendMessage(()=>
            {
                serverService.ClaimArrestMission(missionID);
            });
        }

        public void ClaimStarMission(int missionID)
		{
             SendMessage(()=>
            {
                serverService.ClaimStarMission(missionID);
            });
        }

        public void ClaimActivityMission(int missionID)
        {
             SendMessage(()=>
            {
                serverService.ClaimActivityMission(missionID);
            });
        }

        public void ClaimVipReward(int vipLevel)
		{
             SendMessage(()=>
            {
                serverService.ClaimVipReward(vipLevel);
            });
        }

        public void ClaimLevelChapterStarTreasure(int treasureID)
		{
             SendMessage(()=>
            {
                serverService.ClaimLevelChapterStarTreasure(treasureID);
            });
        }

       	/// <summary>
       	/// Start and end requests for a level share one queue, so they reach the service in the
       	/// order they were made.
       	/// </summary>
       	public void StartStoryLevel(int levelID)
		{
             SendMessage(()=>
            {
                serverService.StartStoryLevel(levelID);
            });
        }

        /// <summary>
        /// Like UpgradePetLevel, this keeps a reference to message until the action runs.
        /// </summary>
        public void EndStoryLevel(StoryLevelEndMessage message)
		{
            SendMessage(()=>
            {
                serverService.EndStoryLevel(message);
            });
        }

        public void CrushStoryLevel(int levelID, int count)
		{
             SendMessage(()=>
            {
                serverService.CrushStoryLevel(levelID, count);
            });
        }

        public void ResetLevelChallengeCount(int levelID)
		{
            SendMessage(()=>
            {
                serverService.ResetLevelChallengeCount(levelID);
            });
        }

		/// <summary>
		/// Only the action is queued here; nothing is known about the level start until the queue
		/// is drained.
		/// </summary>
		public void StartEndlessLevel()
		{
            SendMessage(()=>
            {
                serverService.StartEndlessLevel();
            });
		}

		public void EndEndlessLevel(EndlessLevelEndMessage message)
		{
            SendMessage(()=>
            {
                serverService.EndEndlessLevel(message);
            });
		}

        public void ClaimDailyReward()
        {
             SendMessage(()=>
            {
                serverService.ClaimDailyReward();
            });
        }

		public void ReviveCharacter()
		{
             SendMessage(()=>
            {
                serverService.ReviveCharacter();
            });
		}

        public void GetLadderGroupUpState()
        {
             SendMessage(()=>
            {
                serverService.GetLadderGroupUpState();
            });
        }

        public void ClaimMailReward(int mailID)
        {
             SendMessage(()=>
            {
                serverService.ClaimMailReward(mailID);
            });
        }

        public void ClaimLadderGroupUpReward()
        {
             SendMessage(()=>
            {
                serverService.ClaimLadderGroupUpReward();
            });
        }

        public void RemoveItemNewFlag(ItemType itemType, string itemID)
        {
             SendMessage(()=>
            {
                serverService.RemoveItemNewFlag(itemType, itemID);
            });
        }

        /// <summary>
        /// The three arguments are captured together and forwarded in the same order.
        /// </summary>
        public void Popup(PopupCondition condition, PackageCategoryFlag packageType, LevelStarNumber starNumber)
        {
            SendMessage(()=>
            {
                serverService.Popup(condition, packageType, starNumber);
            });
        }

        public void VerifyPopupItem(PackageCategoryFlag popUpItem)
        {
             SendMessage(()=>
            {
                serverService.VerifyPopupItem(popUpItem);
            });
        }

        public void ClaimPackageShopItem(int id)
        {
             SendMessage(()=>
            {
                serverService.ClaimPackageShopItem(id);
            });
        }

        public void StartTimeGachaboxCountdown(int itemID)
        {
             SendMessage(()=>
            {
                serverService.StartTimeGachaboxCountdown(itemID);
            });
        }

        
        public void GetFreeSlotGachaboxCountDown(int itemID)
        {
             SendMessage(()=>
            {
                serverService.GetFreeSlotGachaboxCountDown(itemID);
            });
        }

        public void GetNormalSlotGachaboxCountDown(int itemID)    
        {
             SendMessage(()=>
            {
                serverService.GetNormalSlotGachaboxCountDown(itemID);
            });
        }

        public void ClaimTimeGachabox(int itemID)
        {
             SendMessage(()=>
            {
                serverService.ClaimTimeGachabox(itemID);
            });
        }

        public void PayTimeGachabox(int itemID)
        {
             SendMessage(()=>
            {
                serverService.PayTimeGachabox(itemID);
            });
        }

        public void UnlockLevelChapter(int chapterID)
        {
             SendMessage(()=>
            {
                serverService.UnlockLevelChapter(chapterID);
            });
        }

        public void CancelBuyShopItem(int id)
        {
             SendMessage(()=>
            {
                serverService.CancelBuyShopItem(id);
            });
        }

        /// <summary>
        /// A SetTutorialState followed by GetTutorialState reaches the service in that same order.
        /// </summary>
        public void SetTutorialState(int state)
        {
            SendMessage(()=>
            {
                serverService.SetTutorialState(state);
            });
        }
        public void GetTutorialState()
        {
            SendMessage(()=>
            {
                serverService.GetTutorialState();
            });
        }

        /// <summary>
        /// The uint is captured by value at call time.
        /// </summary>
        public void SetTriggerTutorialState(uint triggerState)
        {
            SendMessage(()=>
            {
                serverService.SetTriggerTutorialState(triggerState);
            });
        }
        public void GetTriggerTutorialState()
        {
            SendMessage(()=>
            {
                serverService.GetTriggerTutorialState();
            });
        }

        public void ViewAd(AdCategory category)
        {
             SendMessage(()=>
            {
                serverService.ViewAd(category);
            });
        }

        /// <summary>
        /// Strings are immutable, so the queued code is exactly the one passed; a null or empty
        /// code is queued as-is.
        /// </summary>
        public void RedeemGift(string code)
        {
             SendMessage(()=>
            {
                serverService.RedeemGift(code);
            });
        }

        public void FreeStartStoryLevel(int levelID)
		{
             SendMessage(()=>
            {
                serverService.FreeStartStoryLevel(levelID);
            });
        }


          /// <summary>
          /// Every request method funnels through here, and callers can queue arbitrary actions the
          /// same way; a null action is also accepted by the queue.
          /// </summary>
          public void SendMessage(System.Action action){

            this.writeQueue.Enqueue(action);
        }

         /// <summary>
         /// The queue object itself is returned, not a copy, so draining it in place leaves it
         /// empty for reuse as the next write queue.
         /// </summary>
         public Queue<System.Action> GetQueue()
        {
            // For example, calls to Login and Logout followed by GetQueue return a queue holding
            // [Login, Logout], while the next request goes into the other buffer.
            Utility.Swap(ref this.writeQueue, ref this.readQueue);

            return this.readQueue;
        }

        
    }

}
