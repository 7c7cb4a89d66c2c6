/*
 * Keeps MechaLevel rows in a uint-keyed dictionary built once on the first Instance access, and
 * offers grouping by the rows' ItemID. GetMechaIDList yields the distinct ItemIDs and GetList
 * returns the level rows for one of them, so the two can be combined to enumerate levels per
 * mecha.
 */
using System.Collections.Generic;
using gamedef;

public class MechaLevelConfigHelper
{
    private static MechaLevelConfigHelper instance;
    private Dictionary<uint, MechaLevelDefine> testDic = new Dictionary<uint, MechaLevelDefine>();

    private MechaLevelConfigHelper() { }

    public static MechaLevelConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MechaLevelConfigHelper();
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

        MechaLevelFile data = ConfigLoader.Config.MechaLevel;

        foreach (var l in data.Property)
        {
            if (!testDic.ContainsKey(l.ID))
            {
                testDic.Add(l.ID, l);
            }

        }
    }

    public MechaLevelFile GetMechaLevelData()
    {
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        MechaLevelFile data = ConfigLoader.Config.MechaLevel;

        return data;
    }

    public List<MechaLevelDefine> GetList(string mechaID)
    {
        List<MechaLevelDefine> list = new List<MechaLevelDefine>();

        // The list is created before this check, yet a missing config returns null rather than
        // that empty list.
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        MechaLevelFile data = ConfigLoader.Config.MechaLevel;

        // Loops as many times as the dictionary has entries, indexing the table by position and
        // fetching each row back by its ID. Rows whose ItemID equals mechaID are kept in table
        // order.
        for (int i = 0; i < testDic.Count; i++)
        {
            if (testDic[data.Property[i].ID].ItemID == mechaID)
            {
                list.Add(testDic[data.Property[i].ID]);
            }
        }

        return list;
    }

    public List<string> GetMechaIDList()
    {
        List<string> ids = new List<string>();

        // Needs a loaded config, since Config is dereferenced directly. List.Contains makes the
        // dedupe a linear scan per row.
        List<MechaLevelDefine> res = ConfigLoader.Config.MechaLevel.Property;

        for (int i = 0; i < res.Count; i++)
        {
            if (!ids.Contains(res[i].ItemID))
            {
                ids.Add(res[i].ItemID);
            }
        }

        return ids;
    }

    public MechaLevelDefine Get(uint id)
    {
        MechaLevelDefine testData;

        if (testDic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }
}
