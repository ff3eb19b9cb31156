/*
 * Validates user input for names, passwords, dates and voice-collage text, and shows an error
 * dialog for the first rule that fails. Each public method stores its error callback in the shared
 * static _errorAction before running its checks. Every failing check calls ValidateErrorDialog,
 * which passes that callback on. The checks run in a fixed order and return false at the first
 * failure, so one call shows at most one dialog.
 */
namespace System
{
	using UnityEngine;
	using Api;

	using TALRORA.Placeholder;

	using Dialog;

	/// <summary>
	/// 各定数のバリデート（検出）を定義
	/// </summary>
	public class Validate : MonoBehaviour
	{
		/// <summary>
		/// Shared by every call, so the dialog raised during a validation uses the callback stored
		/// by the most recent public call.
		/// </summary>
		private static Action _errorAction = null;
		private const string PASS_TITLE = "パスワード";
		private const string NAME_TITLE = "マネージャー名";
		private const string TIME_TITLE = "日付";
		private const string SERIF_TITLE = "セリフ";
		private const string DETAIL_PRODUCTION_TITLE = "詳細演出";
		private const string VOICE_COLLAGE_NAME = "ボイコラ名";

		#region 共通
		/// <summary>
		/// ユーザー名の共通バリデート
		/// 全角12文字以内
		/// 空文字不可
		/// NGワード含む不可
		/// </summary>
		public static bool Name(string _name, Action errorAction = null)
		{
			_errorAction = errorAction;
			// CommonValidate covers length 1 to 12, space-only text, NG words, banned words and
			// half-width kana. Symbols and any space are rejected after that.
			if (!CommonValidate(NAME_TITLE, _name, 1, 12, errorAction)) return false;
			if (!NameInSymbol(NAME_TITLE, _name)) return false;
			if (!IsNotInSpace(NAME_TITLE, _name)) return false;

			return true;
		}

		/// <summary>
		/// パスワードのバリデート
		/// 6文字以上12文字以内
		/// </summary>
		public static bool PassWord(string _pass, Action errorAction = null)
		{
			_errorAction = errorAction;
			// Length counts UTF-16 characters, not display width, so six half-width characters and
			// six full-width characters both pass.
			if(!CheckLength(PASS_TITLE, _pass, 6, 12)) return false;
			return true;
		}

