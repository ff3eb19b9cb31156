/*
 * Serializable record carrying currency, signed data, product ID and store-specific receipt fields
 * for a purchase update.
 */
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// updatePurcase model.
/// </summary>
[System.Serializable]
public class UpdatePurchaseData
{
    public string currency;
    public string signed_data;
    public string signature;//androidのみ
    public string receipt; //iosのみ
    public string product_id;
}
