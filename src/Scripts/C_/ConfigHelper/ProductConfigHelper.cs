/*
 * Maps Product rows by their string ID, built on the first Instance read from ConfigLoader.Config.
 * GetProductData returns the full product table fresh from the config on every call, while Get
 * uses the cached map and returns null for an unknown ID.
 */
using System.Collections.Generic;
using gamedef;

public class ProductConfigHelper
{
    private static ProductConfigHelper instance;
    private Dictionary<string, ProductDefine> testDic = new Dictionary<string, ProductDefine>();

    private ProductConfigHelper() { }

    public static ProductConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ProductConfigHelper();
                instance.Init();
            }

            return instance;



        }


    }

    private void Init()
    {
        // With no config at construction time nothing is cached, and the map is never refilled.
        if (ConfigLoader.Config == null)
        {
            return;
        }

        ProductFile data = ConfigLoader.Config.Product;

        foreach (var l in data.Property)
        {
            // A duplicate ID keeps the earlier row.
            if (!testDic.ContainsKey(l.ID))
            {
                testDic.Add(l.ID, l);
            }

        }
    }

    public ProductFile GetProductData()
    {
        if (ConfigLoader.Config == null)
        {
            return null;
        }

        ProductFile data = ConfigLoader.Config.Product;

        return data;
    }

    public ProductDefine Get(string id)
    {
        ProductDefine testData;

        if (testDic.TryGetValue(id, out testData))
        {
            return testData;
        }

        return null;
    }
}
