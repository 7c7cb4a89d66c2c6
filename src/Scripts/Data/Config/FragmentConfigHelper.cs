/*
 * Builds a string-keyed index of fragment rows the first time Instance is read and serves
 * single-row lookups from it. GetFragment hands back the whole table from the live config.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class FragmentConfigHelper
{
    public static FragmentConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new FragmentConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static FragmentConfigHelper instance;

    private Dictionary<string, FragmentDefine> testDic = new Dictionary<string, FragmentDefine>();

    private FragmentConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        FragmentFile confiItem = ConfigLoader.Config.Fragment;
        foreach (var item in confiItem.Property)
        {
            // Repeated IDs keep the first fragment row.
            if (!testDic.ContainsKey(item.ID))
                testDic.Add(item.ID, item);
        }
    }

    public FragmentFile GetFragment()
    {
        if (ConfigLoader.Config == null) return null;

        // Not cached: each call reads ConfigLoader.Config again.
        return ConfigLoader.Config.Fragment;
    }

    public FragmentDefine Get(string id)
    {
        FragmentDefine lists;
        // Null when no fragment has this ID.
        if (testDic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
