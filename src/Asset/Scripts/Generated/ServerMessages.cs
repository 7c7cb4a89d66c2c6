/*
 * Turns each game request into one outgoing Lidgren network message and sends it to the server
 * over the NetClient given at construction. Every request method follows the same path.
 * CreateMessage takes a fresh message from the client, a 16-bit request id is written first, and
 * the arguments follow in parameter order. SendMessage then runs the shared MessageCodec over the
 * message and hands it to the client. All requests use reliable ordered delivery, so the server
 * receives them in call order. Nothing here waits for or reads a reply; each method returns once
 * the client's SendMessage returns.
 */
using DevTools;
using Lidgren.Network;

namespace Gravity.IxvoVia
{
	/// <summary>
	/// The layout of each message is the contract the server reads against: the id width, the field
	/// order and the field types. Changing any of them without matching the server breaks that
	/// request.
	/// </summary>
	public class ServerServiceProxy : IServerService
	{
		private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// The one connection every request is created on and sent through; it is only assigned in
		/// the constructor.
		/// </summary>
		private NetClient client;
		/// <summary>
		/// Codec built around the same client; SendMessage passes every message through it just
		/// before sending.
		/// </summary>
		MessageCodec messageEncoder;

		public ServerServiceProxy(NetClient client)
		{
			this.client = client;
			// Built from the same client, so the codec and the proxy work on messages from one
			// connection.
			this.messageEncoder = new MessageCodec(client);
		}
		// 用户名密码创建账号
		public void CreateAccount(string username, string password)
		{
			var msg = CreateMessage();
			// The id goes first as an unsigned 16-bit value. The cast picks the ushort overload;
			// without it the literal would be written as a 32-bit int and every later field would
			// be read two bytes off. The username is written before the password, matching the
			// parameter order.
			msg.Write((ushort)3795); 
			msg.Write(username); 
			msg.Write(password); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 账号密码登陆
		public void Login(string username, string password)
		{
			var msg = CreateMessage();
			// Same layout as CreateAccount: id, then username, then password. Only the id tells
			// the two requests apart.
			msg.Write((ushort)47378); 
			msg.Write(username); 
			msg.Write(password); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 退出账号
		public void Logout()
		{
			var msg = CreateMessage();
			// Requests with no arguments send only the 2-byte id, so the id alone selects what the
			// server does.
			msg.Write((ushort)56275); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 修改玩家昵称
		public void SetUsername(string username)
		{
			var msg = CreateMessage();
			msg.Write((ushort)24157); 
			// Lidgren writes a string with its length before the text, so the server can read a
			// nickname of any length without a terminator.
			msg.Write(username); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 设置玩家头像
		public void SetUserIcon(string icon)
		{
			var msg = CreateMessage();
			msg.Write((ushort)36278); 
			msg.Write(icon); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 获取玩家数据
		public void GetPlayerData()
		{
			var msg = CreateMessage();
			msg.Write((ushort)41605); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 获取背包数据
		public void GetInventoryData()
		{
			var msg = CreateMessage();
			msg.Write((ushort)18886); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 拉取当前游戏状态
		public void GetStateData()
		{
			var msg = CreateMessage();
			msg.Write((ushort)24355); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 购买限时商店物品
		public void BuyShopItem(int id)
		{
			var msg = CreateMessage();
			msg.Write((ushort)20507); 
			// An int is written as 32 bits, so this request is 16 + 32 = 48 bits as written here.
			msg.Write(id); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 充能
		public void UsePowerUpItem(string itemID, int amount)
		{
			var msg = CreateMessage();
			msg.Write((ushort)29303); 
			// The item id string comes before the amount; swapping these two writes would make the
			// server read text bytes as the number.
			msg.Write(itemID); 
			msg.Write(amount); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 购买天然石升级物品
		public void UpgradePickUpItem(string itemID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)33518); 
			msg.Write(itemID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 购买心
		public void BuyHeart()
		{
			var msg = CreateMessage();
			msg.Write((ushort)7201); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 购买心容器
		public void BuyHeartContainer()
		{
			var msg = CreateMessage();
			msg.Write((ushort)56601); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 用心充值能量槽
		public void UseHeart(int amount)
		{
			var msg = CreateMessage();
			msg.Write((ushort)43525); 
			msg.Write(amount); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 向其他玩家发送心
		public void SendHeart(string uid)
		{
			var msg = CreateMessage();
			msg.Write((ushort)40226); 
			msg.Write(uid); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 获取恢复一颗心还剩的时间
		public void GetHeartRefillCountdown()
		{
			var msg = CreateMessage();
			msg.Write((ushort)57625); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 出售道具
		public void SellItem(ItemType itemType, string itemID, int amount)
		{
			var msg = CreateMessage();
			msg.Write((ushort)45397); 
			// Enum values travel as their int value, so renumbering ItemType members changes what
			// the server receives. The layout is the 16-bit id, the 32-bit type, the
			// length-prefixed item id, then the 32-bit amount.
			msg.Write((int)itemType); 
			msg.Write(itemID); 
			msg.Write(amount); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 提升道具等级
		public void UpgradeItemLevel(ItemType itemType, string itemID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)6257); 
			msg.Write((int)itemType); 
			msg.Write(itemID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 升星
		public void UpgradeItemStarLevel(ItemType itemType, string itemID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)16870); 
			msg.Write((int)itemType); 
			msg.Write(itemID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 飞船升星
		public void UpgradeMechaStarLevel(string itemID, bool isFinalUpgrade)
		{
			var msg = CreateMessage();
			msg.Write((ushort)35255); 
			msg.Write(itemID); 
			// Lidgren writes a bool as a single bit, so the message is not padded to a byte
			// boundary after this field. The reader must take exactly one bit here.
			msg.Write(isFinalUpgrade); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}

		// 符文升级
		public void UpgradeRunesItem(string id, bool finalUpgrade)
		{
			var msg = CreateMessage();
			msg.Write((ushort)14793);
			msg.Write(id);
			// Same id-string-then-flag order as UpgradeMechaStarLevel, under a different request
			// id.
			msg.Write(finalUpgrade);
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}

		// 购买道具
		public void BuyItem(ItemType itemType, string itemID, int payment)
		{
			var msg = CreateMessage();
			// Worked layout: 16-bit id, 32-bit item type, length-prefixed item id, then the 32-bit
			// payment. That is 16 + 32 + 32 = 80 bits plus the string.
			msg.Write((ushort)20552); 
			msg.Write((int)itemType); 
			msg.Write(itemID); 
			msg.Write(payment); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 选择角色
		public void SelectCharacter(string itemID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)18888); 
			msg.Write(itemID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 选择宠物
		public void SelectPet(string itemID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)35199); 
			msg.Write(itemID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 喂养宠物
		public void UpgradePetLevel(string itemID, PetFoodMessage message)
		{
			var msg = CreateMessage();
			msg.Write((ushort)16134); 
			msg.Write(itemID); 
			// The food message is appended as one object after the item id. Its field layout is
			// left to WriteObject, so the server must decode it the same way.
			msg.WriteObject(message); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 选择装备
		public void SelectEquipment(string itemID, MechaSlot slot)
		{
			var msg = CreateMessage();
			msg.Write((ushort)47452); 
			msg.Write(itemID); 
			// The slot follows the item id as its int value, so the order is string first, then a
			// 32-bit slot.
			msg.Write((int)slot); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 选择座驾
		public void SelectMecha(string id)
		{
			var msg = CreateMessage();
			msg.Write((ushort)47187); 
			msg.Write(id); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 拆解道具
		public void ExchangeItem(ItemType itemType, string itemID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)9985); 
			msg.Write((int)itemType); 
			msg.Write(itemID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 开启礼盒
		public void OpenGachabox( GachaboxType gachaboxType)
		{
			var msg = CreateMessage();
			msg.Write((ushort)40070); 
			// This and OpenSequenceGachaBox send the same payload, one int box type. Only the
			// request id differs between them.
			msg.Write((int)gachaboxType); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 连续抽卡
		public void OpenSequenceGachaBox(GachaboxType gachaboxType)
		{
			var msg = CreateMessage();
			msg.Write((ushort)180); 
			msg.Write((int)gachaboxType); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 免费礼盒剩余时间
		public void GetFreeGachaboxCountdown(GachaboxType gachaboxType)
		{
			var msg = CreateMessage();
			msg.Write((ushort)16992); 
			msg.Write((int)gachaboxType); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 领取每日任务
		public void ClaimDailyMission(int missionID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)1954); 
			msg.Write(missionID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 一键领取每日任务
		public void ClaimAllDailyMission()
		{
			var msg = CreateMessage();
			msg.Write((ushort)9459); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 领取逮捕令任务
		public void ClaimArrestMission(int missionID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)3922); 
			msg.Write(missionID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 领取星球图鉴任务
		public void ClaimStarMission(int missionID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)4373); 
			msg.Write(missionID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 领取限时活动任务
		public void ClaimActivityMission(int missionID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)11093); 
			msg.Write(missionID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 领取vip奖励
		public void ClaimVipReward(int vipLevel)
		{
			var msg = CreateMessage();
			msg.Write((ushort)51363); 
			msg.Write(vipLevel); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 领取星级收集奖励
		public void ClaimLevelChapterStarTreasure(int treasureID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)44027); 
			msg.Write(treasureID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 开始进入关卡结算
		public void StartStoryLevel(int levelID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)3741); 
			msg.Write(levelID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 过关结算
		public void EndStoryLevel(StoryLevelEndMessage message)
		{
			var msg = CreateMessage();
			msg.Write((ushort)35854); 
			// The whole end-of-level result follows the id as one object, with no separate fields
			// written here.
			msg.WriteObject(message); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 扫荡三星通过的关卡
		public void CrushStoryLevel(int levelID, int count)
		{
			var msg = CreateMessage();
			msg.Write((ushort)17197); 
			msg.Write(levelID); 
			// Level id comes before count. Both are 32-bit ints, so a swapped order would still
			// parse and would silently mean something else.
			msg.Write(count); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 重置关卡挑战次数
		public void ResetLevelChallengeCount(int levelID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)3349); 
			msg.Write(levelID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 开始进入无尽关卡结算
		public void StartEndlessLevel()
		{
			var msg = CreateMessage();
			msg.Write((ushort)60859); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 无尽关卡结算
		public void EndEndlessLevel(EndlessLevelEndMessage message)
		{
			var msg = CreateMessage();
			msg.Write((ushort)31831); 
			// As with EndStoryLevel, the result object is the entire payload after the id.
			msg.WriteObject(message); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 领取每日奖励
		public void ClaimDailyReward()
		{
			var msg = CreateMessage();
			msg.Write((ushort)20124); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 复活
		public void ReviveCharacter()
		{
			var msg = CreateMessage();
			msg.Write((ushort)40746); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 请求排位升级时间
		public void GetLadderGroupUpState()
		{
			var msg = CreateMessage();
			msg.Write((ushort)8950); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 领取邮件奖励
		public void ClaimMailReward(int mailID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)11975); 
			msg.Write(mailID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 领取排位升级奖励
		public void ClaimLadderGroupUpReward()
		{
			var msg = CreateMessage();
			msg.Write((ushort)41855); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 抹除道具新获得标记
		public void RemoveItemNewFlag(ItemType itemType, string itemID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)42760); 
			msg.Write((int)itemType); 
			msg.Write(itemID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 向服务器设置弹窗判断条件
		public void Popup(PopupCondition condition, PackageCategoryFlag packageType, LevelStarNumber starNumber)
		{
			var msg = CreateMessage();
			msg.Write((ushort)47099); 
			// Three enums are written as three 32-bit ints in parameter order: condition, package
			// type, star number. The payload is 16 + 3 × 32 = 112 bits.
			msg.Write((int)condition); 
			msg.Write((int)packageType); 
			msg.Write((int)starNumber); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 验证某弹窗类型是否应被设置为false
		public void VerifyPopupItem(PackageCategoryFlag popUpItem)
		{
			var msg = CreateMessage();
			msg.Write((ushort)49560); 
			msg.Write((int)popUpItem); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 领取礼包商店商品奖励
		public void ClaimPackageShopItem(int id)
		{
			var msg = CreateMessage();
			msg.Write((ushort)22732); 
			msg.Write(id); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 开启瞬时礼盒计时
		public void StartTimeGachaboxCountdown(int itemID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)63771); 
			msg.Write(itemID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 查询瞬时免费礼盒倒计时
		public void GetFreeSlotGachaboxCountDown(int itemID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)36839); 
			msg.Write(itemID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 查询瞬时非免费礼盒倒计时
		public void GetNormalSlotGachaboxCountDown(int itemID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)26637); 
			msg.Write(itemID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 领取瞬时礼盒
		public void ClaimTimeGachabox(int itemID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)39836); 
			msg.Write(itemID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}

		// 支付使礼盒变为等待状态
		public void PayTimeGachabox(int itemID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)23224);
			msg.Write(itemID);
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		// 解锁限时关卡
		public void UnlockLevelChapter(int chapterID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)23052); 
			msg.Write(chapterID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 购买失败，取消购买
		public void CancelBuyShopItem(int id)
		{
			var msg = CreateMessage();
			msg.Write((ushort)46755); 
			msg.Write(id); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 设置新手引导状态
		public void SetTutorialState(int state)
		{
			var msg = CreateMessage();
			// The tutorial state goes out as a signed 32-bit int; GetTutorialState sends no
			// payload and only asks for it.
			msg.Write((ushort)2376); 
			msg.Write(state); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 获取新手引导状态
		public void GetTutorialState()
		{
			var msg = CreateMessage();
			msg.Write((ushort)1607); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 设置触发式新手引导状态
		public void SetTriggerTutorialState(uint triggerState)
		{
			var msg = CreateMessage();
			msg.Write((ushort)42097); 
			// Written as an unsigned 32-bit value, unlike SetTutorialState, which writes a signed
			// int; the server must read the matching type.
			msg.Write(triggerState); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 获取触发式新手引导状态
		public void GetTriggerTutorialState()
		{
			var msg = CreateMessage();
			msg.Write((ushort)23438); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 客户端提供观看广告结束事件
		public void ViewAd(AdCategory category)
		{
			var msg = CreateMessage();
			msg.Write((ushort)21199); 
			// Only the ad category's int value is sent, with no other data about the view.
			msg.Write((int)category); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 礼物码兑现
		public void RedeemGift(string code)
		{
			var msg = CreateMessage();
			msg.Write((ushort)5964); 
			msg.Write(code); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		// 免费开始关卡
		public void FreeStartStoryLevel(int levelID)
		{
			var msg = CreateMessage();
			msg.Write((ushort)7787); 
			msg.Write(levelID); 
			SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
		}
		
		/// <summary>
		/// Each request gets a new message from the client. Lidgren refuses to send the same
		/// message object twice, so a message must not be kept and reused after SendMessage.
		/// </summary>
		public NetOutgoingMessage CreateMessage()
		{
			return client.CreateMessage();
		}

		/// <summary>
		/// Public, so callers can also send a message they built themselves. It returns the
		/// client's NetSendResult, which the request methods above do not inspect.
		/// </summary>
		public NetSendResult SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method)
		{
			// Encoding runs after all fields are written and before the send, so the codec sees
			// the complete payload before the client takes the message.
			messageEncoder.EncodeMessage(msg);
			// The delivery method is passed straight through. Every request above uses
			// ReliableOrdered, which resends lost messages and delivers them in send order on the
			// default channel.
			return client.SendMessage(msg, method);
		}
	}
}
