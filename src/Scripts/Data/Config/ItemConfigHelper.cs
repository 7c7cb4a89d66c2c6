/*
 * Indexes item rows by uint ID on the first read of Instance and offers only single-row lookups by
 * ID. A null config at that first read leaves the index permanently empty, because Init runs once.
 */
using gamedef;
using System.Collections.Generic;

public class ItemConfigHelper
{
    public static ItemConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ItemConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static ItemConfigHelper instance;
    private Dictionary<uint, ItemDefine> dic = new Dictionary<uint, ItemDefine>();

    private ItemConfigHelper() { }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        ItemFile confiItem = ConfigLoader.Config.Item;
        foreach (var item in confiItem.Property)
        {
            // Repeated IDs keep their first row.
            if (!dic.ContainsKey(item.ID))
                dic.Add(item.ID, item);
        }
    }

    public ItemDefine Get(uint id)
    {
        ItemDefine lists;
        // Returns null when no item has this ID.
        if (dic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
