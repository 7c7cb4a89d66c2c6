/*
 * Looks up PetStar rows by uint ID from a dictionary that the first Instance access fills once
 * from ConfigLoader.Config. GetPetStar returns the raw table, or null before the config exists.
 */
using System.Collections.Generic;
using gamedef;

public class PetStarConfigHelper
{
    private static PetStarConfigHelper instance;
    private Dictionary<uint, PetStarDefine> testDic = new Dictionary<uint, PetStarDefine>();

    private PetStarConfigHelper() { }

    public static PetStarConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PetStarConfigHelper();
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

        PetStarFile data = ConfigLoader.Config.PetStar;

        foreach (var l in data.Property)
        {
            // The first row wins on a repeated ID.
            if (!testDic.ContainsKey(l.ID))
            {
                testDic.Add(l.ID, l);
            }

        }
    }

    public PetStarFile GetPetStar()
    {
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        return ConfigLoader.Config.PetStar;
    }

    /// <summary>
    /// An unknown ID gives null, as does any ID when the dictionary was left empty because the
    /// config was missing at startup.
    /// </summary>
    public PetStarDefine Get(uint id)
    {
        PetStarDefine testData;

        if (testDic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }
}
