/*
 * Sends a voice collage edit to voicecollage/update as four LitJson fields: type, id, name and
 * voices. The reply is ignored.
 */
using LitJson;
using System.Text;
using UnityEngine;
namespace Api
{
	public class VoicecollageUpdateLogic : APILogic
	{
		[HideInInspector]
		public int type;
		[HideInInspector]
		public int id;
		[HideInInspector]
		public string name;
		[HideInInspector]
		public string voices;

		protected override void SetAPI()
		{
			JsonData jsonData = new JsonData();
			jsonData["type"] = type;
			jsonData["id"] = id;
			jsonData["name"] = name;
			// voices goes out as a single JSON string value, not as an array.
			jsonData["voices"] = voices;
			byteArray = Encoding.UTF8.GetBytes (jsonData.ToJson ());

			apiPath = "voicecollage/update";
		}

		public override void APICallback(string content)
		{
		}
	}
}
