/*
 * Caches LevelsData rows keyed by their int ID for direct lookup. The singleton is built on the
 * first Instance access, which runs Init exactly once. A config that loads later is not picked up
 * by the cached dictionary.
 */
using System.Collections.Generic;
using gamedef;

public class LevelsDataConfigHelper
{
    private static LevelsDataConfigHelper instance;
    private Dictionary<int, LevelsDataDefine> dic = new Dictionary<int, LevelsDataDefine>();

    private LevelsDataConfigHelper() { }

    public static LevelsDataConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelsDataConfigHelper();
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

        LevelsDataFile data = ConfigLoader.Config.LevelsData;

        foreach (var l in data.Property)
        {
            // Guarding with ContainsKey keeps the first row for a repeated ID instead of letting
            // Dictionary.Add throw.
            if (!dic.ContainsKey(l.ID))
            {
                dic.Add(l.ID, l);
            }
        }
    }

    public LevelsDataFile GetLevelsData()
    {
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        LevelsDataFile data = ConfigLoader.Config.LevelsData;

        return data;
    }

    /// <summary>
    /// A missing ID yields null, so callers must check the result.
    /// </summary>
    public LevelsDataDefine Get(int id)
    {
        LevelsDataDefine testData;

        if (dic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }
}
