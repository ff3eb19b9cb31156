/*
 * Describes a store product for Unity IAP, registering one shared ID under both the Apple App
 * Store and Google Play names.
 */
using UnityEngine;
using UnityEngine.Purchasing;


public class ProductInformation
{
    public string productName;
    public ProductType productType;
    public string productId;
    // Apple App Store と Google Play に対して共通するアイテムの ID を設定
    public IDs ids;

    /// <summary>
    /// Ignores the instance it is called on and returns a new object; productName is set to the ID
    /// as well.
    /// </summary>
    public ProductInformation Init(string productId,ProductType productType)
    {
        ProductInformation _information = new ProductInformation();
        _information.productName = productId;
        _information.productType = productType;
        _information.productId = productId;
        _information.ids = new IDs(){
            { productId, AppleAppStore.Name },
            { productId, GooglePlay.Name },
        };
        return _information;
    }
}
