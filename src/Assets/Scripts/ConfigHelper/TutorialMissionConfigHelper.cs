/*
 * Lazily created singleton that caches tutorial mission definitions from ConfigLoader.Config in a
 * dictionary keyed by int ID. It also returns the whole TutorialMission table for callers that
 * iterate it.
 */
using gamedef;
using System.Collections.Generic;

/// <summary>
/// 新手教程副本
/// </summary>
public class TutorialMissionConfigHelper
{
    private static TutorialMissionConfigHelper instance;
    //缓存字典
    private Dictionary<int, TutorialMissionDefine> dic = new Dictionary<int, TutorialMissionDefine>();
    private TutorialMissionConfigHelper()
    {
    }
    /// <summary>
    /// 获取新手教程副本实例
    /// </summary>
    public static TutorialMissionConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TutorialMissionConfigHelper();
                // Init runs only once. If the configuration is not loaded yet, the dictionary
                // stays empty and every Get returns null from then on.
                instance.Init();
            }
            return instance;
        }
    }
    /// <summary>
    /// 初始化新手教程副本配置
    /// </summary>
    void Init()
    {
        if (ConfigLoader.Config == null)
        {
            return;
        }
        TutorialMissionFile file = ConfigLoader.Config.TutorialMission;
        foreach (TutorialMissionDefine item in file.Property)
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
    /// 获取新手教程副本数据
    /// </summary>
    /// <returns></returns>
    public TutorialMissionFile GetTutorialMissionData()
    {
        // Reads the current configuration on each call and returns null only when none is loaded.
        if (ConfigLoader.Config == null)
        {
            return null;
        }
        TutorialMissionFile file = ConfigLoader.Config.TutorialMission;
        return file;
    }
    /// <summary>
    /// 从新手教程副本库中获取指定的新手教程副本定义
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public TutorialMissionDefine Get(int id)
    {
        TutorialMissionDefine data;
        // A missing ID returns null instead of throwing.
        if (dic.TryGetValue(id, out data))
        {
            return data;
        }
        return null;
    }
}
