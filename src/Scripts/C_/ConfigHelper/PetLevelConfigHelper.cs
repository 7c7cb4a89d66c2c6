/*
 * Holds PetLevel rows by uint ID, filled once when Instance is first read. It can also collect the
 * level rows that belong to one PetID.
 */
using System.Collections.Generic;
using gamedef;

public class PetLevelConfigHelper
{
    private static PetLevelConfigHelper instance;
    private Dictionary<uint, PetLevelDefine> testDic = new Dictionary<uint, PetLevelDefine>();

    private PetLevelConfigHelper() { }

    public static PetLevelConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PetLevelConfigHelper();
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

        PetLevelFile data = ConfigLoader.Config.PetLevel;

        foreach (var l in data.Property)
        {
            if (!testDic.ContainsKey(l.ID))
            {
                testDic.Add(l.ID, l);
            }

        }
    }

    public PetLevelFile GetPetLevelData()
    {
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        PetLevelFile data = ConfigLoader.Config.PetLevel;

        return data;
    }

    public List<PetLevelDefine> GetList(uint petID)
    {
        List<PetLevelDefine> list = new List<PetLevelDefine>();

        // Without a config the method returns null, not an empty list.
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        PetLevelFile data = ConfigLoader.Config.PetLevel;

        // Steps through table positions up to the dictionary's count and resolves each row by ID.
        // With unique IDs this covers the whole table, so rows with PetID 7 at positions 0 and 4
        // both come back for GetList(7), in that order.
        for (int i = 0; i < testDic.Count; i++)
        {
            if (testDic[data.Property[i].ID].PetID == petID)
            {
                list.Add(testDic[data.Property[i].ID]);
            }
        }

        return list;
    }

    /// <summary>
    /// Null when the ID is unknown.
    /// </summary>
    public PetLevelDefine Get(uint id)
    {
        PetLevelDefine testData;

        if (testDic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }
}
