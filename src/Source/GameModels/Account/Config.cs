/*
 * Gathers fixed game-wide values as constants: item and heart limits, heart refill time, revive
 * costs and counts, gacha box counts, mail capacity, daily reward days and a default avatar icon
 * name. All members are compile-time constants except HeartRefillTime, which is a static readonly
 * TimeSpan.
 */
using System;
using Gravity.IxvoVia;

namespace Gravity.IxvoVia
{
    public static class Config
    {
        /// <summary>
        /// Upper bound Inventory.AddPowerUpItem clamps each power-up count to; for example a count
        /// already at 9999 stays at 9999 after another add.
        /// </summary>
        public const int MaxItemCount = 9999;

        /// How many times player can buy hearts each day.
        public const int MaxDailyHeartContainerBuyCount = 10;

        public const int MaxHeartCapacity = 99;

        /// It takes this time to refill one heart.
        public static readonly TimeSpan HeartRefillTime = TimeSpan.FromMinutes(6);

        public const int ReviveCostCNY = 2;
        public const int FreeReviveLevel = 2;
        public const int StoryLevelReviveMaxCount = 30000;

        public const int SequenceGachaBoxCount = 10;

        public const int UnlockCrushStoryLevel = 8;

        public const string defaultIcon = "icon_Character_Avatar_1";

        public const int LadderGroupRankEnd = 49;

        public const int MaxMailCapacity = 30;

        public const int DefaultHeartBuyCount = 3;

        public const int MaxDailyRewardDays = 7;
        public const int MaxEndlessGachabox = 4;
        public const int MaxOpenGachaboxAmount = 1;
        public const int EndlessUseHesrt = 30;

        public const float BackButtonAdsP = 0.5f;
    }
}
