/*
 * Indexes actor skill level rows by numeric ID on the first read of Instance and answers three
 * queries: one row by ID, all rows for a skill ItemID, and the distinct skill ItemIDs. The ID
 * lookup and GetList go through the index. GetSkillIDList reads the config table directly.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class ActorSkillLevelConfigHelper
{
    public static ActorSkillLevelConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ActorSkillLevelConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static ActorSkillLevelConfigHelper instance;

    private Dictionary<uint, ActorSkillLevelDefine> testDic = new Dictionary<uint, ActorSkillLevelDefine>();

    private ActorSkillLevelConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        ActorSkillLevelFile confiItem = ConfigLoader.Config.ActorSkillLevel;
        foreach (var item in confiItem.Property)
        {
            if (!testDic.ContainsKey(item.ID))
                testDic.Add(item.ID, item);
        }
    }

    public ActorSkillLevelFile GetActorSkillLevelData()
    {
        if (ConfigLoader.Config == null) return null;

        ActorSkillLevelFile confiItem = ConfigLoader.Config.ActorSkillLevel;
        return confiItem;
    }

    //获取技能列表,角色技能等级
    public List<string> GetSkillIDList()
    {
        // Collects each ItemID once, in order of first appearance; for example, ItemIDs A, B, A, C
        // give A, B, C. List.Contains is a linear search, so the work grows with the square of the
        // row count.
        List<string> skillIDList = new List<string>();

        List<ActorSkillLevelDefine> actoSkillLvList = ConfigLoader.Config.ActorSkillLevel.Property;
        for (int i = 0; i < actoSkillLvList.Count; i++)
        {
            if (!skillIDList.Contains(actoSkillLvList[i].ItemID))
                skillIDList.Add(actoSkillLvList[i].ItemID);
        }
        return skillIDList;
    }

    public List<ActorSkillLevelDefine> GetList(string skillId)
    {
        List<ActorSkillLevelDefine> items = new List<ActorSkillLevelDefine>();

        // A null config returns null, while a skill with no rows returns an empty list.
        if (ConfigLoader.Config == null) return null;

        ActorSkillLevelFile config = ConfigLoader.Config.ActorSkillLevel;

        // For each of the first testDic.Count config rows, resolves the row's ID through the index
        // and keeps that row when its ItemID equals skillId, preserving table order.
        for (int i = 0; i < testDic.Count; i++)
        {
            if (testDic[config.Property[i].ID].ItemID == skillId)
                items.Add(testDic[config.Property[i].ID]);
        }
        return items;
    }

    public ActorSkillLevelDefine Get(uint id)
    {
        ActorSkillLevelDefine lists;
        if (testDic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
