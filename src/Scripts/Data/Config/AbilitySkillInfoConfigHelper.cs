/*
 * Builds a shared index of the ability skill info rows, keyed by SkillType, and answers lookups
 * from it. The first read of Instance creates the object and runs Init. If ConfigLoader.Config is
 * still null at that moment, the index stays empty for good, because Init never runs again.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class AbilitySkillInfoConfigHelper
{
    public static AbilitySkillInfoConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AbilitySkillInfoConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static AbilitySkillInfoConfigHelper instance;

    private Dictionary<string, AbilitySkillInfoDefine> dic = new Dictionary<string, AbilitySkillInfoDefine>();

    private AbilitySkillInfoConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        AbilitySkillInfoFile confiItem = ConfigLoader.Config.AbilitySkillInfo;
        foreach (var item in confiItem.Property)
        {
            // A repeated SkillType keeps its first row and later rows are skipped.
            if (!dic.ContainsKey(item.SkillType))
                dic.Add(item.SkillType, item);
        }
    }

    public AbilitySkillInfoFile GetAbilitySkillData()
    {
        if (ConfigLoader.Config == null) return null;

        // Reads the table from the current config on every call rather than from the index.
        AbilitySkillInfoFile confiItem = ConfigLoader.Config.AbilitySkillInfo;
        return confiItem;
    }

    public AbilitySkillInfoDefine Get(string id)
    {
        AbilitySkillInfoDefine lists;
        // A missing SkillType gives null rather than an exception.
        if (dic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
