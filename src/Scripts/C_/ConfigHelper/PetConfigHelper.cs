/*
 * Indexes Pet rows by string ID, filled once on the first Instance read from the loaded config.
 * GetPet exposes the full table as loaded, and Get returns a single row or null.
 */
using System.Collections.Generic;
using gamedef;

public class PetConfigHelper
{
    private static PetConfigHelper instance;
    private Dictionary<string, PetDefine> testDic = new Dictionary<string, PetDefine>();

    private PetConfigHelper() { }

    public static PetConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PetConfigHelper();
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

        PetFile data = ConfigLoader.Config.Pet;

        foreach (var l in data.Property)
        {
            // Only the first row for each ID is stored; later duplicates are dropped.
            if (!testDic.ContainsKey(l.ID))
            {
                testDic.Add(l.ID, l);
            }

        }
    }

    public PetFile GetPet()
    {
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        // Not cached: each call reads the current ConfigLoader.Config.
        return ConfigLoader.Config.Pet;
    }

    public PetDefine Get(string id)
    {
        PetDefine testData;

        if (testDic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }
}
