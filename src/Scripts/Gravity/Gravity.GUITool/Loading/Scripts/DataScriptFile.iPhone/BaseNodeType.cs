/*
 * Kinds of UI list node, such as mission, reward, lottery, rune and mail items, with None as zero.
 */
using UnityEngine;

public enum BaseNodeType
{
	None,
	DailyMissionItem,
	ActivityScoreItem,
	AchievementMissionItem,
	DailyRewardItem,
	VIPDailyReward,
	ImprintUpgrade,
	TimeGachaboxItem,
	LadderMission,
	StoryLevelTreasureA,
	StoryLevelTreasureB,
	StoryLevelTreasureC,
	AdvancePetLottery,
	NormalPetLottery,
	EvolutionItem,
	RuneItem,
	MailItem ,
}
