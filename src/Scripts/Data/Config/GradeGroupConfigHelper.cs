/*
 * Indexes grade group rows by their Group value on the first read of Instance and answers lookups
 * by that value. The whole table is read from ConfigLoader.Config on demand.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class GradeGroupConfigHelper
{
    public static GradeGroupConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GradeGroupConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static GradeGroupConfigHelper instance;

    private Dictionary<string, GradeGroupDefine> dic = new Dictionary<string, GradeGroupDefine>();

    private GradeGroupConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        GradeGroupFile confiItem = ConfigLoader.Config.GradeGroup;
        foreach (var item in confiItem.Property)
        {
            // Keyed by Group, so when several rows share a Group only the first is reachable
            // through Get.
            if (!dic.ContainsKey(item.Group))
                dic.Add(item.Group, item);
        }
    }

    public GradeGroupFile GetGradeGroupData()
    {
        if (ConfigLoader.Config == null) return null;

        // Reads the current config, so it still returns every row, including those shadowed in the
        // index.
        GradeGroupFile confiItem = ConfigLoader.Config.GradeGroup;
        return confiItem;
    }

    public GradeGroupDefine Get(string id)
    {
        GradeGroupDefine lists;
        // Returns null for an unknown group.
        if (dic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
