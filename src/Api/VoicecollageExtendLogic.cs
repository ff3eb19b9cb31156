/*
 * Posts m_character_id to voicecollage/extend as a one-field LitJson body; the callback ignores
 * the reply.
 */
using Api;
using LitJson;
using System.Text;
using UnityEngine;
namespace Api
{
	public class VoicecollageExtendLogic : APILogic
	{
		[HideInInspector]
		public int m_character_id;

		protected override void SetAPI()
		{
			JsonData jsonData = new JsonData();
			jsonData["m_character_id"] = m_character_id;
			byteArray = Encoding.UTF8.GetBytes(jsonData.ToJson());

			apiPath = "voicecollage/extend";
		}

		public override void APICallback(string content)
		{
		}
	}
}
