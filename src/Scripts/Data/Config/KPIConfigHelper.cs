/*
 * Builds a shared index of KPI rows keyed by KPIType the first time Instance is read. KPI
 * definitions are then fetched by that type. GetKPI returns the whole table from the live config.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class KPIConfigHelper
{
    public static KPIConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new KPIConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static KPIConfigHelper instance;

    private Dictionary<string, KPIDefine> dic = new Dictionary<string, KPIDefine>();

    private KPIConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null)
            return;

        KPIFile confiItem = ConfigLoader.Config.KPI;
        foreach (var item in confiItem.Property)
        {
            // Keyed by KPIType; a second row with the same type is never indexed.
            if (!dic.ContainsKey(item.KPIType))
                dic.Add(item.KPIType, item);
        }
    }

    public KPIFile GetKPI()
    {
        if (ConfigLoader.Config == null)
            return null;

        // Reads the current config on every call.
        KPIFile confiItem = ConfigLoader.Config.KPI;
        return confiItem;
    }

    public KPIDefine Get(string id)
    {
        KPIDefine lists;
        // Null when the KPIType was not indexed.
        if (dic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
