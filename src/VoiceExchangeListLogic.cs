/*
 * Sends exchange/list with no request body; the reply is not read here.
 */
using Api;

public class VoiceExchangeListLogic : APILogic
{
	protected override void SetAPI()
	{
		apiPath = "exchange/list";
	}

	public override void APICallback(string content)
	{
	}
}
