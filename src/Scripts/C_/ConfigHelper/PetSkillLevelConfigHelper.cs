/*
 * Caches PetSkillLevel rows by uint ID on the first Instance access and groups them by their
 * string SkillID. GetSkillIDList returns each SkillID once, and GetList returns the rows of one
 * SkillID, so together they let a caller enumerate every skill's level rows.
 */
using System.Collections.Generic;
using gamedef;

public class PetSkillLevelConfigHelper
{
    private static PetSkillLevelConfigHelper instance;
    private Dictionary<uint, PetSkillLevelDefine> testDic = new Dictionary<uint, PetSkillLevelDefine>();

    private PetSkillLevelConfigHelper() { }

    public static PetSkillLevelConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PetSkillLevelConfigHelper();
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

        PetSkillLevelFile data = ConfigLoader.Config.PetSkillLevel;

        foreach (var l in data.Property)
        {
            if (!testDic.ContainsKey(l.ID))
            {
                testDic.Add(l.ID, l);
            }

        }
    }

    public PetSkillLevelFile GetPetSkillLevelData()
    {
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        PetSkillLevelFile data = ConfigLoader.Config.PetSkillLevel;

        return data;
    }

    public List<string> GetSkillIDList()
    {
        List<string> ids = new List<string>();

        // Dereferences ConfigLoader.Config directly, so the config must be loaded first. SkillIDs
        // keep first-appearance order; for example, S1, S2, S1 yields [S1, S2].
        List<PetSkillLevelDefine> res = ConfigLoader.Config.PetSkillLevel.Property;

        for (int i = 0; i < res.Count; i++)
        {
            if (!ids.Contains(res[i].SkillID))
            {
                ids.Add(res[i].SkillID);
            }
        }

        return ids;
    }

    public List<PetSkillLevelDefine> GetList(string skillId)
    {
        List<PetSkillLevelDefine> list = new List<PetSkillLevelDefine>();

        // Null signals a missing config, while an empty list means no row has this SkillID.
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        PetSkillLevelFile data = ConfigLoader.Config.PetSkillLevel;

        // The bound is the dictionary count, and row i of the table is fetched back through its ID
        // before its SkillID is compared. With unique IDs every table row is checked.
        for (int i = 0; i < testDic.Count; i++)
        {
            if (testDic[data.Property[i].ID].SkillID == skillId)
            {
                list.Add(testDic[data.Property[i].ID]);
            }
        }

        return list;
    }

    public PetSkillLevelDefine Get(uint id)
    {
        PetSkillLevelDefine testData;

        if (testDic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }
}
