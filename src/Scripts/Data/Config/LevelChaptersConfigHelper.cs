/*
 * Indexes chapter rows by integer ID on the first read of Instance and fetches one chapter at a
 * time from that index. The whole chapter table is read from ConfigLoader.Config whenever
 * requested.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class LevelChaptersConfigHelper
{
    public static LevelChaptersConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelChaptersConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static LevelChaptersConfigHelper instance;

    private Dictionary<int, LevelChaptersDefine> dic = new Dictionary<int, LevelChaptersDefine>();

    private LevelChaptersConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        LevelChaptersFile confiItem = ConfigLoader.Config.LevelChapters;
        foreach (var item in confiItem.Property)
        {
            // A repeated ID keeps its first row; the rest are ignored.
            if (!dic.ContainsKey(item.ID))
                dic.Add(item.ID, item);
        }
    }

    public LevelChaptersFile GetLevelChaptersData()
    {
        if (ConfigLoader.Config == null) return null;

        // Reads the current config each time rather than the index.
        LevelChaptersFile confiItem = ConfigLoader.Config.LevelChapters;
        return confiItem;
    }

    public LevelChaptersDefine Get(int id)
    {
        LevelChaptersDefine lists;
        // Null when no chapter has this ID.
        if (dic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
