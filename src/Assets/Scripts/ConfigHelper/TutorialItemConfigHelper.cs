/*
 * Lazily created singleton that caches tutorial item definitions from ConfigLoader.Config by uint
 * ID. It also exposes the full TutorialItem table for iteration.
 */
using gamedef;
using System.Collections.Generic;

/// <summary>
/// 新手教程物品
/// </summary>
public class TutorialItemConfigHelper
{
    private static TutorialItemConfigHelper instance;
    //缓存字典
    private Dictionary<uint, TutorialItemDefine> dic = new Dictionary<uint, TutorialItemDefine>();
    private TutorialItemConfigHelper()
    {
    }
    /// <summary>
    /// 获取新手教程物品实例
    /// </summary>
    public static TutorialItemConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TutorialItemConfigHelper();
                // Init runs only once. If the configuration is not loaded yet, the dictionary
                // stays empty and every Get returns null afterwards.
                instance.Init();
            }
            return instance;
        }
    }
    /// <summary>
    /// 初始化新手教程物品配置
    /// </summary>
    void Init()
    {
        if (ConfigLoader.Config == null)
        {
            return;
        }
        TutorialItemFile file = ConfigLoader.Config.TutorialItem;
        foreach (TutorialItemDefine item in file.Property)
        {
            // Rows with a duplicate ID are skipped, so the first one in file order is the one
            // cached.
            if (dic.ContainsKey(item.ID))
            {
                continue;
            }
            dic.Add(item.ID, item);
        }
    }
    /// <summary>
    /// 获取新手教程物品数据
    /// </summary>
    /// <returns></returns>
    public TutorialItemFile GetTutorialItemData()
    {
        // Reads the current configuration on each call and returns null only when none is loaded.
        if (ConfigLoader.Config == null)
        {
            return null;
        }
        TutorialItemFile file = ConfigLoader.Config.TutorialItem;
        return file;
    }
    /// <summary>
    /// 从新手教程物品库中获取指定的新手教程物品定义
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public TutorialItemDefine Get(uint id)
    {
        TutorialItemDefine data;
        // A missing ID returns null instead of throwing.
        if (dic.TryGetValue(id, out data))
        {
            return data;
        }
        return null;
    }
}
