/*
 * Indexes PickUpItems rows by string ID for direct lookup. The dictionary is filled only once,
 * inside the first Instance access. If ConfigLoader.Config is null then, Get keeps returning null
 * while GetPickUpData still reads the live table.
 */
using System.Collections.Generic;
using gamedef;

public class PickUpItemsConfigHelper
{
    private static PickUpItemsConfigHelper instance;
    private Dictionary<string, PickUpItemsDefine> testDic = new Dictionary<string, PickUpItemsDefine>();

    private PickUpItemsConfigHelper() { }

    public static PickUpItemsConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PickUpItemsConfigHelper();
                instance.Init();
            }

            return instance;
        }
    }

    private void Init()
    {
        if(ConfigLoader.Config == null)
        {
            return;
        }

        PickUpItemsFile data = ConfigLoader.Config.PickUpItems;

        foreach(var l in data.Property)
        {
            // Skips IDs already present so a duplicate row does not make Add throw.
            if(!testDic.ContainsKey(l.ID))
            {
                testDic.Add(l.ID, l);
            }
        }
    }

    public PickUpItemsFile GetPickUpData()
    {

        if (ConfigLoader.Config == null)
        {
            return null;
        }

        PickUpItemsFile data = ConfigLoader.Config.PickUpItems;

        return data;
    }

    /// <summary>
    /// Null means no row has this ID.
    /// </summary>
    public PickUpItemsDefine Get(string id)
    {
        PickUpItemsDefine testData;

        if (testDic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }
}
