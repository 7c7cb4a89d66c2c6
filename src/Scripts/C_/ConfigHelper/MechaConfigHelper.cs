/*
 * Indexes Mecha rows by their string ItemID, filled once on the first Instance access from
 * ConfigLoader.Config. Get looks a row up by that ItemID and returns null when it is absent.
 * GetMecha returns the whole loaded table, or null before the config loads.
 */
using System.Collections.Generic;
using gamedef;

public class MechaConfigHelper
{
    private static MechaConfigHelper instance;
    /// <summary>
    /// Keyed by ItemID, not by a row ID.
    /// </summary>
    private Dictionary<string, MechaDefine> testDic = new Dictionary<string, MechaDefine>();

    private MechaConfigHelper() { }

    public static MechaConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MechaConfigHelper();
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

        MechaFile data = ConfigLoader.Config.Mecha;

        foreach (var l in data.Property)
        {
            // Rows sharing an ItemID collapse to the first one.
            if (!testDic.ContainsKey(l.ItemID))
            {
                testDic.Add(l.ItemID, l);
            }

        }
    }

    public MechaFile GetMecha()
    {
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        return ConfigLoader.Config.Mecha;
    }

    public MechaDefine Get(string id)
    {
        MechaDefine testData;

        if (testDic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }
}
