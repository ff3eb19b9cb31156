/*
 * Sends player/signin with no request body; the reply is not read here.
 */
namespace Api
{
	public class SigninLogic : APILogic
	{
		protected override void SetAPI()
		{
			apiPath = "player/signin";
		}

		public override void APICallback(string content)
		{
		}
	}
}
