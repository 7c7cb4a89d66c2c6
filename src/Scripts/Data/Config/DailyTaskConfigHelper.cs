/*
 * Indexes daily task rows by ID on the first read of Instance and returns all rows of one task
 * category. The category is the task ID divided by 1,000,000.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class DailyTaskConfigHelper
{
    public static DailyTaskConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DailyTaskConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static DailyTaskConfigHelper instance;

    private Dictionary<uint, DailyTaskDefine> dic = new Dictionary<uint, DailyTaskDefine>();

    private DailyTaskConfigHelper()
    {
    }

    /// <summary>
    /// Each value equals the quotient of a task ID by 1,000,000, which Get compares against.
    /// </summary>
    public enum Type
    {
        DailyMissions = 1,
        ActivityMissions = 2,
    }
    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        DailyTaskFile confiItem = ConfigLoader.Config.DailyTask;
        foreach (var item in confiItem.Property)
        {
            // Duplicate IDs keep their first row.
            if (!dic.ContainsKey(item.ID))
                dic.Add(item.ID, item);
        }
    }

    public List<DailyTaskDefine> Get(Type type)
    {
        List<DailyTaskDefine> data = new List<DailyTaskDefine>();
        foreach (var item in dic)
        {
            // Integer division drops the lower six digits: ID 2000015 gives 2 (ActivityMissions)
            // and ID 1000003 gives 1 (DailyMissions). Results follow the dictionary's enumeration
            // order, and an empty list means no match.
            int ka = (int)item.Key / 1000000;
            if ((int)type == ka)
            {
                data.Add(item.Value);
            }
        }
        return data;
    }
}
