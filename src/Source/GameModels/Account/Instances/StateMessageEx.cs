/*
 * Holds five flagged scalar values and ten dictionaries of level, mission, gachabox and ad states,
 * and writes them to a NetBuffer as a change set. Serialize first writes the dirty-flags byte and
 * only the scalars whose bits are set, then clears the flags. It then writes each dictionary as a
 * delta against a private readonly snapshot of the last send. The dictionary properties and
 * Serialize are declared new and hide the base members, so code must hold a StateMessageEx
 * reference to reach them.
 */
using System.Collections.Generic;
using Lidgren.Network;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// The server side of StateMessage (what State keeps): the same values, with plain dictionaries that
    /// State may replace. Serialize writes StateMessage's wire form, so the client's StateMessage.Deserialize
    /// reads it: the changed values, then each dictionary's change since the last push.
    /// </summary>
    public class StateMessageEx : StateMessage
    {
        /// <summary>
        /// Every dictionary starts empty. A replacement assigned later is still diffed against its
        /// snapshot, which assigning a replacement never resets.
        /// </summary>
        public StateMessageEx()
        {
            LevelChapterStates = new Dictionary<int, LevelChapterState>();
            LevelStates = new Dictionary<int, LevelState>();
            DailyMissions = new Dictionary<int, MissionMessage>();
            AchievementMissions = new Dictionary<int, LevelMissionMessage>();
            VipMissions = new Dictionary<int, MissionMessage>();
            StarMissions = new Dictionary<int, MissionMessage>();
            ActivityMissions = new Dictionary<int, MissionMessage>();
            GachaboxSlotStates = new Dictionary<int, GachaboxSlotState>();
            TutorialMissions = new Dictionary<int, MissionMessage>();
            AdItemStates = new Dictionary<string, AdvertisementItemState>();
        }

        public new Dictionary<int, LevelChapterState> LevelChapterStates { get; set; }

        public new Dictionary<int, LevelState> LevelStates { get; set; }

        public new Dictionary<int, MissionMessage> DailyMissions { get; set; }

        public new Dictionary<int, LevelMissionMessage> AchievementMissions { get; set; }

        public new Dictionary<int, MissionMessage> VipMissions { get; set; }

        public new Dictionary<int, MissionMessage> StarMissions { get; set; }

        public new Dictionary<int, MissionMessage> ActivityMissions { get; set; }

        public new Dictionary<int, GachaboxSlotState> GachaboxSlotStates { get; set; }

        public new Dictionary<int, MissionMessage> TutorialMissions { get; set; }

        public new Dictionary<string, AdvertisementItemState> AdItemStates { get; set; }

        // the keys and instances sent by the last Serialize
        private readonly Dictionary<int, LevelChapterState> _levelChapterStates = new Dictionary<int, LevelChapterState>();
        private readonly Dictionary<int, LevelState> _levelStates = new Dictionary<int, LevelState>();
        private readonly Dictionary<int, MissionMessage> _dailyMissions = new Dictionary<int, MissionMessage>();
        private readonly Dictionary<int, LevelMissionMessage> _achievementMissions = new Dictionary<int, LevelMissionMessage>();
        private readonly Dictionary<int, MissionMessage> _vipMissions = new Dictionary<int, MissionMessage>();
        private readonly Dictionary<int, MissionMessage> _starMissions = new Dictionary<int, MissionMessage>();
        private readonly Dictionary<int, MissionMessage> _activityMissions = new Dictionary<int, MissionMessage>();
        private readonly Dictionary<int, GachaboxSlotState> _gachaboxSlotStates = new Dictionary<int, GachaboxSlotState>();
        private readonly Dictionary<int, MissionMessage> _tutorialMissions = new Dictionary<int, MissionMessage>();
        private readonly Dictionary<string, AdvertisementItemState> _adItemStates = new Dictionary<string, AdvertisementItemState>();

        /// <summary>
        /// Called through a StateMessage-typed reference, the base Serialize runs instead of this
        /// one.
        /// </summary>
        public new void Serialize(NetBuffer buffer)
        {
            // The cast keeps only the low eight bits, and five of them are tested here. For
            // example, dirtyFlags 21 (16 + 4 + 1) writes UnlockedLevelChapters, EnableQuickPay and
            // LevelStarAmount after the byte, in that bit order.
            buffer.Write((byte)dirtyFlags);
            if ((dirtyFlags & 1) != 0) buffer.Write(UnlockedLevelChapters);
            if ((dirtyFlags & 2) != 0) buffer.Write(UnlockedLevels);
            if ((dirtyFlags & 4) != 0) buffer.Write(EnableQuickPay);
            if ((dirtyFlags & 8) != 0) buffer.Write(EndlessLevelGachaboxCount);
            if ((dirtyFlags & 16) != 0) buffer.Write(LevelStarAmount);
            // The flags are cleared only after the scalars are written, so the next Serialize
            // sends only values flagged after this one.
            dirtyFlags = 0;

            // The ten deltas go out in this fixed order after the scalars; reordering or inserting
            // one changes the wire layout.
            buffer.WriteMessageDictionaryDelta(LevelChapterStates, _levelChapterStates);
            buffer.WriteMessageDictionaryDelta(LevelStates, _levelStates);
            buffer.WriteMessageDictionaryDelta(DailyMissions, _dailyMissions);
            buffer.WriteMessageDictionaryDelta(AchievementMissions, _achievementMissions);
            buffer.WriteMessageDictionaryDelta(VipMissions, _vipMissions);
            buffer.WriteMessageDictionaryDelta(StarMissions, _starMissions);
            buffer.WriteMessageDictionaryDelta(ActivityMissions, _activityMissions);
            buffer.WriteMessageDictionaryDelta(GachaboxSlotStates, _gachaboxSlotStates);
            buffer.WriteMessageDictionaryDelta(TutorialMissions, _tutorialMissions);
            buffer.WriteMessageDictionaryDelta(AdItemStates, _adItemStates);
        }
    }
}
