/*
 * Changes the player's name by posting data, serialized as UTF-8 JSON, to player/updatename.
 */
using UnityEngine;
using System.Text;

namespace Api
{
    public class PlayerChangeNameLogic : APILogic
    {
        [HideInInspector]
        public PlayerChangeNameData data;

        protected override void SetAPI()
        {
            byteArray = UTF8Encoding.UTF8.GetBytes(JsonUtility.ToJson(data));
            apiPath = "player/updatename";
        }
    }
}
