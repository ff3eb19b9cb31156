/*
 * Requests the notice list from information/list without a body and does nothing with the
 * response.
 */
using UnityEngine;

namespace Api
{
    /// <summary>
    /// インフォメーション一覧
    /// </summary>
    public class InformationLogic : APILogic
	{
        protected override void SetAPI()
        {
            apiPath = "information/list";
        }

        public override void APICallback(string content)
        {

        }
    }
}
