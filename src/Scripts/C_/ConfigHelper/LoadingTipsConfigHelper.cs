/*
 * Holds LoadingTips rows in a dictionary keyed by int ID, filled once when Instance is first read.
 * GetLoadingTipData hands back the whole tips table as loaded, while Get finds one tip by ID.
 */
using System.Collections.Generic;
using gamedef;

public class LoadingTipsConfigHelper
{
    private static LoadingTipsConfigHelper instance;
    private Dictionary<int, LoadingTipsDefine> dic = new Dictionary<int, LoadingTipsDefine>();

    private LoadingTipsConfigHelper() { }

    public static LoadingTipsConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LoadingTipsConfigHelper();
                instance.Init();
            }

            return instance;
        }
    }

    /// <summary>
    /// With no loaded config the method returns before touching the table, and the dictionary stays
    /// empty for good because Init is not run again.
    /// </summary>
    private void Init()
    {
        if (ConfigLoader.Config == null)
        {
            return;
        }

        LoadingTipsFile data = ConfigLoader.Config.LoadingTips;

        foreach (var l in data.Property)
        {
            if (!dic.ContainsKey(l.ID))
            {
                dic.Add(l.ID, l);
            }
        }
    }

    public LoadingTipsFile GetLoadingTipData()
    {
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        LoadingTipsFile data = ConfigLoader.Config.LoadingTips;

        return data;
    }

    /// <summary>
    /// Returns null when no tip has this ID.
    /// </summary>
    public LoadingTipsDefine Get(int id)
    {
        LoadingTipsDefine testData;

        if (dic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }
}
