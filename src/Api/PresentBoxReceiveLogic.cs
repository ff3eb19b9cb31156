/*
 * Claims a present box entry: SetAPI copies id and mode into a ReceivePostModel, serializes it
 * with JsonUtility and posts it to presentbox/receive; the reply is not read.
 */
using UnityEngine;
using LitJson;
using System.Text;

namespace Api
{
	public class PresentBoxReceiveLogic : APILogic
	{
		[HideInInspector]
		public int id;
		[HideInInspector]
		public int mode;

		protected override void SetAPI()
		{
			ReceivePostModel postModel = new ReceivePostModel();
			postModel.id = id;
			postModel.mode = mode;
			byteArray = Encoding.UTF8.GetBytes(JsonUtility.ToJson(postModel));

			apiPath = "presentbox/receive";
		}

		public override void APICallback(string content)
		{
		}
	}

	/// <summary>
	/// JsonUtility writes only public fields, so both values must stay public to reach the body.
	/// </summary>
	public class ReceivePostModel
	{
		public int id;
		public int mode;
	}
}
