/*
 * Places a PR voice order by serializing data with JsonUtility and posting the UTF-8 bytes to
 * pr/order; the response is ignored.
 */
using UnityEngine;
using System.Text;

namespace Api
{
    /// <summary>
    /// プレゼント活用：注文
    /// </summary>
    
    public class PROrderLogic : APILogic
    {
        /// <summary>
        /// Must be set before SetAPI runs, because its fields form the body.
        /// </summary>
        [HideInInspector]
        public PROrder data;

        protected override void SetAPI()
        {
            byteArray = UTF8Encoding.UTF8.GetBytes(JsonUtility.ToJson(data));
            apiPath = "pr/order";
        }

        public override void APICallback(string content)
        {

        }
    }
}
