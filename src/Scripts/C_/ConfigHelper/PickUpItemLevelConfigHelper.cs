/*
 * Stores PickUpItemLevel rows by uint ID, filled on the first Instance access, and can list the
 * level rows for a string ItemID. Unlike the ID lookup, that list is built from the config table
 * itself, not from the cached dictionary.
 */
using System.Collections.Generic;
using gamedef;

public class PickUpItemLevelConfigHelper
{
    private static PickUpItemLevelConfigHelper instance;
    private Dictionary<uint, PickUpItemLevelDefine> testDic = new Dictionary<uint, PickUpItemLevelDefine>();

    private PickUpItemLevelConfigHelper() { }

    public static PickUpItemLevelConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PickUpItemLevelConfigHelper();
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

        PickUpItemLevelFile data = ConfigLoader.Config.PickUpItemLevel;

        foreach (var l in data.Property)
        {
            if (!testDic.ContainsKey(l.ID))
            {
                testDic.Add(l.ID, l);
            }

        }
    }

    public PickUpItemLevelFile GetPickUpLevelData()
    {

        if (ConfigLoader.Config == null)
        {
            return null;
        }

        PickUpItemLevelFile data = ConfigLoader.Config.PickUpItemLevel;

        return data;
    }

    public PickUpItemLevelDefine Get(uint id)
    {
        PickUpItemLevelDefine testData;

        if (testDic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }

    public List<PickUpItemLevelDefine> GetList(string itemID)
    {
        List<PickUpItemLevelDefine> list = new List<PickUpItemLevelDefine>();

        // No config gives null; no matching ItemID gives an empty list.
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        PickUpItemLevelFile data = ConfigLoader.Config.PickUpItemLevel;

        // Scanning the table directly means rows with a repeated ID are all returned, and rows
        // present after Init are included. A table whose rows 0 and 2 have ItemID "A" yields those
        // two rows, in order.
        for (int i = 0; i < data.Property.Count; i++)
        {
            if (data.Property[i].ItemID == itemID)
            {
                list.Add(data.Property[i]);
            }
        }

        return list;
    }
}
