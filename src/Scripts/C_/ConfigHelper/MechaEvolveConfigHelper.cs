/*
 * Serves MechaEvolve rows from ConfigLoader.Config, cached by uint ID on the first Instance
 * access. Besides single lookup by ID, it lists the distinct ItemIDs and gathers the rows for one
 * ItemID, so a caller can walk the item IDs and then their evolve rows.
 */
using System.Collections.Generic;
using gamedef;

public class MechaEvolveConfigHelper
{
    private static MechaEvolveConfigHelper instance;
    private Dictionary<uint, MechaEvolveDefine> testDic = new Dictionary<uint, MechaEvolveDefine>();

    private MechaEvolveConfigHelper() { }

    public static MechaEvolveConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MechaEvolveConfigHelper();
                instance.Init();
            }

            return instance;

        }


    }

    private void Init()
    {
        if (ConfigLoader.Config == null)
        {
            return;
        }

        MechaEvolveFile data = ConfigLoader.Config.MechaEvolve;

        foreach (var l in data.Property)
        {
            if (!testDic.ContainsKey(l.ID))
            {
                testDic.Add(l.ID, l);
            }

        }
    }

    public MechaEvolveFile GetMechaEvolveData()
    {
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        MechaEvolveFile data = ConfigLoader.Config.MechaEvolve;

        return data;
    }

    /// <summary>
    /// Reads ConfigLoader.Config without a null check, so the config must be loaded. Each ItemID
    /// appears once, in first-seen order: rows with A, B, A give [A, B].
    /// </summary>
    public List<string> GetItemIDList()
    {
        List<string> ids = new List<string>();

        List<MechaEvolveDefine> res = ConfigLoader.Config.MechaEvolve.Property;

        for (int i = 0; i < res.Count; i++)
        {
            if (!ids.Contains(res[i].ItemID))
            {
                ids.Add(res[i].ItemID);
            }
        }

        return ids;
    }

    public List<MechaEvolveDefine> GetList(string itemID)
    {
        List<MechaEvolveDefine> list = new List<MechaEvolveDefine>();

        // Null here means no config; an empty list means no row matched.
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        MechaEvolveFile data = ConfigLoader.Config.MechaEvolve;

        // Visits the first testDic.Count table rows and resolves each through the dictionary. With
        // unique IDs that is every row, in table order.
        for (int i = 0; i < testDic.Count; i++)
        {
            if (testDic[data.Property[i].ID].ItemID == itemID)
            {
                list.Add(testDic[data.Property[i].ID]);
            }
        }

        return list;
    }

    public MechaEvolveDefine Get(uint id)
    {
        MechaEvolveDefine testData;

        if (testDic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }
}
