/*
 * Loads replacement rules from the "Replace" JSON text asset in Resources and sorts them into
 * three lists: character pairs, forced key-to-value replacements and deletion keys. Each entry
 * keeps the id of its JSON row. ToHalf and ToFull first apply the forced replacements, then the
 * matching pairs in one direction or the other. Every public method takes an id: only entries with
 * that id are used, and a negative id uses all entries.
 */
using Custom.Replace.Assist;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Custom.Replace
{
	/// <summary>
	/// 半角-全角、置き換え
	/// 	置き換え文字は文字列長さに関係なく置き換わります。
	/// 
	/// 【注意事項】
	/// 	単体文字の場合(is_single = true)、Keyが半角値、Valueが全角値になります。
	/// 	文字列の場合(is_single = false)、halfが半角値の文字列、fullが全角値の文字列になります。
	/// 	 Ex:半角マイナス (-) → 全角ハイフン (－)
	/// 	 
	/// 	また、文字列の場合、全角_半角は文字数を合わせる必要あり。
	/// 	上記のハイフン(-)/(－)は1:1なのでOK。
	/// 
	/// 	ただし、全角文字の中には１字だけで半角二字分となる文字列もあり、以下の処理はハマります。
	/// 	　半角文字列と対応する全角文字列での文字数を設定してください。
	/// 	 Ex:半角ハイフン (-) 　 → 全角ハイフン (－)
	/// 	　Ex:半角感嘆符 (!!) 　→ 全角感嘆符 (！)
	/// 	　Ex:半角数字0 (0)  　 → 全角数字０ (０)
	/// 
	/// 	全角対策で作ったのですが加工しないと半角化できない文字もあり、別途対応が必要になりました。
	/// 	 Ex:全角ハイフン マイナス        ： 全角の [－] ⇔ 半角の [ｰ]
	/// 	 Ex:ローマ数字、４桁以上のローマ数字 ： 全角の [Ⅳ] ⇔ 半角の [IV]
	/// 【注意事項】
	/// </summary>
	public static class ExtensionReplace
	{
		#region 置き換え処理、破棄処理
		/// <summary>置き換えデータ</summary>
		static List<ReplaceClass> ReplaceList = new List<ReplaceClass>();
		/// <summary>強制置き換えデータ</summary>
		static List<ForceReplaceClass> ForceReplaceList = new List<ForceReplaceClass>();
		/// <summary>破棄キーデータ/summary>
		static List<DeleteClass> DeleteKeyList = new List<DeleteClass>();
		/// <summary>
		/// The static constructor fills the lists before any extension method first runs. Init can
		/// be called again later to reload.
		/// </summary>
		static ExtensionReplace() { Init(); }
		/// <summary>
		/// 初期化
		/// </summary>
		public static void Init()
		{
			// Clearing first keeps a repeated Init from adding duplicate entries.
			ReplaceList.Clear();
			ForceReplaceList.Clear();
			DeleteKeyList.Clear();

			// Replace Scriptableを扱う予定だったがjsonで読み込み
			TextAsset resource = Resources.Load<TextAsset>("Replace");
			// Without the asset all lists stay empty, so every method returns its input unchanged.
			if (resource == null) { return; }

			// Json
			List<JsonClass> loadJsonList = JsonUtilityHelper.ListFromJson<JsonClass>(resource.text);
			foreach (JsonClass jsonClass in loadJsonList)
			{
				// is_delete is checked before every other flag, so a delete row never becomes a
				// replacement even if is_force_replace is also set.
				if (jsonClass.is_delete)
					CacheDelete(jsonClass);
				else
					CacheReplace(jsonClass);
			}
		}
		/// <summary>
		/// Json削除データキャッシュ
		/// </summary>
		/// <param name="j"></param>
		private static void CacheDelete(JsonClass j)
		{
			// A single delete row removes its whole key as one string.
			if (j.is_single)
			{
				DeleteKeyList.Add(new DeleteClass(j.id, j.key));
				return;
			}

			string replaceWord = string.Empty;
			// A separator left out of the JSON deserializes as the char default, meaning "no
			// separator".
			if (j.separator != default(char))
			{
				// For example, key "ab,c" with separator ',' gives two delete keys, "ab" and "c".
				string[] deleteKeys = j.key.Split(j.separator);
				for (int i = 0; i < deleteKeys.Length; i++)
				{
					replaceWord = deleteKeys[i];
					DeleteKeyList.Add(new DeleteClass(j.id, replaceWord));
				}
			}
			else
			{
				string deleteKeys = j.key;
				// Without a separator each character is a key of its own: "ab" gives "a" and "b".
				for (int i = 0; i < deleteKeys.Length; i++)
				{
					replaceWord = deleteKeys[i].ToString();
					DeleteKeyList.Add(new DeleteClass(j.id, replaceWord));
				}
			}
		}
		/// <summary>
		/// Json置き換えデータキャッシュ
		/// </summary>
		/// <param name="j"></param>
		private static void CacheReplace(JsonClass j)
		{
			if (j.is_single)
			{
				// A single row with an empty half adds nothing.
				if (j.half != string.Empty)
					ReplaceList.Add(new ReplaceClass(j.id, j.half, j.full));
				return;
			}

			string preWord, postWord;

			// 区切り文字あり & 強制置き換えモード
			if (j.separator != default(char) && j.is_force_replace)
			{
				string[] preKeys = j.key.Split(j.separator);
				string[] postKeys = j.value.Split(j.separator);

				// If key and value split into different counts, the whole row is dropped without
				// any message.
				if (preKeys.Length != postKeys.Length)
					return;

				// Pieces pair up by position: key "A|B" with value "x|y" gives A to x and B to y.
				for (int i = 0; i < preKeys.Length; i++)
				{
					preWord = preKeys[i];
					postWord = postKeys[i];

					ForceReplaceList.Add(new ForceReplaceClass(j.id, preWord, postWord));
				}
				return;
			}
			// 強制上書きモード
			else if (j.is_force_replace)
			{
				// Without a separator, the whole key maps to the whole value.
				if (j.key != string.Empty)
					ForceReplaceList.Add(new ForceReplaceClass(j.id, j.key, j.value));
				return;
			}

			// 文字列の違いによる警告
			if (j.half.Length * j.split_full_count != j.full.Length * j.split_half_count)
			{
				Debug.LogErrorFormat("not used Length Eaque : {0} -> {1} : {2}", j.name, j.half, j.full);
				return;
			}

			// 文字数分回す
			for (int i = 0; i < j.half.Length / j.split_half_count; i++)
			{
				preWord = j.half.Substring(i * j.split_half_count, j.split_half_count);
				postWord = j.full.Substring(i * j.split_full_count, j.split_full_count);
				ReplaceList.Add(new ReplaceClass(j.id, preWord, postWord));
			}
		}

		/// <summary>
		/// 半角に置き換え
		/// </summary>
		/// <param name="self"></param>
		/// <returns></returns>
		public static string ToHalf(this string self, int id = 0)
		{
			string replaceString = ToForceReplace(self, id);
			// The default id is 0, so a call without an id uses only rows whose id is 0.
			List<ReplaceClass> ReplaceData = id < 0 ? ReplaceList : ReplaceList.Where(w => w.id == id).ToList();
			// Pairs are applied one after another in list order, so a later pair works on the
			// output of the earlier ones.
			foreach (ReplaceClass data in ReplaceData)
			{
				if (replaceString.Contains(data.full))
					replaceString = replaceString.Replace(data.full, data.half);
			}
			return replaceString;
		}
		/// <summary>
		/// 全角に置き換え
		/// </summary>
		/// <param name="self"></param>
		/// <returns></returns>
		public static string ToFull(this string self, int id = 0)
		{
			// Forced replacements run before the half-to-full pairs, just as in ToHalf.
			string replaceString = ToForceReplace(self, id);
			List<ReplaceClass> ReplaceData = id < 0 ? ReplaceList : ReplaceList.Where(w => w.id == id).ToList();
			foreach (ReplaceClass data in ReplaceData)
			{
				if (replaceString.Contains(data.half))
					replaceString = replaceString.Replace(data.half, data.full);
			}
			return replaceString;
		}

		/// <summary>
		/// 強制置き換え
		/// </summary>
		/// <param name="self"></param>
		/// <returns></returns>
		public static string ToForceReplace(this string self, int id = 0)
		{
			string replaceString = self;
			List<ForceReplaceClass> ForceReplaceData = id < 0 ? ForceReplaceList : ForceReplaceList.Where(w => w.id == id).ToList();
			foreach (ForceReplaceClass data in ForceReplaceData)
			{
				// Every occurrence of the key is replaced. The Contains check only skips a Replace
				// call that would change nothing.
				if (replaceString.Contains(data.key))
					replaceString = replaceString.Replace(data.key, data.value);
			}
			return replaceString;
		}

		/// <summary>
		/// 文字列破棄
		/// </summary>
		/// <param name="self"></param>
		/// <returns></returns>
		public static string ToDelete(this string self, int id = 0)
		{
			string replaceString = self;
			List<DeleteClass> DeleteKeyData = id < 0 ? DeleteKeyList : DeleteKeyList.Where(w => w.id == id).ToList();
			foreach (DeleteClass data in DeleteKeyData)
			{
				// Every occurrence of each key is removed, in list order.
				if (replaceString.Contains(data.key))
					replaceString = replaceString.Replace(data.key, string.Empty);
			}
			return replaceString;
		}

		/// <summary>
		/// サロゲートペアの除外
		/// </summary>
		/// <param name="self"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public static string ToSurrogateDelete(this string self, int id = 0)
		{
			// The id argument is not used; all surrogate code units are removed.
			return ToSurrogateReplace(self, string.Empty);
		}
		/// <summary>
		/// サロゲートペアの置き換え
		/// </summary>
		/// <param name="self"></param>
		/// <param name="replace_word"></param>
		/// <returns></returns>
		public static string ToSurrogateReplace(this string self, string replace_word)
		{
			string replaceString = self;
			for (int i = 0; i < replaceString.Length; i++)
			{
				// Each surrogate code unit found is replaced everywhere in the string, not just at
				// index i.
				if (char.IsSurrogate(replaceString[i]))
				{
					replaceString = replaceString.Replace(replaceString[i].ToString(), replace_word);
					// After a removal the characters shift left, so i is stepped back to look at
					// the new character at the same index. For example, "a" + high + low + "b"
					// loses the high unit at index 1, then the low unit now at index 1, giving
					// "ab".
					if (string.IsNullOrEmpty(replace_word))
						i--;
				}
			}
			return replaceString;
		}
		#endregion
	}

	/// <summary>Json保存用</summary>
	[System.Serializable]
	class JsonClass
	{
		/// <summary>ID</summary>
		public int id;
		/// <summary>ID名</summary>
		public string name;
		/// <summary>半角</summary>
		public string half;
		/// <summary>全角/summary>
		public string full;
		/// <summary>文字分割数（文頭から文末まで何字ずつ見るか）</summary>
		public int split_half_count = 1;
		/// <summary>文字分割数（文頭から文末まで何字ずつ見るか）</summary>
		public int split_full_count = 1;
		/// <summary> メソッド名を指定変換 </summary>
		public bool is_single;
		/// <summary> 置き換え対象の文字 </summary>
		public string key;
		/// <summary> 置き換え後の文字 </summary>
		public string value;
		/// <summary> 区切り文字 </summary>
		public char separator;
		/// <summary> 強制的に上書きするか </summary>
		public bool is_force_replace;
		/// <summary> 削除するか </summary>
		public bool is_delete;
	}

	/// <summary>置き換えデータクラス</summary>
	[System.Serializable]
	class ReplaceClass
	{
		/// <summary>
		/// ToHalf maps full to half and ToFull maps half to full, using the entries whose id
		/// matches.
		/// </summary>
		public int id;
		public string half;
		public string full;
		public ReplaceClass(int id, string half, string full)
		{
			this.id = id;
			this.half = half;
			this.full = full;
		}
	}

	/// <summary>強制置き換えデータクラス</summary>
	[System.Serializable]
	class ForceReplaceClass
	{
		/// <summary>ID/summary>
		public int id;
		/// <summary>置き換え対象の文字</summary>
		public string key;
		/// <summary>置き換え後の文字</summary>
		public string value;
		public ForceReplaceClass(int id, string key, string value)
		{
			this.id = id;
			this.key = key;
			this.value = value;
		}
	}

	/// <summary>削除データクラス</summary>
	[System.Serializable]
	class DeleteClass
	{
		/// <summary>ID</summary>
		public int id;
		/// <summary>文字列</summary>
		public string key;
		public DeleteClass(int id, string key)
		{
			this.id = id;
			this.key = key;
		}
	}

	namespace Assist
	{
		/// <summary>UnityのJsonUtilityは通常のリストはできない</summary>
		class JsonUtilityHelper
		{
			/// <summary>指定したJsonをリストに変換する</summary>
			/// <typeparam name="T">リストの型</typeparam>
			/// <param name="json">Jsonテキスト</param>
			/// <returns></returns>
			public static List<T> ListFromJson<T>(string json)
			{
				// A top-level JSON array such as [...] becomes {"list": [...]}, an object that
				// JsonUtility can deserialize.
				string newJson = "{ \"list\": " + json + "}";
				Wrapper<T> wrapper = UnityEngine.JsonUtility.FromJson<Wrapper<T>>(newJson);
				return wrapper.list;
			}
			[System.Serializable]
			private class Wrapper<T>
			{
				/// <summary>
				/// The field name must match the "list" key written above.
				/// </summary>
				public List<T> list;
			}
		}
	}
}
