/*
 * Indexes group reward rows by string ID once, when Instance is first read, and resolves rows by
 * ID. The full reward table is fetched from the live config on request.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class GroupRewardConfigHelper
{
    public static GroupRewardConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GroupRewardConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static GroupRewardConfigHelper instance;

    private Dictionary<string, GroupRewardDefine> dic = new Dictionary<string, GroupRewardDefine>();

    private GroupRewardConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        GroupRewardFile confiItem = ConfigLoader.Config.GroupReward;
        foreach (var item in confiItem.Property)
        {
            // When an ID repeats, the earlier row stays and the later one is ignored.
            if (!dic.ContainsKey(item.ID))
                dic.Add(item.ID, item);
        }
    }

    public GroupRewardFile GetGroupRewardData()
    {
        if (ConfigLoader.Config == null) return null;

        // Not cached; reads ConfigLoader.Config each time.
        GroupRewardFile confiItem = ConfigLoader.Config.GroupReward;
        return confiItem;
    }

    public GroupRewardDefine Get(string id)
    {
        GroupRewardDefine lists;
        // Null for IDs with no reward row.
        if (dic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
