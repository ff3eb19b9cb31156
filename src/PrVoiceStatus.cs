/*
 * Review state of an ordered PR voice (PlayerPRVoiceDetail.status): 1 is finished (PRListLogic),
 * 2 sent back with a reason (result_desc) so the player may order it again.
 */
public enum PrVoiceStatus
{
    /// <summary>差戻し</summary>
    Remanded = 2,
}
