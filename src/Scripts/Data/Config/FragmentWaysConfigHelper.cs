/*
 * Indexes fragment-way rows by uint ID once, on the first read of Instance, and looks rows up from
 * that index. If the config is missing at that moment, the index remains empty for the rest of the
 * run.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class FragmentWaysConfigHelper
{
    public static FragmentWaysConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new FragmentWaysConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static FragmentWaysConfigHelper instance;

    private Dictionary<uint, FragmentWaysDefine> testDic = new Dictionary<uint, FragmentWaysDefine>();

    private FragmentWaysConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        FragmentWaysFile confiItem = ConfigLoader.Config.FragmentWays;
        foreach (var item in confiItem.Property)
        {
            // First row per ID wins; later duplicates are ignored.
            if (!testDic.ContainsKey(item.ID))
                testDic.Add(item.ID, item);
        }
    }

    public FragmentWaysFile GetFragmentWays()
    {
        if (ConfigLoader.Config == null) return null;

        // Whole table, read from the current config.
        return ConfigLoader.Config.FragmentWays;
    }

    public FragmentWaysDefine Get(uint id)
    {
        FragmentWaysDefine lists;
        // Returns null for an unknown ID.
        if (testDic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
