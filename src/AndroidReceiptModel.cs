/*
 * Serializable shapes of a store receipt with store, transaction ID and payload.
 * AndroidReceiptModel nests the payload as a signature and json pair, while
 * AndroidReceiptModelTest keeps the same fields with Payload as one string.
 */
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Android receipt model.
/// </summary>
[System.Serializable]
public class AndroidReceiptModel
{
    /// <summary>
    /// The store.
    /// </summary>
    public string Store;
    /// <summary>
    /// The transaction I.
    /// </summary>
    public string TransactionID;
    /// <summary>
    /// The payload.
    /// </summary>
    public PayloadAndroidInformation Payload;
}

public class PayloadAndroidInformation
{
    public string signature;
    public string json;
}

/// <summary>
/// Android receipt model test.
/// </summary>
public class AndroidReceiptModelTest
{
    public string Store;
    public string TransactionID;
    public string Payload;
}
