/*
 * Keys Package rows by their string ID so a package can be fetched directly. Instance constructs
 * the helper on first use and fills the dictionary from ConfigLoader.Config once. If the config is
 * absent then, the dictionary stays empty.
 */
using System.Collections.Generic;
using gamedef;

public class PackageConfigHelper
{
    private static PackageConfigHelper instance;
    private Dictionary<string, PackageDefine> testDic = new Dictionary<string, PackageDefine>();

    private PackageConfigHelper() { }

    public static PackageConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PackageConfigHelper();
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

        PackageFile data = ConfigLoader.Config.Package;

        foreach (var l in data.Property)
        {
            // A repeated ID keeps its first row.
            if (!testDic.ContainsKey(l.ID))
            {
                testDic.Add(l.ID, l);
            }

        }
    }

    public PackageFile GetPackageData()
    {
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        PackageFile data = ConfigLoader.Config.Package;

        return data;
    }

    /// <summary>
    /// The dictionary lookup is an exact, case-sensitive match on the string; no match returns
    /// null.
    /// </summary>
    public PackageDefine Get(string id)
    {
        PackageDefine testData;

        if (testDic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }
}
