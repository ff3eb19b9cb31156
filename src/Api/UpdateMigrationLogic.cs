/*
 * Sets or changes the migration password. pw is always passed through Base64Encode into an
 * UpdateMigration body for player/update_migration, and old_pw is added only when it is given.
 */
using System.Text;
using UnityEngine;

namespace Api
{
	public class UpdateMigrationLogic : APILogic
	{
		[HideInInspector]
		public string pw;
		[HideInInspector]
		public string old_pw;

		protected override void SetAPI()
		{
			var request = new UpdateMigration();
			request.pw =  System.Utility.Base64Encode(pw);
			// A null or empty old_pw is skipped, so request.old_pw keeps its default value.
			if(!string.IsNullOrEmpty(old_pw))
			{
				request.old_pw = System.Utility.Base64Encode(old_pw);
			}
			byteArray = Encoding.UTF8.GetBytes(JsonUtility.ToJson(request));

			apiPath = "player/update_migration";
		}

		public override void APICallback(string content)
		{
			
		}
	}
}

[System.Serializable]
public class UpdateMigration
{
	public string pw;
	public string old_pw;
}
