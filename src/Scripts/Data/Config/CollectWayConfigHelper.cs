/*
 * Keeps a shared index of collect-way rows keyed by their string ID. The index is built on the
 * first read of Instance. If ConfigLoader.Config is null then, every later Get returns null, since
 * Init is not retried.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class CollectWayConfigHelper
{
    public static CollectWayConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CollectWayConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static CollectWayConfigHelper instance;

    private Dictionary<string, CollectWayDefine> testDic = new Dictionary<string, CollectWayDefine>();

    private CollectWayConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        CollectWayFile confiItem = ConfigLoader.Config.CollectWay;
        foreach (var item in confiItem.Property)
        {
            // Later rows with an already indexed ID are dropped.
            if (!testDic.ContainsKey(item.ID))
                testDic.Add(item.ID, item);
        }
    }

    public CollectWayFile GetCollectWay()
    {
        if (ConfigLoader.Config == null) return null;

        // Returns the table from the config each time, bypassing the index.
        return ConfigLoader.Config.CollectWay;
    }

    public CollectWayDefine Get(string id)
    {
        CollectWayDefine lists;
        // Null for an ID that was never indexed.
        if (testDic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
