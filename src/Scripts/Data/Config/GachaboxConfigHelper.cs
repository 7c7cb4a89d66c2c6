/*
 * Maps each Gravity.IxvoVia.GachaboxType to its config row. The map is built once, on the first
 * read of Instance, by parsing each row's Type text into that enum. Get then resolves a type
 * straight from the map.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class GachaboxConfigHelper
{
    public static GachaboxConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GachaboxConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static GachaboxConfigHelper instance;

    private Dictionary<Gravity.IxvoVia.GachaboxType, GachaboxConfigDefine> dic = new Dictionary<Gravity.IxvoVia.GachaboxType, GachaboxConfigDefine>();

    private GachaboxConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        GachaboxConfigFile confiItem = ConfigLoader.Config.GachaboxConfig;
        foreach (var item in confiItem.Property)
        {
            // Enum.Parse matches Type against the enum's member names, case-sensitively, or a
            // numeric string, and throws ArgumentException otherwise. Because instance is already
            // assigned, later reads of Instance return whatever was indexed before the failing
            // row.
            Gravity.IxvoVia.GachaboxType type = (Gravity.IxvoVia.GachaboxType)System.Enum.Parse(typeof(Gravity.IxvoVia.GachaboxType), item.Type);
            // Two rows parsing to the same type keep the first one.
            if (!dic.ContainsKey(type))
                dic.Add(type, item);
        }
    }    

    public GachaboxConfigDefine Get(Gravity.IxvoVia.GachaboxType type)
    {
        GachaboxConfigDefine lists;
        // Null when no row was parsed to this type.
        if (dic.TryGetValue(type, out lists))
        {
            return lists;
        }
        return null;
    }
}
