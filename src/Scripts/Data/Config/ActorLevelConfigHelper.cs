/*
 * Indexes actor level rows by ID once, on the first read of Instance. Callers can fetch one row by
 * ID or every level row for one actor. GetList walks the config rows in table order and resolves
 * each one through the index before filtering on ActorID.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class ActorLevelConfigHelper
{
    public static ActorLevelConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ActorLevelConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static ActorLevelConfigHelper instance;

    private Dictionary<uint, ActorLevelDefine> testDic = new Dictionary<uint, ActorLevelDefine>();

    private ActorLevelConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        ActorLevelFile confiItem = ConfigLoader.Config.ActorLevel;
        foreach (var item in confiItem.Property)
        {
            // The first row seen for an ID is the one kept.
            if (!testDic.ContainsKey(item.ID))
                testDic.Add(item.ID, item);
        }
    }

    public ActorLevelFile GetActorLevelData()
    {
        if (ConfigLoader.Config == null) return null;

        ActorLevelFile confiItem = ConfigLoader.Config.ActorLevel;
        return confiItem;
    }

    public List<ActorLevelDefine> GetList(uint actorID)
    {
        List<ActorLevelDefine> items = new List<ActorLevelDefine>();

        // A null config returns null, while an actor with no rows returns an empty list.
        if (ConfigLoader.Config == null) return null;

        ActorLevelFile config = ConfigLoader.Config.ActorLevel;

        // Runs up to the index size, takes the ID of the i-th config row and adds the indexed row
        // for that ID when its ActorID matches. For example, rows with ActorID 5, 7, 5 and actorID
        // 5 return the first and third rows, in that order.
        for (int i = 0; i < testDic.Count; i++)
        {
            if (testDic[config.Property[i].ID].ActorID == actorID)
                items.Add(testDic[config.Property[i].ID]);
        }
        return items;
    }

    public ActorLevelDefine Get(uint id)
    {
        ActorLevelDefine lists;
        if (testDic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
