/*
 * Defines a timed gacha box: a config row, weighted entry rows, and TimeGachabox. TimeGachabox
 * turns a normal and a special entry list into cumulative weight ranges and picks an entry for a
 * number the caller supplies. Its constructor writes each entry's TotalWeight, so draws depend on
 * it; DrawItem then sends the number to the normal or the special list.
 */
using System;
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class TimeGachaboxConfig
    {
        [DisplayName("类型")]
        public TimeGachaboxType type;
        [DisplayName("是否启用倒计时")]
        public bool isCountDown;
        [DisplayName("开启时间")]
        public TimeSpan countDown;
        [DisplayName("开启单位时间(分钟)花费")]
        public FloatPayment unitPayment;
        [DisplayName("直接开启花费")]
        public Payment payment;
        [DisplayName("普通产出数量")]
        public int normalRandom;
        [DisplayName("特殊产出数量")]
        public int specialRandom;
    }

    public class TimeGachaboxEntry
    {
        [DisplayName("抽奖权重")]
        public int Weight;
        [DisplayName("奖励物品类型")]
        public ItemType ItemType;
        [DisplayName("奖励物品ID")]
        public string ItemID;
        [DisplayName("奖励物品数量")]
        public int Amount;
        /// <summary>
        /// Not read from the table; TimeGachabox's constructor sets it to the running sum of
        /// weights up to and including this entry.
        /// </summary>
        internal int TotalWeight;
    }

    public class TimeGachabox
    {
        private List<TimeGachaboxEntry> entryList;
        private int totalWeight;

        private TimeGachaboxConfig config;

        private List<TimeGachaboxEntry> specialEntryList;
        private int specialTotalWeight;

        public TimeGachabox(List<TimeGachaboxEntry> list, List<TimeGachaboxEntry> specialList, TimeGachaboxConfig config)
        {
            this.entryList = list;
            this.config = config;
            this.specialEntryList = specialList;

            // Weights 3, 5 and 2 give running totals 3, 8 and 10 and a totalWeight of 10; each
            // entry covers the numbers from the previous total up to its own total, exclusive.
            this.totalWeight = 0;
            foreach (var entry in this.entryList)
            {
                this.totalWeight += entry.Weight;
                entry.TotalWeight = this.totalWeight;
            }

            this.specialTotalWeight = 0;
            // Entries are written in place, so an entry object that is in both lists, or in two
            // boxes, keeps only the last running total written.
            foreach (var entry in this.specialEntryList)
            {
                this.specialTotalWeight += entry.Weight;
                entry.TotalWeight = this.specialTotalWeight;
            }
        }

        public List<TimeGachaboxEntry> EntryList
        {
            get { return this.entryList; }
        }

        public TimeGachaboxConfig Config
        {
            get { return this.config; }
        }

        public int TotalWeight
        {
            get { return this.totalWeight; }
        }

        public List<TimeGachaboxEntry> SpecialEntryList
        {
            get { return this.specialEntryList; }
        }

        public int SpecialTotalWeight
        {
            get { return this.specialTotalWeight; }
        }

        /// <summary>
        /// frequency is not generated here; for a pick in proportion to the weights, the caller
        /// supplies a uniform value in [0, TotalWeight) or [0, SpecialTotalWeight).
        /// </summary>
        public TimeGachaboxEntry DrawItem(int frequency, bool isSpecial)
        {
            if (isSpecial)
            {
                return DrawSpecialItem(frequency);
            }
            else
            {
                return DrawNormalItem(frequency);
            }
        }

        private TimeGachaboxEntry DrawNormalItem(int frequency)
        {
            foreach (var entry in this.entryList)
            {
                // The first entry whose running total exceeds frequency wins: with totals 3, 8 and
                // 10, a frequency of 3 gives the second entry, and any negative value gives the
                // first.
                if (frequency < entry.TotalWeight)
                {
                    return entry;
                }
            }
            // Reached when frequency is at least the total weight or the list is empty.
            return null;
        }

        private TimeGachaboxEntry DrawSpecialItem(int frequency)
        {
            foreach (var entry in this.specialEntryList)
            {
                if (frequency < entry.TotalWeight)
                {
                    return entry;
                }
            }
            return null;
        }
    }
}
