using UnityEngine;

namespace Dialog
{
    /// <summary>
    /// ダイアログボタンタイプ
    /// </summary>
    public enum DialogButtonType
    {
        /// <summary>
        /// ボタンなし
        /// </summary>
        None = 0,

        /// <summary>
        /// 単一ボタン
        /// </summary>
        Single,

        /// <summary>
        /// 複合ボタン
        /// </summary>
        Dual
    }
}
