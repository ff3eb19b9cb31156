/*
 * Sends presentbox/list with no body; the callback reads only the shared Model's present box list.
 */
namespace Api
{
	public class PresentBoxListLogic : APILogic
	{
		protected override void SetAPI()
		{
			apiPath = "presentbox/list";
		}

		public override void APICallback(string content)
		{
			var count = Model.GetInstance.UPDATE_INFO.presentbox_list.Count;
		}
	}
}
