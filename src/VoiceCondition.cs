/*
 * Talk conditions named by the moment a voice plays; the values are ConditionConstants' ids.
 */
public class VoiceCondition
{
    /// <summary>新規プレイヤーにユーザ情報の入力を促す時</summary>
    public const int NewPlayer = ConditionConstants.USER_INFO_PROMPT;
}
