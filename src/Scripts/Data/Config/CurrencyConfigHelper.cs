/*
 * Indexes currency rows by string ID on the first read of Instance and resolves single currencies
 * from that index. The whole table is read from ConfigLoader.Config on request.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class CurrencyConfigHelper
{
    public static CurrencyConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CurrencyConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static CurrencyConfigHelper instance;

    private Dictionary<string, CurrencyDefine> testDic = new Dictionary<string, CurrencyDefine>();

    private CurrencyConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        CurrencyFile confiItem = ConfigLoader.Config.Currency;
        foreach (var item in confiItem.Property)
        {
            // Keeps the first currency row for each ID and skips repeats.
            if (!testDic.ContainsKey(item.ID))
                testDic.Add(item.ID, item);
        }
    }

    public CurrencyFile GetCurrencyData()
    {
        if (ConfigLoader.Config == null) return null;

        // Goes to the live config, so this works even though Init never sees later config changes.
        CurrencyFile confiItem = ConfigLoader.Config.Currency;
        return confiItem;
    }

    public CurrencyDefine Get(string id)
    {
        CurrencyDefine lists;
        // Returns null when the ID is absent.
        if (testDic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
