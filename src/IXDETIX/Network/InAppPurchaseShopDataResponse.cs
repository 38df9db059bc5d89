/*
 * Serializable static-data response that holds the in-app purchase products in a list starting
 * empty. Its ToString includes the product count.
 */
using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
    [Serializable]
    public class InAppPurchaseShopDataResponse : StaticDataResponse
    {
        public List<InAppPurchaseProduct> inAppPurchaseProducts = new List<InAppPurchaseProduct>();

        public InAppPurchaseShopDataResponse()
        {
        }

        public override string ToString()
        {
            return string.Format("InAppPurchaseShopDataResponse inAppPurchaseProducts.Count:{0}", this.inAppPurchaseProducts.Count);
        }
    }
}
