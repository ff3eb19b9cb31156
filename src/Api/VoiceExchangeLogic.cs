/*
 * Exchanges for a voice: exchangeId is sent as m_voice_exchange_id to exchange/voice, and a
 * successful reply opens a completion dialog.
 */
using LitJson;
using System.Text;
using UnityEngine;
namespace Api
{
	public class VoiceExchangeLogic : APILogic
	{
		[HideInInspector]
		public int exchangeId;

		protected override void SetAPI()
		{
			JsonData jsonData = new JsonData();
			jsonData["m_voice_exchange_id"] = exchangeId;
			byteArray = Encoding.UTF8.GetBytes(jsonData.ToJson());

			apiPath = "exchange/voice";
		}

		public override void APICallback(string content)
		{
			// The dialog text is fixed, so nothing here depends on the reply content.
			ResourcesManager.Ins.CreateCommonDialog(Dialog.DialogButtonType.Single, "success_dlg", "交換完了", "交換完了しました。", null, null, null, null);
		}
	}
}
