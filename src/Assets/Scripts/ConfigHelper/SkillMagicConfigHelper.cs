/*
 * Builds a lazily created singleton cache of skill magic definitions from ConfigLoader.Config,
 * keyed by ID, so that Get is a single dictionary lookup. The level queries do not use that cache.
 * On each call they scan the whole SkillMagic table, keep the rows matching an item or linked
 * weapon ID, sort them by ascending Level with CompareLevel, and take the first or last row. IsMax
 * uses both paths: it resolves a row through the cache, then compares its Level with the top Level
 * among rows sharing its ItemID.
 */
using System.Collections.Generic;

/// <summary>
/// 技能魔法配置帮助类
/// </summary>
public class SkillMagicConfigHelper
{
    private static SkillMagicConfigHelper instance;
    //缓存字典
    private Dictionary<uint, gamedef.SkillMagicDefine> dic = new Dictionary<uint, gamedef.SkillMagicDefine>();
    private SkillMagicConfigHelper() { }
    /// <summary>
    /// 获取技能实例
    /// </summary>
    public static SkillMagicConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SkillMagicConfigHelper();
                // Init runs only once, the first time Instance is read. If the configuration is
                // not loaded at that moment, the dictionary stays empty for the life of the
                // singleton and Get returns null for every ID.
                instance.Init();
            }
            return instance;
        }
    }
    /// <summary>
    /// 初始化配置
    /// </summary>
    void Init()
    {
        if (ConfigLoader.Config == null)
        {
            return;
        }
        gamedef.SkillMagicFile file = ConfigLoader.Config.SkillMagic;
        foreach(gamedef.SkillMagicDefine item in file.Property)
        {
            // When two rows share an ID, the first one in file order is kept and later ones are
            // skipped, so Add never meets a duplicate key.
            if (dic.ContainsKey(item.ID))
            {
                continue;
            }
            dic.Add(item.ID, item);
        }
    }
    /// <summary>
    /// 从天珠皿器库中获取指定的天珠皿器
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public gamedef.SkillMagicDefine Get(uint id)
    {
        gamedef.SkillMagicDefine data;
        if (dic.TryGetValue(id, out data))
        {
            return data;
        }
        return null;
    }

    /// <summary>
    /// 获取某武器的最低等级天珠皿器
    /// </summary>
    /// <param name="weaponID">武器唯一标识ID</param>
    /// <returns></returns>
    public gamedef.SkillMagicDefine GetLowestLevelSkillMagic(uint weaponID)
    {
        // Reads the live table, not the cache, so rows with duplicate IDs still count. Example:
        // matching rows at Level 3, 1 and 2 sort to 1, 2, 3, and the Level 1 row is returned.
        gamedef.SkillMagicFile file = ConfigLoader.Config.SkillMagic;
        List<gamedef.SkillMagicDefine> List = new List<gamedef.SkillMagicDefine>();
        foreach (var item in file.Property)
        {
            if (item.LinkWeaponID == weaponID)
            {
                List.Add(item);
            }
        }
        // Sorting an empty list is harmless, and the check below then returns null. Rows with
        // equal Level may come out in either order.
        List.Sort(new CompareLevel());
        if (List.Count == 0)
        {
            return null;
        }
        else
        {
            return List[0];
        }
    }

    /// <summary>
    /// 获取天珠皿器技能的最低等级
    /// </summary>
    /// <param name="itemID">天珠皿器物品ID</param>
    /// <returns></returns>
    public gamedef.SkillMagicDefine GetSkillMagicLowestLevel(uint itemID)
    {
        // Same selection as the weapon query but filtered on ItemID, returning the lowest-Level
        // row for that item.
        gamedef.SkillMagicFile file = ConfigLoader.Config.SkillMagic;
        List<gamedef.SkillMagicDefine> List = new List<gamedef.SkillMagicDefine>();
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
            return List[0];
        }
    }

 
    /// <summary>
    /// 获取某武器的天珠皿器技能的最低等级
    /// </summary>
    /// <param name="weaponID">武器唯一标识ID</param>
    /// <returns></returns>
    public gamedef.SkillMagicDefine GetWeaponSkillMagicLowestLevel(uint weaponID)
    {
        // Filters on LinkWeaponID and returns the lowest-Level row, the same selection
        // GetLowestLevelSkillMagic makes for the same argument.
        gamedef.SkillMagicFile file = ConfigLoader.Config.SkillMagic;
        List<gamedef.SkillMagicDefine> List = new List<gamedef.SkillMagicDefine>();
        foreach (var item in file.Property)
        {
            if (item.LinkWeaponID == weaponID)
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
            return List[0];
        }
    }

    /// <summary>
    /// 某天珠皿器的最高等级
    /// </summary>
    /// <param name="itemID">天珠皿器物品ID</param>
    /// <returns></returns>
    public gamedef.SkillMagicDefine GetSkillMagicHighLevel(uint itemID)
    {
        gamedef.SkillMagicFile file = ConfigLoader.Config.SkillMagic;
        List<gamedef.SkillMagicDefine> List = new List<gamedef.SkillMagicDefine>();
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
            // After the ascending sort the last element holds the highest Level; with rows at
            // Levels 1, 2 and 3 the Level 3 row is returned.
            return List[List.Count - 1];
        }
    }

    /// <summary>
    /// 某天珠皿器是否已经升级到最高等级
    /// </summary>
    /// <param name="skillMagicID">天珠皿器ID</param>
    /// <returns></returns>
    public bool IsMax(uint skillMagicID)
    {
        gamedef.SkillMagicFile file = ConfigLoader.Config.SkillMagic;
        List<gamedef.SkillMagicDefine> List = new List<gamedef.SkillMagicDefine>();
        gamedef.SkillMagicDefine data = Get(skillMagicID);
        foreach (var item in file.Property)
        {
            if (item.ItemID == data.ItemID)
            {
                List.Add(item);
            }
        }
        List.Sort(new CompareLevel());
        // Example: data at Level 2 with sibling rows at Levels 1 to 3 gives 2 >= 3, so false; at
        // Level 3 the result is true.
        return data.Level >= List[List.Count - 1].Level;
    }

    public class CompareLevel : IComparer<gamedef.SkillMagicDefine>
    {
        public int Compare(gamedef.SkillMagicDefine x, gamedef.SkillMagicDefine y)
        {
            // Orders by ascending Level; a negative result places x before y.
            return x.Level - y.Level;
        }
    }
}
