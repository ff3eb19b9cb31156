/*
 * Fetches systeminfo without a loading display and with resend enabled. The callback then takes
 * resource_url from the shared Model and uses it as the server download path.
 */
using UnityEngine;

namespace Api
{
	public class SystemInfoLogic : APILogic
	{

		protected override void SetAPI()
		{
			apiPath = "systeminfo";
			displayLoading = false;
			needResend = true;
		}

		public override void APICallback(string content)
		{
			PathConstant.SERVER_DOWNLOAD_PATH = Model.GetInstance.SYSTEM_INFO.resource_url;
		}

	}
}
