/*
 * Validates player names and text and returns false at the first failed check. The checks are null
 * or empty input, length limits, surrogate characters and the NG word list NgList. That list is
 * read from the CSVManager held on the shared "Managers" object, which is created on first use if
 * it is missing.
 */
using UnityEngine;

public class NGChecker
{
	/// <summary>
	/// NGワードチェック
	/// </summary>
	/// <returns></returns>
	public static bool CheckNGWord(string userName, int maxLength, int minLength = 0)
	{
		// NGワードチェック
		if (string.IsNullOrEmpty(userName))
		{
			return false;
		}
		
		// 桁数オーバー
		if (userName.Length > maxLength)
		{
			// Length counts UTF-16 code units, so with maxLength 10 an 11-unit name fails.
			// minLength defaults to 0, which leaves only the empty check as the lower bound.
			return false;
		}

		// 桁数アンダー
		if (userName.Length < minLength)
		{
			return false;
		}

		// 書き込み文字から禁止文字が配列したか検索
		for (var i = 0; i < userName.Length; i++)
		{
			// サロゲートペア
			if (System.Char.IsSurrogate(userName[i]))
			{
				// Any surrogate half fails, so emoji and other characters outside the Basic
				// Multilingual Plane are rejected.
				return false;
			}
		}

		// NG配列を抽出
		var lists = SingleMonoBehaviour<CSVManager>.Ins.NgList;

		// チェック
		for (int i = 0; i < lists.Count; i++)
		{
			// 書き込み文字にNG配列が配列したか検索
			if (userName.IndexOf(lists[i].name.Trim()) != -1)
			{
				// Each entry is trimmed before a culture-sensitive substring search. A banned word
				// anywhere in the name rejects it.
				return false;
			}
		}

		return true;
	}


	/// <summary>
	/// NGワードチェック 渡された文字列のNGワードを検索
	/// </summary>
	/// <returns></returns>
	public static bool CheckNGWord(string _word)
	{
		// NG配列を抽出
		var lists = SingleMonoBehaviour<CSVManager>.Ins.NgList;

		// チェック
		for (int i = 0; i < lists.Count; i++)
		{
			// 書き込み文字にNG配列が配列したか検索
			if (_word.IndexOf(lists[i].name.Trim()) != -1)
			{
				// This overload skips the null, length and surrogate checks and only searches for
				// NG words.
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// 禁止文字チェック 渡された文字列の禁止文字を検索
	/// </summary>
	/// <returns></returns>
	public static bool CheckBanWord(string _word)
	{
		// 書き込み文字から禁止文字が配列したか検索
		for (var i = 0; i < _word.Length; i++)
		{
			// サロゲートペア
			if (System.Char.IsSurrogate(_word[i]))
			{
				return false;
			}
		}

		return true;
	}
}
