/*
 * Provides lookup of Skill rows by uint ID from a dictionary filled once, on the first Instance
 * access, from ConfigLoader.Config.
 */
using System.Collections.Generic;
using gamedef;

public class SkillConfigHelper
{
    private static SkillConfigHelper instance;
    private Dictionary<uint, SkillDefine> dic = new Dictionary<uint, SkillDefine>();

    private SkillConfigHelper() { }

    public static SkillConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SkillConfigHelper();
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

        SkillFile data = ConfigLoader.Config.Skill;

        foreach (var l in data.Property)
        {
            // Keeps only the first row for each ID.
            if (!dic.ContainsKey(l.ID))
            {
                dic.Add(l.ID, l);
            }
        }
    }

    /// <summary>
    /// Returns null for an unknown ID, including when the config was missing during Init and
    /// nothing was cached.
    /// </summary>
    public SkillDefine Get(uint id)
    {
        SkillDefine testData;

        if (dic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }
}
