/*
 * Registers a new player: name, birthday and m_character_id go to player/signup as a LitJson body.
 * The callback then stores the device_id from the reply in the global SystemConstant.DeviceID.
 */
using LitJson;
using System.Text;
using UnityEngine;

namespace Api
{
	public class SignupLogic : APILogic
	{
		public string name;
		public string birthday;
		public int m_character_id;

		protected override void SetAPI()
		{
			JsonData jsonData = new JsonData();
			jsonData["name"] = name;
			jsonData["birthday"] = birthday;
			jsonData["m_character_id"] = m_character_id;

			byteArray = Encoding.UTF8.GetBytes(jsonData.ToJson());

			apiPath = "player/signup";
		}

		public override void APICallback(string content)
		{
			var model = JsonUtility.FromJson<SignupModel>(content);
			SystemConstant.DeviceID = model.device_id;
		}
	}
}
