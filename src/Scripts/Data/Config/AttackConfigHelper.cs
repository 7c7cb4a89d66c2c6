/*
 * Indexes attack rows by their uint ID once, when Instance is first read, and answers ID lookups
 * from that index. GetAttackData returns the whole table from the live config instead.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class AttackConfigHelper
{
    public static AttackConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AttackConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static AttackConfigHelper instance;

    private Dictionary<uint, AttackDefine> dic = new Dictionary<uint, AttackDefine>();

    private AttackConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        AttackFile confiItem = ConfigLoader.Config.Attack;
        foreach (var item in confiItem.Property)
        {
            // Duplicate IDs: the first row wins.
            if (!dic.ContainsKey(item.ID))
                dic.Add(item.ID, item);
        }
    }

    public AttackFile GetAttackData()
    {
        if (ConfigLoader.Config == null) return null;

        AttackFile confiItem = ConfigLoader.Config.Attack;
        return confiItem;
    }

    public AttackDefine Get(uint id)
    {
        AttackDefine lists;
        // Missing IDs return null.
        if (dic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
