/*
 * Indexes default game data rows by string ID on the first read of Instance. It exposes both
 * single lookups and the index itself. Unlike the other lookups, the whole-table accessor hands
 * out the dictionary, not the config table.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class GameDataDefaultConfigHelper
{
    public static GameDataDefaultConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameDataDefaultConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static GameDataDefaultConfigHelper instance;

    private Dictionary<string, GameDataDefaultDefine> dic = new Dictionary<string, GameDataDefaultDefine>();

    private GameDataDefaultConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        GameDataDefaultFile confiItem = ConfigLoader.Config.GameDataDefault;
        foreach (var item in confiItem.Property)
        {
            // First row per ID is kept and duplicates are skipped.
            if (!dic.ContainsKey(item.ID))
                dic.Add(item.ID, item);
        }
    }

    public Dictionary<string, GameDataDefaultDefine> GetDefaultGameDataData()
    {
        // Returns the same dictionary object Get reads from, so any change a caller makes to it
        // also changes later Get results. It is empty, not null, when the config was missing.
        return dic;
    }

    public GameDataDefaultDefine Get(string id)
    {
        GameDataDefaultDefine lists;
        // Null for an absent ID.
        if (dic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
