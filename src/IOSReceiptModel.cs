using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// iOS receipt model.
/// </summary>
[System.Serializable]
public class IOSReceiptModel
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
    public string Payload;
}
