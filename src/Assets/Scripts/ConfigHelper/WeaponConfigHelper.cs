/*
 * Lazily created singleton that caches weapon definitions from ConfigLoader.Config by uint ID for
 * Get. GetWeaponLowestLevel and GetWeaponHighLevel bypass that cache. They scan the full Weapon
 * table for rows with a given ItemID, sort them by ascending Level with the nested CompareLevel,
 * and return the first or last row, or null when none match.
 */
using System.Collections.Generic;

/// <summary>
/// 武器技能等级
/// </summary>
public class WeaponConfigHelper
{
    private static WeaponConfigHelper instance;
    //缓存字典
    private Dictionary<uint, gamedef.WeaponDefine> dic = new Dictionary<uint, gamedef.WeaponDefine>();
    private WeaponConfigHelper()
    {
    }
    /// <summary>
    /// 获取武器技能等级实例
    /// </summary>
    public static WeaponConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new WeaponConfigHelper();
                // Init runs only once. If the configuration is not loaded yet, the dictionary
                // stays empty and Get returns null for every ID.
                instance.Init();
            }
            return instance;
        }
    }
    /// <summary>
    /// 初始化武器技能等级配置
    /// </summary>
    void Init()
    {
        if (ConfigLoader.Config == null)
        {
            return;
        }
        gamedef.WeaponFile file = ConfigLoader.Config.Weapon;
        foreach (gamedef.WeaponDefine item in file.Property)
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
    /// 从武器技能等级库中获取指定的武器技能等级定义
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public gamedef.WeaponDefine Get(uint id)
    {
        gamedef.WeaponDefine data;
        if (dic.TryGetValue(id, out data))
        {
            return data;
        }
        return null;
    }

    /// <summary>
    /// 从武器技能等级库中获取指定的武器技能等级定义
    /// </summary>
    /// <param name="itemID"> 武器物品ID</param>
    /// <returns></returns>
    public gamedef.WeaponDefine GetWeaponLowestLevel(uint itemID)
    {
        // Reads the live table on each call. Example: matching rows at Level 2, 5 and 1 sort to 1,
        // 2, 5, and the Level 1 row is returned.
        gamedef.WeaponFile file = ConfigLoader.Config.Weapon;
        List<gamedef.WeaponDefine> List = new List<gamedef.WeaponDefine>();
        foreach (var item in file.Property)
        {
            if(item.ItemID == itemID)
            {
                List.Add(item);
            }
        }
        // Rows with equal Level may come out in either order after this sort.
        List.Sort(new CompareLevel());
        if(List.Count == 0)
        {
            return null;
        }
        else
        {
            return List[0];
        }
    }

    /// <summary>
    /// 从武器技能等级库中获取指定的武器技能等级定义
    /// </summary>
    /// <param name="itemID"> 武器物品ID</param>
    /// <returns></returns>
    public gamedef.WeaponDefine GetWeaponHighLevel(uint itemID)
    {
        gamedef.WeaponFile file = ConfigLoader.Config.Weapon;
        List<gamedef.WeaponDefine> List = new List<gamedef.WeaponDefine>();
        foreach (var item in file.Property)
        {
            if (item.ItemID == itemID)
            {
                List.Add(item);
            }
        }
        List.Sort(new CompareLevel());
        if (List.Count == 0)
        {
            return null;
        }
        else
        {
            // After the ascending sort the last element has the highest Level; in the example
            // above it is the Level 5 row.
            return List[List.Count-1];
        }
    }
    public class CompareLevel : IComparer<gamedef.WeaponDefine>
    {
        public int Compare(gamedef.WeaponDefine x, gamedef.WeaponDefine y)
        {
            // Orders by ascending Level; a negative result places x before y.
            return x.Level - y.Level;
        }
    }
}
