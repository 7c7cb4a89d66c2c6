/*
 * Indexes actor rows by numeric ID, filling the index from ConfigLoader.Config on the first read
 * of Instance. It offers two lookups. The uint overload uses the index. The string overload scans
 * the config list by ItemID, so it sees the table as it is now, not as it was when indexed.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class ActorConfigHelper
{
    public static ActorConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ActorConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static ActorConfigHelper instance;

    private Dictionary<uint, ActorDefine> testDic = new Dictionary<uint, ActorDefine>();

    private ActorConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        ActorFile confiItem = ConfigLoader.Config.Actor;
        foreach (var item in confiItem.Property)
        {
            // Only the first row for each ID is indexed; duplicates are ignored.
            if (!testDic.ContainsKey(item.ID))
                testDic.Add(item.ID, item);
        }
    }

    public ActorFile GetActor()
    {
        if (ConfigLoader.Config == null) return null;

        return ConfigLoader.Config.Actor;
    }

    public ActorDefine Get(uint id)
    {
        ActorDefine lists;
        if (testDic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }

    public ActorDefine Get(string ItemID)
    {
        ActorFile items = GetActor();
        // Linear scan in table order that returns the first row whose ItemID equals the argument,
        // or null when none does.
        for (int i = 0; i < items.Property.Count; i++)
        {
            if (items.Property[i].ItemID == ItemID)
                return items.Property[i];
        }

        return null;
    }
}
