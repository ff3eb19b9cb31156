/*
 * Builds placeholder text for input fields. Each public method writes a template that may hold
 * <min> and <max> tokens, then passes it to a per-field replacer that puts in fixed limits. The
 * limits are user name 1 to 12, password 6 to 12, voice-collage name 1 to 12, serif 1 to 50 and
 * detailed direction 1 to 30. These numbers match the ones Validate enforces, so changing only one
 * side makes the hints and the checks disagree.
 */
namespace TALRORA.Placeholder
{
	/// <summary>
	/// プレースホルダーのテキストを取得
	/// </summary>
	public class PlaceholderText
	{
		/// <summary>
		/// Tokens are replaced as plain text, so any other spelling is left in the output as it is.
		/// </summary>
		const string MIN_KEY = "<min>";
		const string MAX_KEY = "<max>";

		/// <summary>
		/// 登録：ユーザー名を取得
		/// </summary>
		public static string SignUpUserName()
		{
			// After replacement this template becomes 全角12文字以内.
			return UserNamePlaceholderReplace($"全角{MAX_KEY}文字以内");
		}

		/// <summary>
		/// 鉱員設定：新しいユーザー名を取得
		/// </summary>
		public static string ChangeUserName()
		{
			return UserNamePlaceholderReplace($"全角{MAX_KEY}文字以内");
		}


		/// <summary>
		/// 登録：パスワード
		/// </summary>
		public static string PassWord()
		{
			// This template has no tokens, so the replacer returns it unchanged; the same holds
			// for every password prompt here.
			return PassWordPlaceholderReplace($"パスワードを入力してください");
		}

		/// <summary>
		/// 登録：パスワード再入力
		/// </summary>
		public static string PassWordReenter()
		{
			return PassWordPlaceholderReplace($"パスワードを再度入力してください");
		}

		/// <summary>
		/// 鉱員設定：以前のパスワード
		/// </summary>
		public static string UpdatePassWordOld()
		{
			return PassWordPlaceholderReplace($"以前のパスワードを入力してください");
		}

		/// <summary>
		/// 鉱員設定：新しいパスワード
		/// </summary>
		public static string UpdatePassWord()
		{
			return PassWordPlaceholderReplace($"新しいパスワードを入力してください");
		}

		/// <summary>
		/// 鉱員設定：新しいパスワードの再入力
		/// </summary>
		public static string UpdatePassWordReenter()
		{
			return PassWordPlaceholderReplace($"再度パスワードを入力してください");
		}

		/// <summary>
		/// データ引継ぎ：ユーザーID
		/// </summary>
		public static string MigrationUserId()
		{
			// User IDs have no limits here, so UserIdReplace returns the text as given.
			return UserIdReplace($"ユーザーIDを入力してください");
		}

		/// <summary>
		/// データ引継ぎ：パスワード
		/// </summary>
		public static string MigrationPassword()
		{
			return PassWordPlaceholderReplace($"パスワードを入力してください");
		}

		/// <summary>
		/// ボイコラ：ボイコラ名
		/// </summary>
		public static string VoiceCollageName()
		{
			return VoiceCollageNamePlaceholderReplace($"{MAX_KEY}文字以内");
		}

		/// <summary>
		/// ボイコラ投稿：ご希望の収録セリフ
		/// </summary>
		public static string PRSerif()
		{
			return PRSerifPlaceholderReplace($"ご希望の収録セリフを入力してください（{MAX_KEY}文字以内）");
		}

		/// <summary>
		/// ボイコラ投稿：詳細演出
		/// </summary>
		public static string PRDescription()
		{
			return PRDescriptionPlaceholderReplace($"詳細演出、シチュエーションなど（{MAX_KEY}文字以内）");
		}

		#region プレースホルダーのテキスト置き換え

		/// <summary>
		/// ユーザー名のプレースホルダーのテキスト置き換え
		/// </summary>
		static string UserNamePlaceholderReplace(string self)
		{
			// MIN_KEY is replaced before MAX_KEY, but no template in this class contains MIN_KEY,
			// so the minimum never appears.
			return self.Replace(MIN_KEY, 1.ToString()).Replace(MAX_KEY, 12.ToString());
		}

		/// <summary>
		/// パスワードのプレースホルダーのテキスト置き換え
		/// </summary>
		static string PassWordPlaceholderReplace(string self)
		{
			return self.Replace(MIN_KEY, 6.ToString()).Replace(MAX_KEY, 12.ToString());
		}

		/// <summary>
		/// ボイコラ名のプレースホルダーのテキスト置き換え
		/// </summary>
		static string VoiceCollageNamePlaceholderReplace(string self)
		{

			return self.Replace(MIN_KEY, 1.ToString()).Replace(MAX_KEY, 12.ToString());
		}

		/// <summary>
		/// ボイコラ：ご希望の収録セリフのプレースホルダーのテキスト置き換え
		/// </summary>
		static string PRSerifPlaceholderReplace(string self)
		{

			// Serif hints use 50 as the maximum, matching the length check in PRVoiceSerif.
			return self.Replace(MIN_KEY, 1.ToString()).Replace(MAX_KEY, 50.ToString());
		}

		/// <summary>
		/// ボイコラ：詳細演出のプレースホルダーのテキスト置き換え
		/// </summary>
		static string PRDescriptionPlaceholderReplace(string self)
		{

			return self.Replace(MIN_KEY, 1.ToString()).Replace(MAX_KEY, 30.ToString());
		}

		/// <summary>
		/// ユーザーID
		/// </summary>
		static string UserIdReplace(string self)
		{
			return self;
		}
		#endregion プレースホルダーのテキスト置き換え
	}

}
