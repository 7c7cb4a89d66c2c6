/*
 * Caches Shop rows by uint ID once, on the first Instance access. It exposes both single-row
 * lookup and the raw shop table from ConfigLoader.Config.
 */
using System.Collections.Generic;
using gamedef;

public class ShopConfigHelper
{
    private static ShopConfigHelper instance;
    private Dictionary<uint, ShopDefine> dic = new Dictionary<uint, ShopDefine>();

    private ShopConfigHelper() { }

    public static ShopConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ShopConfigHelper();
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

        ShopFile data = ConfigLoader.Config.Shop;

        foreach (var l in data.Property)
        {
            // Later rows that reuse an ID are ignored.
            if (!dic.ContainsKey(l.ID))
            {
                dic.Add(l.ID, l);
            }
        }
    }

    public ShopFile GetShopData()
    {
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        // Read live from the config, not from the cached dictionary.
        ShopFile data = ConfigLoader.Config.Shop;

        return data;
    }

    /// <summary>
    /// Returns null when the ID is missing or the dictionary was left empty.
    /// </summary>
    public ShopDefine Get(uint id)
    {
        ShopDefine testData;

        if (dic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }
}
