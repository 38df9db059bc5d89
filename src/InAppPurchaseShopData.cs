/*
 * Static-data holder for in-app purchase products. GetStaticData requests them with a POST through
 * RestAPICore, and InitWithDataResponse keeps a copy of the returned list.
 */
using System;
using System.Collections.Generic;

public class InAppPurchaseShopData : StaticData<InAppPurchaseShopData, IXDETIX.Network.InAppPurchaseShopDataResponse>
{
    private List<InAppPurchaseProduct> inAppPurchaseProducts = new List<InAppPurchaseProduct>();

    public override EParsingDataErrorCodes ParsingDataErrorCode
    {
        get { return EParsingDataErrorCodes.ErrInAppPurchaseShopData; }
    }

    public List<InAppPurchaseProduct> InAppPurchaseProducts
    {
        get { return this.inAppPurchaseProducts; }
    }

    protected override EParsingDataErrorCodes InitWithDataResponse(IXDETIX.Network.InAppPurchaseShopDataResponse response)
    {
        if (response != null && response.inAppPurchaseProducts != null)
        {
            // The list is copied, so later changes to the response's list leave this one
            // unchanged. The products themselves are shared references.
            this.inAppPurchaseProducts = new List<InAppPurchaseProduct>(response.inAppPurchaseProducts);
        }
        else
        {
            // A missing response or list returns the error code, skips base initialisation and
            // keeps the previous products.
            return this.ParsingDataErrorCode;
        }

        return base.InitWithDataResponse(response);
    }

    public override void GetStaticData(object target, Action<IXDETIX.Network.StaticDataResponse, IXDETIX.Network.ErrorResponse> callback)
    {
        IXDETIX.Network.RestAPICore.GetStaticData<IXDETIX.Network.InAppPurchaseShopDataResponse>(target,
            IXDETIX.Network.ERestMethodType.GetInAppPurchaseData,
            (responce, error) =>
            {
                // The callback is optional. Response and error are passed on unchanged, including
                // on failure.
                if (callback != null)
                {
                    callback(responce, error);
                }
            }, IXDETIX.Network.EHttpMethod.POST);
    }
}
