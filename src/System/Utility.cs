/*
 * Gathers static helpers for clipboard access, Base64 encoding, timestamp formatting, birthday
 * formatting, ellipsis truncation, opening URLs, quitting and building settings categories. The
 * two timestamp paths differ. DateFromTimeStamp shifts a UTC epoch by a fixed nine hours, while
 * TimestampToString starts from the epoch as seen in the device's local zone.
 */
using System.Text;

namespace System
{
    public static class Utility
    {
	    /// <summary>
	    /// Reads and writes the system clipboard through Unity's copy buffer.
	    /// </summary>
	    public static string clipBoard {
		    get {
			    return UnityEngine.GUIUtility.systemCopyBuffer;
		    }
		    set {
			    UnityEngine.GUIUtility.systemCopyBuffer = value;
		    }
	    }
        //--------------------------------------------------
        // 文字列系
        //--------------------------------------------------
        public static string Base64Encode(string plainText)
        {
            // The text is converted to UTF-8 bytes and then Base64-encoded, so ab gives YWI=.
            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }

        //--------------------------------------------------
        // 日付・時刻系
        //--------------------------------------------------

        public static DateTime DateFromTimeStamp(int _timestamp)
        {
            // The result keeps DateTimeKind.Utc even after the nine-hour shift, so a timestamp of
            // 0 gives 1970/01/01 09:00:00.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(_timestamp).AddHours(9);
        }
        public static string StringFormatFromTimeStamp(int _timestamp, string _format = "yyyy/MM/dd HH:mm:ss")
        {
            return DateFromTimeStamp(_timestamp).ToString(_format);
        }

        public static string TimestampToString(long timestamp, string mask = "yyyy/MM/dd HH:mm")
        {
            // The result depends on the device's time zone, unlike DateFromTimeStamp.
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            return startTime.AddSeconds(timestamp).ToString(mask);
        }

        private const string BIRTH_DAY_FORMAT = "{0}/{1}/{2}";
        /// <summary>
        /// 年月日のパディングを行い、スラッシュでつないで表示する
        /// </summary>
        public static string BirthDayFormatter(string y, string m, string d)
        {
            // Each part is zero-padded on the left and longer inputs are kept whole, so 1990, 1, 5
            // gives 1990/01/05.
            return string.Format(BIRTH_DAY_FORMAT, y.PadLeft(4, '0'), m.PadLeft(2, '0'), d.PadLeft(2, '0'));
        }

        //--------------------------------------------------
        //  Webビュー表示
        //--------------------------------------------------

        public static void OutWebUrlLink(string url, string urlText = "")
        {
            UnityEngine.Application.OpenURL(url);
        }

	    public static void ApplicationQuit()
        {
            UnityEngine.Application.Quit();
        }

        #region 文字列三点リーダー
        public static string OverFormatterDetail(string text, int limit)
        {
            StringBuilder sb = new StringBuilder();
            // Running width: each half-width character counts 0.6 and every other character counts
            // 1.
            float fHalfCnt = 0;

            foreach(char c in text)
            {
                if(Custom.StrContains.ExtensionStrContains.IsHalf(c.ToString()))
                {
                    fHalfCnt += 0.6f;
                }
                else // 全角　、　指定外文字
                {
                    fHalfCnt += 1;
                }

                if(fHalfCnt <= limit)
                {
                    sb.Append(c);
                }
                else
                {
                    // At the first overflow, the last accepted character is also dropped before
                    // the ellipsis is added. For example, limit 2 with three full-width characters
                    // keeps one character plus "...".
                    return sb.ToString().Substring(0, sb.Length - 1) + "...";
                }
            }

            // Text that never goes over the limit is returned unchanged.
            return text;
        }

		
		public static string OverFormatter(this string text, int limit)
		{
			if(text.Length <= limit)
			{
				return text;
			}
			// Keeps limit minus one characters, so abcdef with limit 4 gives abc...
			return text.Substring(0, limit - 1) + "...";
		}

        #endregion

        /// <summary>
        /// 【移行】設定画面にその他のカテゴリを作成する
        /// </summary>
        public static UIOtherCategory CreateOtherCategory(
                UnityEngine.Transform parent,
            string title,
            int sortOrderIndex = 0)
        {
            var otherCategory = ResourcesManager.Ins.GetPrefab<UIOtherCategory>("Prefabs/Other/UIOtherCategory");
            // worldPositionStays false keeps the prefab's local layout under the new parent, and
            // the sibling index then sets its place in the list.
            otherCategory.transform.SetParent(parent, false);
            otherCategory.transform.SetSiblingIndex(sortOrderIndex);
            otherCategory.SetTitles(title);
            return otherCategory;
        }
		
		public static int GemHighCut(this int num)
        {
            // Caps the value at 999999, so any value of 1000000 or more returns 999999.
            if(num >= 1000000)
            {
                return 999999;
            }
			return num;
		}
    }
}
