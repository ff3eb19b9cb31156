/*
 * Sends player/tutorial with no request body and no loading display, and ignores the reply.
 */
namespace Api
{
	public class PlayerTutorialLogic : APILogic
	{
		protected override void SetAPI()
		{
			apiPath = "player/tutorial";
			displayLoading = false;
		}

		public override void APICallback(string content)
		{
		}
	}
}
