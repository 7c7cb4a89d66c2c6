/*
 * Indexes chapter star rows by integer ID the first time Instance is read, then serves single-row
 * lookups from that index. If ConfigLoader.Config is null at that point, the index stays empty,
 * because Init is never called again.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class LevelChapterStarConfigHelper
{
    public static LevelChapterStarConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelChapterStarConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static LevelChapterStarConfigHelper instance;

    private Dictionary<int, LevelChapterStarDefine> dic = new Dictionary<int, LevelChapterStarDefine>();

    private LevelChapterStarConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        LevelChapterStarFile confiItem = ConfigLoader.Config.LevelChapterStar;
        foreach (var item in confiItem.Property)
        {
            // Only the earliest row for each ID is indexed.
            if (!dic.ContainsKey(item.ID))
                dic.Add(item.ID, item);
        }
    }

    public LevelChapterStarFile GetLevelChapterStarData()
    {
        if (ConfigLoader.Config == null) return null;

        // Each call reads the table from the live config, not from the index.
        LevelChapterStarFile confiItem = ConfigLoader.Config.LevelChapterStar;
        return confiItem;
    }

    public LevelChapterStarDefine Get(int id)
    {
        LevelChapterStarDefine lists;
        // Returns null for an unknown ID.
        if (dic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
