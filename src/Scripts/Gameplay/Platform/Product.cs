/*
 * Purchase record passed to providers and returned in purchase and restore events.
 */
using UnityEngine;

namespace Gravity.Platform
{
    public class Product
    {

        public int type;
        public string orderID;
        public string productID;
        public object tag;

        public string paymentInfo;
    }
}
