/*
 * Indexes level challenge rows by uint ID once, on the first read of Instance, and returns rows by
 * ID from that index. The full table is read from ConfigLoader.Config on request.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class LevelChallengeConfigHelper
{
    public static LevelChallengeConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelChallengeConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static LevelChallengeConfigHelper instance;
    private Dictionary<uint, LevelChallengeDefine> dic = new Dictionary<uint, LevelChallengeDefine>();

    private LevelChallengeConfigHelper() { }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        LevelChallengeFile confiItem = ConfigLoader.Config.LevelChallenge;
        foreach (var item in confiItem.Property)
        {
            // The first row for an ID wins; duplicates are skipped.
            if (!dic.ContainsKey(item.ID))
                dic.Add(item.ID, item);
        }
    }

    public LevelChallengeFile GetLevelChallengeData()
    {
        if (ConfigLoader.Config == null) return null;

        // Bypasses the index and reads the table from the current config.
        LevelChallengeFile confiItem = ConfigLoader.Config.LevelChallenge;
        return confiItem;
    }

    public LevelChallengeDefine Get(uint id)
    {
        LevelChallengeDefine lists;
        // An ID with no challenge row returns null.
        if (dic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
