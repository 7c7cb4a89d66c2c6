/*
 * Loads MechaRunes rows into a uint-keyed dictionary on the first Instance access. It answers
 * three kinds of query: one row by ID, the distinct ItemIDs, and all rows for a given ItemID. Rows
 * whose ID repeats an earlier one are skipped while filling.
 */
using System.Collections.Generic;
using gamedef;

public class MechaRunesConfigHelper
{
    private static MechaRunesConfigHelper instance;
    private Dictionary<uint, MechaRunesDefine> testDic = new Dictionary<uint, MechaRunesDefine>();

    private MechaRunesConfigHelper() { }

    public static MechaRunesConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MechaRunesConfigHelper();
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

        MechaRunesFile data = ConfigLoader.Config.MechaRunes;

        foreach (var l in data.Property)
        {
            if (!testDic.ContainsKey(l.ID))
            {
                testDic.Add(l.ID, l);
            }

        }
    }

    public MechaRunesFile GetMechaRunesData()
    {
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        MechaRunesFile data = ConfigLoader.Config.MechaRunes;

        return data;
    }

    public List<string> GetItemIDList()
    {
        List<string> ids = new List<string>();

        // ConfigLoader.Config is used without a null check here, so calling before the config
        // loads throws NullReferenceException. Duplicates are filtered with a linear Contains,
        // which keeps first-seen order.
        List<MechaRunesDefine> res = ConfigLoader.Config.MechaRunes.Property;

        for (int i = 0; i < res.Count; i++)
        {
            if (!ids.Contains(res[i].ItemID))
            {
                ids.Add(res[i].ItemID);
            }
        }

        return ids;
    }

    public List<MechaRunesDefine> GetList(string itemID)
    {
        List<MechaRunesDefine> list = new List<MechaRunesDefine>();

        if (ConfigLoader.Config == null)
        {
            return null;
        }

        MechaRunesFile data = ConfigLoader.Config.MechaRunes;

        // The loop bound is the dictionary size, and each step looks up table row i by its ID. For
        // a table of IDs 1, 2, 3 with ItemIDs X, Y, X, GetList("X") returns rows 1 and 3.
        for (int i = 0; i < testDic.Count; i++)
        {
            if (testDic[data.Property[i].ID].ItemID == itemID)
            {
                list.Add(testDic[data.Property[i].ID]);
            }
        }

        return list;
    }

    public MechaRunesDefine Get(uint id)
    {
        MechaRunesDefine testData;

        if (testDic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }
}
