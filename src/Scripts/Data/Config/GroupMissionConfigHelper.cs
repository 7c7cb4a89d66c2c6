/*
 * Builds a string-keyed index of group mission rows the first time Instance is read and returns
 * single rows from it. If ConfigLoader.Config is null then, Get always returns null afterwards,
 * while GetGroupMissionData can still succeed later.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class GroupMissionConfigHelper
{
    public static GroupMissionConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GroupMissionConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static GroupMissionConfigHelper instance;

    private Dictionary<string, GroupMissionDefine> dic = new Dictionary<string, GroupMissionDefine>();

    private GroupMissionConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        GroupMissionFile confiItem = ConfigLoader.Config.GroupMission;
        foreach (var item in confiItem.Property)
        {
            // Keeps the first row for each ID.
            if (!dic.ContainsKey(item.ID))
                dic.Add(item.ID, item);
        }
    }

    public GroupMissionFile GetGroupMissionData()
    {
        if (ConfigLoader.Config == null) return null;

        // Goes straight to the live config rather than the index.
        GroupMissionFile confiItem = ConfigLoader.Config.GroupMission;
        return confiItem;
    }

    public GroupMissionDefine Get(string id)
    {
        GroupMissionDefine lists;
        // Missing IDs produce null.
        if (dic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
