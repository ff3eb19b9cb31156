/*
 * Reports a store purchase to the server: SetAPI copies the five receipt fields into an
 * UpdatePurchaseData and posts it as JSON to charge/update_coin.
 */
using Api;
using System.Text;
using UnityEngine;
namespace TALRORA
{
	public class PurchaseLogic : APILogic
	{
		/// <summary>
		/// The caller must assign all five before SetAPI runs, because their values are copied at
		/// that moment.
		/// </summary>
		[HideInInspector]
		public string currency;
		[HideInInspector]
		public string signed_data;
		[HideInInspector]
		public string signature;
		[HideInInspector]
		public string receipt;
		[HideInInspector]
		public string product_id;

	    protected override void SetAPI()
		{
			var updatePurchaseData = 
				new UpdatePurchaseData
				{ 
					currency = currency, 
					signed_data = signed_data, 
					signature = signature, 
					receipt = receipt, 
					product_id = product_id
				};
			
			byteArray = Encoding.UTF8.GetBytes(JsonUtility.ToJson(updatePurchaseData));
			apiPath = "charge/update_coin";

		}
	}
}
