/*
 * Talk conditions as an enum; the values are ConditionConstants' ids.
 */
public enum ConditionType
{
    /// <summary>キャラクター一覧から選択した時</summary>
    CHARA_SELECT = ConditionConstants.CHARACTER_LIST_SELECT,
}
