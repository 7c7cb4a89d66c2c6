/*
 * Indexes the LevelTask rows of the loaded config by their uint ID. The first read of Instance
 * creates the helper and fills the dictionary once. If ConfigLoader.Config is still null at that
 * moment, the helper keeps an empty dictionary for the rest of the run, and Get returns null for
 * every ID.
 */
using System.Collections.Generic;
using gamedef;

public class LevelTaskConfigHelper
{
    private static LevelTaskConfigHelper instance;
    private Dictionary<uint, LevelTaskDefine> dic = new Dictionary<uint, LevelTaskDefine>();

    private LevelTaskConfigHelper() { }

    public static LevelTaskConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelTaskConfigHelper();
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

        LevelTaskFile data = ConfigLoader.Config.LevelTask;

        foreach (var l in data.Property)
        {
            // When two rows share an ID, the first one stays and the later one is ignored rather
            // than throwing.
            if (!dic.ContainsKey(l.ID))
            {
                dic.Add(l.ID, l);
            }
        }
    }

    /// <summary>
    /// Reads the table straight from the config on each call, so the result does not depend on what
    /// Init cached.
    /// </summary>
    public LevelTaskFile GetLevelsData()
    {
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        LevelTaskFile data = ConfigLoader.Config.LevelTask;

        return data;
    }

    public LevelTaskDefine Get(uint id)
    {
        LevelTaskDefine testData;

        if (dic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }
}
