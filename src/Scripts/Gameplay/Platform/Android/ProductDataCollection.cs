/*
 * Stores product definitions keyed by productID, for lookup by that ID or by iosProductID.
 */
using Gravity.IxvoVia;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gravity.Platform
{
    public class ProductDataCollection
    {

        private Dictionary<string, ProductData> products;

        public ProductDataCollection()
        {
            products = new Dictionary<string, ProductData>();
        }

        public void AddProductData(ProductData data)
        {
            // Throws on a productID already present or on a null ID.
            products.Add(data.productID, data);
        }

        /// <summary>
        /// Logs a warning and returns null when the ID is unknown.
        /// </summary>
        public ProductData GetProductData(string productID)
        {
            ProductData data;
            if (!products.TryGetValue(productID, out data))
            {
                Debug.LogWarningFormat("Invalid product ID {0}", productID);
            }

            return data;
        }

        public ProductData GetProductDataWithIosProductID(string iosProductID)
        {
            // Linear scan. If several entries share an iosProductID, the one returned follows
            // dictionary enumeration order.
            var data = products.Values.FirstOrDefault(x => x.iosProductID == iosProductID);
            if (data == null)
            {
                Debug.LogWarningFormat("Invalid product ID {0}", iosProductID);
            }

            return data;
        }

    }
}
