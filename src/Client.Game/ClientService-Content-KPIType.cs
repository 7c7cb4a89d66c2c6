using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// Success-style codes are absent here. Members up to DailyDiamonDrawTimes take positional
    /// values 0 to 151, and the explicit values below resume at 152, so the two ranges join with no
    /// gap.
    /// </summary>
    [IgnoreEnumValidation]
    public enum KPIType
	{
		/// <summary>
		/// BuyRubleCount is 0, so default(KPIType) is BuyRubleCount, not None.
		/// </summary>
		BuyRubleCount, // 充值/兑换钻石数量（单次）
		LevelStarCount, // 某关卡获得星星数量（大于）
		AcclerationZoneTimes, // 通过加速区数目（单次）
		AddMopUpLimit, // 某日扫荡次数
		AnyPetUpgradeCount, // 宝宝强化(强化X次)
		AnyPetUpgradeTo, // 宝宝强化(强化到X级)
		AnyRoleUpgradeCount, // 角色强化(强化X次)
		AnyRoleUpgradeTo, // 角色强化(强化到X级)
		AnyRoleUpStarCount, // 宝宝升星(升X次)
		AnyRoleUpStarTo, // 宝宝升星(升到X星)
		AutoBrokenCrate, // 无人机撞击命令点(推进器状态,可累计)
		BeyondEndlessBestScore, // 超越排行榜第N名的无尽最高分记录(0代表玩家排名,价值为播出者该记录起始名次,值为被超越者本次值)
		BoostBrokenCrate, // 推进器状态撞击命令点数(该状态可累计)
		BoostBrokenObstacle, // 推进器状态撞碎障碍物个数(该状态可累计)
		BoostDistance, // 推进器状态下推进的距离(该状态可累计)
		BoostDuration, // 推进器状态下持续时间(该状态可累计)
		BoostKillEnemy, // 推进器状态下击败敌人个数（该状态可累计）
		BuyRubleTime, // 充值/兑换钻石（单次）
		BrokenCrate, // 撞击命令点数量
		BrokenObstacle, // 撞碎障碍物个数
		BumperTimes, // 达到蹦床次数
		BuyAnyShopConsumeProp, // 在商店任意购买道具
		BuyStaminaOnce, // 宝箱（购买体力，单次）
		BuyHeartCount, // 宝箱（购买体力，累计次数）
		Coin, // 累计金币数
		CoinFeverTime, // 狂热时间内获得的金币数量
		CollectCoin, // 金币拾取个数
		CollectRunes, // 符文宝箱拾取数量
		ComboNumber, // 达到连击数
		Distance, // 冒险中奔跑的距离
		DogFood, // 宝宝宝箱(铖氪材料数量-可被选择为目标)
		DoneAchievementTaskCount, // 完成功能任务次数
		DoneEndlessLevelCount, // 完成无尽冒险次数
		DoneSomeOneStoryLevel, // 通关某个故事关（可重复通关）
		DoneStoryLevelCount, // 完成关卡次数（单次）
		DoneThreeStarCount, // 完成某次三关数量
		EndlessGetScore, // 无尽冒险收集分数
		EndlessGetDiamond, // 无尽收集钻石
		EnterFeverTimes, // 达到狂热时间的次数
		EquipOneEquipment, // 装备一件装备
		FriendCountTo, // 某个时间段拥有好友数
		GetEquipmentCount, // 获得装备（单次）
		GetFriendGiveStaminaCount, // 赠送体力
		GetFriendRewardCount, // 邀请奖励
		GetPetFragmentCount, // 获得宝宝碎片
		GetRoleCount, // 获得角色（单次）
		GetRoleUpStarFragment, // 角色升星碎片
		GetSomeCountCoinInEndless, // 无尽模式收集分数
		GiveFriendStaminaCount, // 被赠送体力
		GoalZone, // 通过终点区
		GoToShopBuyAnyItem, // 打开商店
		InviteFriendSuccessCount, // 好友邀请
		JumpOverObstacle, // 跳过障碍物个数
		KillBossEnemy, // 击败营地式敌人个数
		KillDefender, // 击败防御型敌人个数
		KillRushEnemy_S, // 击败冲撞型敌人个数
		KillEliteEnemy, // 击败精英敌人数量
		KillEnemy, // 击败敌人个数
		KillFlyingEnemy, // 击败飞行型敌人个数
		KillNavagationEnemy, // 击败空导型敌人个数
		KillNormalEnemy, // 击败普通敌人个数
		LotteryOneEquipment, // 制作一次装备
		LotteryOnePet, // 孵蛋(孵一次)
		MagnetDuration, // 磁铁道具持续时间
		/// <summary>
		/// None is 64, not 0. Testing "unset" against None only works if the field was explicitly
		/// assigned.
		/// </summary>
		None,
		OpenAdvancedLottery, // 高级宝箱
		OpenAnyLottery, // 宝箱打开次数
		OpenMiddleLottery, // 中级宝箱
		OpenNormalLottery, // 简易宝箱
		PerfectCollection, // 完美收集击败度
		PerfectComboKillEnemy, // 完美连击击败敌人个数
		PerfectKillEnemy, // 完美击败敌人个数
		PlayerLevelTo, // 玩家等级达到
		PlayerCoinCount, // 玩家金币持有数
		Score, // 分数
		ScoreFeverTime, // 狂热时间内获得分数
		ShiledDuration, // 盾牌道具持续时间
		SideOverObstacle, // 侧滑跳过障碍物个数
		StoryLevelTo, // 冒险关卡数
		TimeTicks, // 冒险持续奔跑时间
		UseMagnetEffect, // 使用磁铁道具
		UseReviveEffect, // 使用复活道具
		UseShieldEffect, // 使用盾牌道具
		Activity, // 进入/参与活动
		RemoteKillDefender, // 遥控击败防御型敌人个数
		RemoteKillNormalEnemy, // 遥控击败普通敌人个数
		AccumulativeBoostBrokenCrate, // 推进器状态下撞击命令点数量(可累计)
		AccumulativeBoostBrokenObstacle, // 推进器状态下撞碎障碍物个数(可累计)
		AccumulativeBoostDistance, // 推进器状态下移动距离(可累计)
		AccumulativeBoostDuration, // 推进器状态下持续时间(可累计)
		AccumulativeBoostKillEnemy, // 推进器状态下击败敌人个数(可累计)
		AccumulativeBrokenCrate, // 撞击的命令点数量（累计）
		AccumulativeBrokenObstacle, // 撞碎障碍物个数(可累计)
		AccumulativeBumperTimes, // 触发蹦床个数（累计）
		AccumulativeCoin, // 累计金币数
		AccumulativeCoinFeverTime, // 狂热时间内获得的金币数
		AccumulativeCollectBigCoin, // 收集大金币数
		AccumulativeCollectCoin, // 金币拾取个数
		AccumulativeCollectCoinMagnet, // 磁铁状态下金币拾取个数
		AccumulativeCollectEffect, // 特殊效果物件拾取个数
		AccumulativeCollectGoldCoin, // 收集金币数
		AccumulativeCollectScore, // 收集分数
		AccumulativeCollectScoreFeverTime, // 狂热时间内收集分数
		AccumulativeCollectScoreMagnet, // 磁铁状态下收集分数
		AccumulativeCollectTreasure, // 宝箱拾取个数
		AccumulativeComboNumber, // 达到连击数
		AccumulativeDistance, // 冒险中奔跑的距离
		AccumulativeEnterFeverTimes, // 达到狂热时间（累计）
		AccumulativeGiantBrokenCrate, // 巨人（巨大化）状态下；撞击命令点数量（累计）
		AccumulativeGiantBrokenObstacle, // 巨人状态下撞碎障碍物个数（累计）
		AccumulativeGiantKillEnemy, // 巨人状态下击败敌人个数（累计）
		AccumulativeGlideGroundTimes, // 滑铲通过地面障碍（累计）
		AccumulativeJumpOverObstacle, // 跳过障碍物个数(可累计)
		AccumulativeKillBossEnemy, // 击败营地式敌人个数（累计）
		AccumulativeKillDefender, // 击败防御型敌人个数（累计）
		AccumulativeKillEliteEnemy, // 击败精英敌人数量（累计）
		AccumulativeKillEnemy, // 击败敌人个数(可累计)
		AccumulativeKillFlyingEnemy, // 击败飞行型敌人个数（累计）
		AccumulativeKillNavagationEnemy, // 击败空导型敌人个数（累计）
		AccumulativeKillNormalEnemy, // 击败普通敌人个数（累计）
		AccumulativeRemoteKillDefender, // 遥控击败防御型敌人个数（累计）
		AccumulativeRemoteKillNormalEnemy, // 遥控击败普通敌人个数（累计）
		AccumulativePerfectCollection, // 完美收集击败度（累计）
		AccumulativePerfectComboKillEnemy, // 无伤连击情况下击败敌人个数（累计）
		AccumulativePerfectKillEnemy, // 无伤击败敌人个数(可累计)
		AccumulativeScore, // 冒险收集分数（累计）
		AccumulativeScoreFeverTime, // 狂热时间内收集分数（累计）
		AccumulativeShiledDuration, // 护盾时间（累计）
		AccumulativeSideOverObstacle, // 滑铲跳过障碍物个数（累计）
		AccumulativeTimeTicks, // 冒险持续奔跑时间
		AccumulativeUseGaintEffect, // 使用巨人效果（累计）
		AccumulativeUseMagnetEffect, // 使用磁铁效果（累计）
		AccumulativeUseReviveEffect, // 使用复活道具
		AccumulativeUseShieldEffect, // 使用护盾效果（累计）
		AccumulativeUseSpringEffect, // 使用弹簧效果（累计）
		AccumulativeWallRunTimes, // 奔跑下墙（累计）
		DoneAnyMissionCount, // 完成N个任意任务
		DoneStoryLineMissionCount, // 完成N个主线任务
		DoneDailyMissionCount, // 完成N个日常任务
		GetPetCount, // 抽取宝宝（N次）
		GetSGradePetCount, // 抽取S级宝宝次数
		FragmentExchangePetCount, // 兑换宝宝数量
		EquipOnePet, // 装备宝宝（N次）
		BuySomeShopPackage, // 任意购买N个商店礼包
		ReachEndlessRank, // 进入无尽排行榜数
		BeyondEndlessRankCount, // 超越排行榜第N名的无尽最高分记录（0表示玩家自己的排名）
		UseSkillTimes,// 使用技能
		AccumulativeUseSkillTimes,// 使用技能 
		BuyBoostPowerUpItemCount, //购买加速道具的数量
		OpenEndlessGachaboxCount, //无尽宝箱的开启数量
		ChangeUserNameCount,	// 修改用户名次数总计
		DailyDiamonDrawTimes,	//钻石抽奖的次数

		/// <summary>
		/// 152 is one past DailyDiamonDrawTimes (151), so this block continues the sequence rather
		/// than jumping.
		/// </summary>
		UpgradeMetalLevel = 152,
		UpgradeWoodLevel  = 153,
		UpgradeWaterLevel = 154,
		UpgradeFireLevel  = 155,
		UpgradeSoilLevel  = 156,
		UpgradeLightLevel = 157,

		/// <summary>
		/// The explicit values from here to BuyPackageCount run contiguously, from 158 to 169.
		/// </summary>
		AnyMechaUpgradeLevelTo = 158,
		AnyMechaUpgradeLevelCount = 159,

		AnyMechaEvolveTo = 160,
		AnyMechaEvolveCount = 161,
		
		AnyMechaRunesCount = 162,
		AnyMechaRunesTo = 163,

		GetMetalImprint = 164,
		GetWoodImprint = 165,
		GetWaterImprint = 166,
		GetFireImprint = 167,
		GetSoilImprint = 168,

		BuyPackageCount = 169,
		/// <summary>
		/// DiscardWeapon has no explicit value, so it takes 170, one past BuyPackageCount.
		/// </summary>
		DiscardWeapon,
	}
}
