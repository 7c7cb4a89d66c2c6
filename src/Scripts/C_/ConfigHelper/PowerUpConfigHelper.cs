/*
 * Keeps PowerUp rows in a string-keyed dictionary built once on first Instance use, and also
 * exposes the whole PowerUp table. Get resolves one row by ID and returns null when none matches.
 */
using System.Collections.Generic;
using gamedef;

public class PowerUpConfigHelper
{
    private static PowerUpConfigHelper instance;
    private Dictionary<string, PowerUpDefine> testDic = new Dictionary<string, PowerUpDefine>();

    private PowerUpConfigHelper() { }

    public static PowerUpConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PowerUpConfigHelper();
                instance.Init();
            }

            return instance;



        }


    }

    private void Init()
    {
        // Returning early leaves the dictionary empty, and since Instance never calls Init again,
        // the helper stays empty afterward.
        if (ConfigLoader.Config == null)
        {
            return;
        }

        PowerUpFile data = ConfigLoader.Config.PowerUp;

        foreach (var l in data.Property)
        {
            // The first row for an ID is kept.
            if (!testDic.ContainsKey(l.ID))
            {
                testDic.Add(l.ID, l);
            }

        }
    }

    public PowerUpFile GetPowerUpData()
    {
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        PowerUpFile data = ConfigLoader.Config.PowerUp;

        return data;
    }

    public PowerUpDefine Get(string id)
    {
        PowerUpDefine testData;

        if (testDic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }
}
