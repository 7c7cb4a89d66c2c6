/*
 * Containers that give each table its top-level shape. Each one holds only public lists or
 * dictionaries of row types and has no logic, so any lookup, ordering or check on the rows happens
 * in the code that reads them.
 */
using System.Collections.Generic;

namespace Gravity.IxvoVia
{
    // The tables that DataPreloadTask preloads as JSON TextAssets and GameDataSet takes
    // from DataManager.Load<T>("Common/…" or "Client/…").

    //Common/MechaItemData
    public class MechaItemContainer
    {
        public List<MechaItemData> MechaItems;
    }

    //Common/TimeGachaboxData
    public class TimeGachaboxContainer
    {
        public List<TimeGachaboxConfig> TimeGachaboxConfig;
    }

    //Common/GachaboxData
    public class GachaboxContainer
    {
        public List<GachaboxConfig> Configs;
    }

    //Common/MissionData
    public class MissionContainer
    {
        public List<StarMissionData> StarMissions;
    }

    //Common/FeatureUnlockData
    public class FeatureUnlockContainer
    {
        public List<FeatureUnlockMissionData> UnlockMissions;
    }

    //Common/SkillItemData
    public class SkillItemContainer
    {
        public List<PassivitySkillItemData> PassivitySkillItems;
    }

    //Common/AdvertisementData
    public class AdvertisementContainer
    {
        /// <summary>
        /// Ad-removal offers and advertisement entries sit in two separate lists of different
        /// types, so each is read on its own.
        /// </summary>
        public List<RemoveAdsItem> RemoveAdsItems;
        public List<AdvertisementItem> AdvertisementItems;
    }

    //Client/HintTextItemData
    public class HintTextItemContainer
    {
        /// <summary>
        /// Generic hints are keyed by string. The dictionaries below key the same HintTextItemData
        /// type by a result enum, so a result value finds its message with one lookup.
        /// </summary>
        public Dictionary<string, HintTextItemData> HintTextItems;
        public Dictionary<InventoryResult, HintTextItemData> InventoryResultHintItems;
        public Dictionary<PurchaseResult, HintTextItemData> PurchaseResultHintItems;
        public Dictionary<DailyRewardResult, HintTextItemData> DailyRewardResultHintItems;
        public Dictionary<GachaboxResult, HintTextItemData> GachaboxResultHintItems;
        public Dictionary<HeartResult, HintTextItemData> HeartResultHintItems;
        public Dictionary<SelectionResult, HintTextItemData> SelectionResultHintItems;
        public Dictionary<MissionResult, HintTextItemData> MissionResultHintItems;
        public Dictionary<LevelResult, HintTextItemData> LevelResultHintItems;
        public Dictionary<RankResult, HintTextItemData> RankResultHintItems;
        public Dictionary<AccountResult, HintTextItemData> AccountResultHintItems;
        /// <summary>
        /// This name lacks the "ResultHint" part the other result dictionaries carry; it is used as
        /// it stands.
        /// </summary>
        public Dictionary<FriendResult, HintTextItemData> FriendResultItems;
        /// <summary>
        /// Keyed by an enum from the Gravity.Platform namespace, so it is written with its full
        /// name.
        /// </summary>
        public Dictionary<Gravity.Platform.PlatformType, HintTextItemData> PlatformTypeItems;
    }

    //Client/PlayerAvaterItemData
    public class PlayerAvaterItemContainer
    {
        public List<PlayerAvaterItemData> AvaterItems;
    }

    //Client/PlayerNameItemData: 随机名字由形容词+名词组成
    public class PlayerNameItemContainer
    {
        /// <summary>
        /// Single words reuse HintTextItemData; the adjectives and the nouns are kept as two
        /// separate lists.
        /// </summary>
        public List<HintTextItemData> AdjectiveItems;
        public List<HintTextItemData> NounItems;
    }
}
