/*
 * Lazily created singleton that caches VIP mission rows from ConfigLoader.Config keyed by
 * VipLevel, not by a row ID. Get therefore takes a VIP level. GetVIPMissionData returns the whole
 * table.
 */
using gamedef;
using System.Collections.Generic;

/// <summary>
/// VIP副本表
/// </summary>
public class VIPMissionConfigHelper
{
    private static VIPMissionConfigHelper instance;
    //缓存字典
    private Dictionary<int, VIPMissionDefine> dic = new Dictionary<int, VIPMissionDefine>();
    private VIPMissionConfigHelper()
    {
    }
    /// <summary>
    /// 获取VIP副本表实例
    /// </summary>
    public static VIPMissionConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new VIPMissionConfigHelper();
                // Init runs only once. If the configuration is not loaded yet, the dictionary
                // stays empty and Get returns null for every level.
                instance.Init();
            }
            return instance;
        }
    }
    /// <summary>
    /// 初始化VIP副本表配置
    /// </summary>
    void Init()
    {
        if (ConfigLoader.Config == null)
        {
            return;
        }
        VIPMissionFile file = ConfigLoader.Config.VIPMission;
        foreach (VIPMissionDefine item in file.Property)
        {
            // Only the first row for each VipLevel is cached; further rows with that level are
            // reachable only through GetVIPMissionData.
            if (dic.ContainsKey(item.VipLevel))
            {
                continue;
            }
            dic.Add(item.VipLevel, item);
        }
    }
    /// <summary>
    /// 获取VIP副本表数据
    /// </summary>
    /// <returns></returns>
    public VIPMissionFile GetVIPMissionData()
    {
        // Reads the current configuration on each call and returns null only when none is loaded.
        if (ConfigLoader.Config == null)
        {
            return null;
        }
        VIPMissionFile file = ConfigLoader.Config.VIPMission;
        return file;
    }
    /// <summary>
    /// 从VIP副本表中获取指定VIP等级的副本定义
    /// </summary>
    /// <param name="id">VIP等级</param>
    /// <returns></returns>
    public VIPMissionDefine Get(int id)
    {
        VIPMissionDefine data;
        // A VIP level with no row returns null.
        if (dic.TryGetValue(id, out data))
        {
            return data;
        }
        return null;
    }
}
