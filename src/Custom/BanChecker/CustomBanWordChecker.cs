/*
 * Holds two stateless checks on player text that return true when the text passes. One rejects
 * backslashes and every full-width symbol listed in BAN_SYMBOL. The other rejects half-width
 * katakana.
 */
using UnityEngine;

using System.Text.RegularExpressions;
using System;

namespace Custom.BanChecker
{
    public static class CustomBanWordChecker
    {
        //禁止文字。正規表現使いたくない
        const string BAN_SYMBOL = "、。，．・：；？！゛゜´｀¨＾￣＿〃仝々〆〇―‐／＼∥｜…‥‘’“”（）〔〕［］｛｝〈〉《》「」『』【】＋－±×÷＝≠＜＞≦≧∞∴♂♀°′″℃￥＄￠￡％＃＆＊＠§☆★○●◎◇◆□■△▲▽▼※〒→←↑↓〓∈∋⊆⊇⊂⊃∪∩∧∨￢⇒⇔∀∃∠⊥⌒∂∇≡≒≪≫√∽∝∵∫∬Å‰♯♭♪";

        /// <summary>
        /// 許可されない記号文字を含んでいないか調べる
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static bool NotInSymbolBanWord(string self)
    	{
            // A null string throws here. An empty string passes both loops and returns true.
            for (var i = 0; i < self.Length; i++)
            {
                if (Regex.IsMatch(self[i].ToString(), @"^'[""^$%&*()}{#~?><>,.:;|=+¬_]/*"))
                {
                    return false;
                }
                //バクスラも
                if (Regex.IsMatch(self[i].ToString(), @"\\"))
                {
                    return false;
                }
            }

            // Each listed symbol is searched for as a substring of the whole input, and the first
            // hit rejects it.
            for (var i = 0; i < BAN_SYMBOL.Length; i++)
            {
                if (self.Contains(BAN_SYMBOL[i].ToString()))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 半角ｶﾅが含まれているかチェック
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static bool NotInHalfKana(string self)
        {
            // U+FF61 to U+FF9F is the half-width katakana and punctuation block, so "ｶ" (U+FF76)
            // fails and full-width "カ" passes.
            if (Regex.IsMatch(self, @"[\uFF61-\uFF9F]"))
            {
                return false;
            }

            return true;
        }

    }
}
