/*
 * Gives a gift by posting the same ASCII-encoded GiftIdData body as gift/buy, but to gift/give.
 */
using UnityEngine;
using System.Text;

public class GiftGiveLogic : Api.APILogic
{
    [HideInInspector]
    public GiftIdData data;

    protected override void SetAPI()
    {
		apiPath = "gift/give";
		byteArray = ASCIIEncoding.ASCII.GetBytes(JsonUtility.ToJson(data));
    }

    public override void APICallback(string content)
    {

    }
}
