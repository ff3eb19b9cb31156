/*
 * Buys a gift by posting the serialized GiftIdData to gift/buy.
 */
using UnityEngine;
using System.Text;

public class GiftBuyLogic : Api.APILogic
{
    [HideInInspector]
    public GiftIdData data;

    protected override void SetAPI()
    {
		apiPath = "gift/buy";
		// ASCII encoding is enough because the JSON holds only an integer gift_id.
		byteArray = ASCIIEncoding.ASCII.GetBytes(JsonUtility.ToJson(data));
    }

    public override void APICallback(string content)
    {

    }
}

/// <summary>
/// Shared by gift/buy and gift/give, with gift_id as its only JSON key.
/// </summary>
public class GiftIdData
{
    public int gift_id;
}
