/*
 * Lazily created singleton that caches special item definitions from ConfigLoader.Config in a
 * dictionary keyed by their string ID. It also hands back the whole SpecialItems table for callers
 * that need to iterate it.
 */
using System.Collections.Generic;

/// <summary>
/// 特殊物品
/// </summary>
public class SpecialItemsConfigHelper
{
    private static SpecialItemsConfigHelper instance;
    //缓存字典
    private Dictionary<string, gamedef.SpecialItemsDefine> dic = new Dictionary<string, gamedef.SpecialItemsDefine>();
    private SpecialItemsConfigHelper()
    {
    }
    /// <summary>
    /// 获取特殊物品实例
    /// </summary>
    public static SpecialItemsConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SpecialItemsConfigHelper();
                // Init runs only here, once. If the configuration is not yet loaded, the
                // dictionary stays empty and Get returns null for every key from then on.
                instance.Init();
            }
            return instance;
        }
    }
    /// <summary>
    /// 初始化特殊物品配置
    /// </summary>
    void Init()
    {
        if (ConfigLoader.Config == null)
        {
            return;
        }
        gamedef.SpecialItemsFile file = ConfigLoader.Config.SpecialItems;
        foreach (gamedef.SpecialItemsDefine item in file.Property)
        {
            // Rows with a duplicate ID are skipped, so the first one in file order wins.
            if (dic.ContainsKey(item.ID))
            {
                continue;
            }
            dic.Add(item.ID, item);
        }
    }
    /// <summary>
    /// 获取特殊物品数据
    /// </summary>
    /// <returns></returns>
    public gamedef.SpecialItemsFile GetSpecialItemData()
    {
        // Unlike the cache, this reads the current configuration on each call and returns null
        // only when none is loaded.
        if (ConfigLoader.Config == null)
        {
            return null;
        }
        gamedef.SpecialItemsFile file = ConfigLoader.Config.SpecialItems;
        return file;
    }
    /// <summary>
    /// 从特殊物品库中获取指定的特殊物品定义
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public gamedef.SpecialItemsDefine Get(string id)
    {
        gamedef.SpecialItemsDefine data;
        // Dictionary lookups throw on a null key, so id must not be null; an unknown id returns
        // null.
        if (dic.TryGetValue(id, out data))
        {
            return data;
        }
        return null;
    }
}
