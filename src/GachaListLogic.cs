/*
 * Requests the lottery list from gacha/list; SetAPI sets no body and the response text is not
 * used.
 */
using UnityEngine;

/// <summary>
/// ガチャリスト一覧
/// </summary>
public class GachaListLogic : Api.APILogic
{
    protected override void SetAPI()
    {
        apiPath = "gacha/list";
    }

    public override void APICallback(string content)
    {

    }
}
