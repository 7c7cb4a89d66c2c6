/*
 * Maps each LuckDrawConfigHelper.Type to its luckDrawConfig row, keyed by the row's Type text
 * rather than a numeric ID. The helper is built and filled on first Instance access and returns
 * null for a type with no row.
 */
using System;
using System.Collections.Generic;
using gamedef;

public class LuckDrawInIHelper
{
    private static LuckDrawInIHelper instance;
    private Dictionary<LuckDrawConfigHelper.Type, LuckDrawConfigDefine> dic = new Dictionary<LuckDrawConfigHelper.Type, LuckDrawConfigDefine>();

    private LuckDrawInIHelper() { }

    public static LuckDrawInIHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LuckDrawInIHelper();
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

        LuckDrawConfigFile data = ConfigLoader.Config.luckDrawConfig;

        foreach (var l in data.Property)
        {
            // Enum.Parse is case-sensitive and also accepts numeric text. A name that fits no
            // member throws, leaving the already-cached instance holding only the rows before it.
            LuckDrawConfigHelper.Type key = (LuckDrawConfigHelper.Type)Enum.Parse(typeof(LuckDrawConfigHelper.Type), l.Type);

            if (!dic.ContainsKey(key))
            {
                dic.Add(key, l);
            }
        }
    }

    public LuckDrawConfigDefine Get(LuckDrawConfigHelper.Type type)
    {
        LuckDrawConfigDefine testData;

        if (dic.TryGetValue(type, out testData))
        {
            return testData;
        }
        
        return null;
    }
}
