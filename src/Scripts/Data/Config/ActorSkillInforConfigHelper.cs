/*
 * Builds a shared index of actor skill rows keyed by SkillType the first time Instance is read.
 * Lookups are then served from that index. A null config at that first read leaves the index
 * permanently empty.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class ActorSkillInforConfigHelper
{
    public static ActorSkillInforConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ActorSkillInforConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static ActorSkillInforConfigHelper instance;

    private Dictionary<string, ActorSkillInforDefine> dic = new Dictionary<string, ActorSkillInforDefine>();

    private ActorSkillInforConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        ActorSkillInforFile confiItem = ConfigLoader.Config.ActorSkillInfor;
        foreach (var item in confiItem.Property)
        {
            // When two rows share a SkillType, only the earlier one is kept.
            if (!dic.ContainsKey(item.SkillType))
                dic.Add(item.SkillType, item);
        }
    }

    public ActorSkillInforFile GetActorSkillData()
    {
        if (ConfigLoader.Config == null) return null;

        // Returns the whole table straight from the live config, not from the index.
        ActorSkillInforFile confiItem = ConfigLoader.Config.ActorSkillInfor;
        return confiItem;
    }

    public ActorSkillInforDefine Get(string id)
    {
        ActorSkillInforDefine lists;
        // Unknown SkillType values yield null.
        if (dic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
