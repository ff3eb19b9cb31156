/*
 * Builds the player/character request, which sends the chosen m_character_id as a one-field
 * LitJson body; the callback does not read the reply.
 */
using UnityEngine;
using LitJson;
using System.Text;

namespace Api
{
	public class PlayerCharacterLogic :APILogic
	{
		[HideInInspector]
		public int m_character_id;

		protected override void SetAPI()
		{
			JsonData jsonData = new JsonData();
			jsonData["m_character_id"] = m_character_id;
			byteArray = Encoding.UTF8.GetBytes(jsonData.ToJson());

			apiPath = "player/character";
		}

		public override void APICallback(string content)
		{

		}
	}
}
