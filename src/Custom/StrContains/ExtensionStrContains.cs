/*
 * Tells whether a string is all half-width: each char is at most U+007E or within U+FF61–U+FF9F;
 * null or empty gives false.
 */
namespace Custom.StrContains
{
	/// <summary>
	/// 文字種の判定
	/// </summary>
	public static class ExtensionStrContains
	{
		/// <summary>
		/// 半角文字（ASCII・半角カナ）だけの文字列か
		/// </summary>
		public static bool IsHalf(this string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return false;
			}
			foreach (char c in str)
			{
				if (c > '\u007E' && (c < '\uFF61' || c > '\uFF9F'))
				{
					return false;
				}
			}
			return true;
		}
	}
}
