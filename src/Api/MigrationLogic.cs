/*
 * Transfers an account. SetAPI sends user_id under the key code and pw passed through
 * Utility.Base64Encode to player/migration, and APICallback takes the new device ID from the
 * response.
 */
using UnityEngine;
using System.Text;
using System;

namespace Api
{
    /// <summary>
    /// 引き越し通信
    /// </summary>
	public class MigrationLogic : APILogic
	{
        [HideInInspector]
        public string user_id;
        [HideInInspector]
        public string pw;

        protected override void SetAPI()
        {
            byteArray = Encoding.UTF8.GetBytes(JsonUtility.ToJson(new Migration { code = user_id, pw = Utility.Base64Encode(pw) }));
            apiPath = "player/migration";
        }

        public override void APICallback(string content)
        {
            Model model = JsonUtility.FromJson<Model>(content);
            // Parses content into a separate Model, not the shared instance, and keeps only the
            // device ID.
            SystemConstant.DeviceID = model.UPDATE_INFO.player.device_id;
        }
    }
}
[System.Serializable]
public class Migration
{
    public string code;
    public string pw;
}
