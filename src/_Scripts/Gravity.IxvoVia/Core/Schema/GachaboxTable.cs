/*
 * Gacha boxes drawn by weight. GachaboxConfig holds a box's prices, counts, free interval and
 * fixed reward. Gachabox takes a normal and a special entry list with that config. Its constructor
 * writes a running weight sum into each entry, and DrawItem maps a number the caller supplies onto
 * those sums.
 */
using System;
using System.Collections.Generic;

namespace Gravity.IxvoVia
{
    public class GachaboxConfig
    {
        public GachaboxType Type;
        public Payment OncePrice;
        public Payment MultiplePrice;
        public int MultipleCount;
        public int SpecialCount;
        public TimeSpan FreeInterval;
        public Reward FixedReward;
    }

    public class GachaboxEntry
    {
        public int Weight;
        public ItemType ItemType;
        public string ItemID;
        public int Amount;
        internal int TotalWeight;
    }

    public class Gachabox
    {
        private List<GachaboxEntry> entryList;
        private int totalWeight;

        private GachaboxConfig config;

        private List<GachaboxEntry> specialEntryList;
        private int specialTotalWeight;

        public Gachabox(List<GachaboxEntry> list, List<GachaboxEntry> specialList, GachaboxConfig config)
        {
            this.entryList = list;
            this.config = config;
            this.specialEntryList = specialList;

            this.totalWeight = 0;
            foreach (var entry in this.entryList)
            {
                this.totalWeight += entry.Weight;
                // Cumulative bound: weights 5, 3 and 2 store 5, 8 and 10. The entries themselves
                // are modified, so an entry shared by two lists or two boxes keeps only the last
                // sum written.
                entry.TotalWeight = this.totalWeight;
            }

            this.specialTotalWeight = 0;
            foreach (var entry in this.specialEntryList)
            {
                this.specialTotalWeight += entry.Weight;
                entry.TotalWeight = this.specialTotalWeight;
            }
        }

        public GachaboxConfig Config
        {
            get { return this.config; }
        }

        public int TotalWeight
        {
            get { return this.totalWeight; }
        }

        public int SpecialTotalWeight
        {
            get { return this.specialTotalWeight; }
        }

        /// <summary>
        /// The first entry whose cumulative bound exceeds frequency wins. With bounds 5, 8 and 10,
        /// values 0–4 give the first entry, 5–7 the second and 8–9 the third. Pass a number from 0
        /// up to TotalWeight, or SpecialTotalWeight when isSpecial is set.
        /// </summary>
        public GachaboxEntry DrawItem(int frequency, bool isSpecial)
        {
            List<GachaboxEntry> list = isSpecial ? this.specialEntryList : this.entryList;
            foreach (var entry in list)
            {
                if (frequency < entry.TotalWeight)
                {
                    return entry;
                }
            }
            // A frequency at or above the list's total weight, or an empty list, reaches this
            // line.
            return null;
        }
    }
}
