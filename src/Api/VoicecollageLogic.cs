/*
 * Asks voicecollage/list for one character's collages by sending only m_character_id; the callback
 * leaves the reply unread.
 */
using Api;
using LitJson;
using System.Text;
using UnityEngine;
namespace Api
{
	public class VoicecollageLogic : APILogic
	{
		[HideInInspector]
		public int m_character_id;

		protected override void SetAPI()
		{
			JsonData jsonData = new JsonData();
			jsonData["m_character_id"] = m_character_id;
			byteArray = Encoding.UTF8.GetBytes(jsonData.ToJson());

			apiPath = "voicecollage/list";
		}

		public override void APICallback(string content)
		{
		}
	}
}