		/// <summary>
		/// パスワード関連のバリデート
		/// 6文字以上12文字以内
		/// </summary>
		public static bool PassWord(string _newPass, string _newPass_reentry, string _old_password = null, Action errorAction = null)
		{
			_errorAction = errorAction;
			// The order is old password length, new password length, the unchanged check, then the
			// re-entry match. For example, old abcdef and new abcdef pass both length checks but
			// fail as unchanged.
			if(_old_password != null)
			{
				//古いパスワードのバリデーション
				if(!PassWord(_old_password, errorAction)) return false;
			}

			//新しいパスワードのバリデーション
			if(!PassWord(_newPass, errorAction)) return false;

			//古いパスワードが設定してある場合
			if (_old_password != null && _old_password == _newPass)
			{
				ValidateErrorDialog("パスワードが変更されていません。");
				return false;
			}
			if (_newPass != _newPass_reentry)
			{
				ValidateErrorDialog("確認パスワードが一致しません。");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 日付バリデート
		/// 日付形式であること
		/// サーバー日時より未来不可
		/// 1800/01/01より前不可
		/// </summary>
		public static bool TimeDate(string _date, Action errorAction = null)
		{
			_errorAction = errorAction;
			// The server time is read before parsing. The checks then run in this order: date
			// format, not after server time, not before 1800/01/01.
			DateTime outputTime = new DateTime();
			var currentTime = SystemInformation.GetInstance.current_time;
			if (!IsDateFormat(TIME_TITLE, _date, out outputTime)) return false;
			// Server time goes through DateFromTimeStamp, so it gets the same nine-hour shift
			// before it is compared with the parsed input.
			if (!IsWillTimeDate(TIME_TITLE, Utility.DateFromTimeStamp(currentTime), outputTime)) return false;
			if (!InitialDate(TIME_TITLE, outputTime)) return false;

			return true;
		}

		/// <summary>
		/// ボイコラ投稿：ご希望の収録セリフ
		/// </summary>
		public static bool PRVoiceSerif(string _word, Action errorAction = null)
		{
			_errorAction = errorAction;
			if(!CommonValidate(SERIF_TITLE, _word, 1, 50, errorAction)) return false;
			return true;
		}

		/// <summary>
		/// ボイコラ投稿：詳細演出
		/// </summary>
		public static bool PRVoiceDetailProduction(string _word, Action errorAction = null)
		{
			_errorAction = errorAction;
			if (!CheckLength(DETAIL_PRODUCTION_TITLE, _word, 1, 30)) return false;
			// Unlike CommonValidate, this does not check NG words; it checks only banned words and
			// half-width kana after length and spaces.
			if (!SpaceOnly(DETAIL_PRODUCTION_TITLE, _word)) return false;
			if (!BanWord(DETAIL_PRODUCTION_TITLE, _word)) return false;
			if(!NameInHalfKana(DETAIL_PRODUCTION_TITLE, _word)) return false;

			return true;
		}

		/// <summary>
		/// ボイコラ：ボイコラ名
		/// </summary>
		public static bool VoiceCollageName(string _word, Action errorAction = null)
		{
			_errorAction = errorAction;
			if(!CommonValidate(VOICE_COLLAGE_NAME, _word, 1, 12, errorAction)) return false;
			return true;
		}
		#endregion 共通

		#region 個別
		/// <summary>
		/// 共通バリデート
		/// 空文字不可
		/// NGワード含む不可
		/// </summary>
		/// <param name="title">タイトル</param>
		/// <param name="_word">ワード</param>
		/// <param name="minLength">最小文字列</param>
		/// <param name="maxLength">最大文字列</param>
		/// <param name="errorAction">エラー時の挙動</param>
		public static bool CommonValidate(string title, string _word, int minLength, int maxLength, Action errorAction = null)
		{
			_errorAction = errorAction;
			if (!CheckLength(title, _word, minLength, maxLength)) return false;
			if (!SpaceOnly(title, _word)) return false;
			if (!NGWord(title, _word)) return false;
			if (!BanWord(title, _word)) return false;
			if (!NameInHalfKana(title, _word)) return false;

			return true;
		}

		/// <summary>
		/// 文字列制限
		/// </summary>
		static bool CheckLength(string title, string _word, int minLength, int maxLength)
		{
			// If either bound fails, one combined message names both limits.
			if (!MaxOverLength(title, _word, maxLength) || !LessLength(title, _word, minLength))
			{
				ValidateErrorDialog($"{title}は\n{minLength}文字以上{maxLength}文字以下で\n入力してください。");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 上限値
		/// </summary>
		static bool MaxOverLength(string title, string _word, int maxLength)
		{
			// A length equal to maxLength passes; only longer text fails.
			if (_word.Length > maxLength)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 下限値
		/// </summary>
		static bool LessLength(string title, string _word, int minLength)
		{
			if (_word.Length < minLength)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 空文字列チェック
		/// </summary>
		static bool EmptyLength(string title, string _word)
		{
			// Catches only null or empty text; whitespace-only text is handled by SpaceOnly.
			if (string.IsNullOrEmpty(_word))
			{
				ValidateErrorDialog($"{title}が入力されていません。");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 空白文字チェック
		/// </summary>
		static bool SpaceOnly(string title, string _word)
		{
			// Trim removes leading and trailing whitespace, so three spaces become empty and fail,
			// while a letter with spaces around it passes.
			if (string.IsNullOrEmpty(_word.Trim()))
			{
				ValidateErrorDialog($"スペースのみの入力はできません。");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 全角・半角スペースが含まれているかどうか
		/// </summary>
		static bool IsNotInSpace(string title, string _word)
		{
			// Checks both the full-width space and the ASCII space; tabs are not checked here.
			if (_word.Contains("　") || _word.Contains(" "))
			{
				ValidateErrorDialog($"{title}が不正です。");
				return false;
			}
			return true;
		}

		/// <summary>
		/// NGワードのチェック
		/// </summary>
		static bool NGWord(string title, string _word)
		{
			// A false result from NGChecker means the word is rejected.
			if (!NGChecker.CheckNGWord(_word))
			{
				ValidateErrorDialog($"{title}に\n使用不可の文字や単語が含まれています。");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 禁止ワードのチェック
		/// </summary>
		static bool BanWord(string title, string _word)
		{
			if (!NGChecker.CheckBanWord(_word))
			{
				ValidateErrorDialog($"{title}に使用不可の文字が含まれています。");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 日付情報が1800/01/01以上（1800/01/01）
		/// </summary>
		static bool InitialDate(string title, DateTime _time)
		{
			// Exactly 1800/01/01 passes and only earlier dates fail. The literal is parsed with
			// the current culture.
			if (_time < DateTime.Parse("1800/01/01"))
			{
				ValidateErrorDialog($"{title}が不正です。");
				return false;
			}
			return true;
		}

		/// <summary>
		/// サーバーとして扱う日付情報より未来の日付を禁止
		/// </summary>
		static bool IsWillTimeDate(string title, DateTime _SystemTime, DateTime _time)
		{
			// A time equal to the server time passes; only later times fail.
			if (_time > _SystemTime)
			{
				ValidateErrorDialog($"{title}が不正です。");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 日付型の判定
		/// </summary>
		static bool IsDateFormat(string title, string _time, out DateTime outputTime)
		{
			// TryParse follows the current culture. On failure, outputTime is DateTime.MinValue
			// and false is returned.
			if (!DateTime.TryParse(_time, out outputTime))
			{
				ValidateErrorDialog($"{title}が不正です。");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 名前用のシンボルチェック
		/// </summary>
		static bool NameInSymbol(string title, string _word)
		{

			// The symbol rules come from CustomBanWordChecker, and a false result rejects the
			// name.
			if (!Custom.BanChecker.CustomBanWordChecker.NotInSymbolBanWord(_word))
			{
				ValidateErrorDialog($"{title}が不正です。");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 半角カタカナが含まれているかどうか
		/// </summary>
		static bool NameInHalfKana(string title, string _word)
		{
			if (!Custom.BanChecker.CustomBanWordChecker.NotInHalfKana(_word))
			{
				ValidateErrorDialog($"{title}が不正です。");
				return false;
			}
			return true;
		}

		/// <summary>
		/// エラーダイアログ
		/// </summary>
		static void ValidateErrorDialog(string _text)
		{
			// Shows a single-button dialog named ValidateErrorDialog and hands over the callback
			// last stored in _errorAction.
			ResourcesManager.Ins.CreateCommonDialog(DialogButtonType.Single, "ValidateErrorDialog", "エラー", _text, _errorAction);
		}
		#endregion 個別
	}
}
