/*
 * Maps in-app events to the numeric condition ids of the talk DB. For tap, swipe and shake it
 * picks one of four time-slot ids from the hour that TimeUtil.GetCurrentHour returns. All three
 * properties use the same bucketing rule and read the hour again on every access. Two reads on
 * either side of a slot boundary can therefore return different ids.
 */
using UnityEngine;

public class ConditionConstants
{
	//トークDBコンディション
	public const int SYSTEM_TITLE				= 1;	//タイトルを開いた時
	public const int SYSTEM_MAINTENANCE			= 2;	//メンテナンス開けた時
	public const int SYSTEM_CONTENT				= 3;	//コンテンツ開いた時

	public const int CHARACTER_LIST_VIEW		= 4;	//キャラクター一覧閲覧開いた時
	public const int CHARACTER_LIST_SELECT		= 5;	//キャラクター一覧から選択した時
	public const int CHARACTER_TAP				= 6;	//キャラタップ
	/// <summary>
	/// The slot-specific ids are private, so outside code reaches them only through the hour-based
	/// properties below; the public CHARACTER_TAP id remains available without a time slot.
	/// </summary>
	private const int CHARACTER_TAP_1			= 7;	//キャラタップ_6:00～11:59
	private const int CHARACTER_TAP_2			= 8;	//キャラタップ_12：00～17：59
	private const int CHARACTER_TAP_3			= 9;	//キャラタップ_18：00～23：59
	private const int CHARACTER_TAP_4			= 10;	//キャラタップ_0:00～5:59
	public const int CHARACTER_SWIPE			= 11;	//キャラスワイプ
	private const int CHARACTER_SWIPE_1			= 12;	//キャラスワイプ_6:00～11:59
	private const int CHARACTER_SWIPE_2			= 13;	//キャラスワイプ_12：00～17：59
	private const int CHARACTER_SWIPE_3			= 14;	//キャラスワイプ_18：00～23：59
	private const int CHARACTER_SWIPE_4			= 15;	//キャラスワイプ_0:00～5:59
	public const int CHARACTER_SHAKE			= 16;	//キャラシェイク
	private const int CHARACTER_SHAKE_1			= 17;	//キャラシェイク_6:00～11:59
	private const int CHARACTER_SHAKE_2			= 18;	//キャラシェイク_12：00～17：59
	private const int CHARACTER_SHAKE_3			= 19;	//キャラシェイク_18：00～23：59
	private const int CHARACTER_SHAKE_4			= 20;	//キャラシェイク_0:00～5:59

	public const int NOT_LOGIN_7_DAYS			= 23;	//X日経過時 X=7
	public const int NOT_LOGIN_14_DAYS			= 24;	//X日経過時 X=14

	public const int GIFT_1						= 27;	//酒1贈与
	public const int GIFT_2						= 28;	//酒2贈与
	public const int GIFT_3						= 29;	//酒3贈与
	public const int GIFT_4						= 30;	//酒4贈与

	public const int GACHA_BEFORE				= 31;	//ガチャ操作前
	public const int GACHA_UPGRADE				= 32;	//ガチャ訓練機アップグレード時
	public const int GACHA_GIFT_GET				= 33;	//ガチャ成功_ボイスブースター獲得時
	public const int GACHA_PR_GET				= 34;	//ガチャ成功_訓練技獲得時

	public const int SPEAKING_1					= 35;	//喋り1発動
	public const int SPEAKING_2					= 36;	//喋り2発動
	public const int SPEAKING_3					= 37;	//喋り3発動
	public const int SPEAKING_4					= 38;	//喋り4発動
	public const int USER_INFO_PROMPT			= 39;	//ユーザ情報設定促し

	public const int SPEAKING_5					= 40;	//キャラタイトルで喋り5発動
	public const int SPEAKING_6					= 41;	//キャラタイトルで喋り6発動
	public const int SPEAKING_7					= 42;	//キャラタイトルで喋り7発動

	/// <summary>
	/// Worked case: an hour of 14 fails the first two checks, passes 12 &lt;= 14 &lt; 18 and yields
	/// CHARACTER_TAP_2. Any value below 0, or of 18 and up, falls through to the final branch.
	/// </summary>
	public static int CurrentCharacterTapCondition
	{
		get
		{
			int current = TimeUtil.GetCurrentHour();
			//0:00～5:59
			if(current >= 0 && current < 6)
			{
				return ConditionConstants.CHARACTER_TAP_4;
			}
			//6:00～11:59
			else if(current >= 6 && current < 12)
			{
				return ConditionConstants.CHARACTER_TAP_1;
			}
			//12:00～17:59
			else if(current >= 12 && current < 18)
			{
				return ConditionConstants.CHARACTER_TAP_2;
			}
			//18:00～23:59
			else
			{
				return ConditionConstants.CHARACTER_TAP_3;
			}
		}
	}

	/// <summary>
	/// Uses the same four hour ranges as CurrentCharacterTapCondition but returns the swipe ids;
	/// the branches run in clock order from midnight (4, 1, 2, 3), not in suffix order.
	/// </summary>
	public static int CurrentCharacterSwipeCondition
	{
		get
		{
			int current = TimeUtil.GetCurrentHour();
			//0:00～5:59
			if(current >= 0 && current < 6)
			{
				return ConditionConstants.CHARACTER_SWIPE_4;
			}
			//6:00～11:59
			else if(current >= 6 && current < 12)
			{
				return ConditionConstants.CHARACTER_SWIPE_1;
			}
			//12:00～17:59
			else if(current >= 12 && current < 18)
			{
				return ConditionConstants.CHARACTER_SWIPE_2;
			}
			//18:00～23:59
			else
			{
				return ConditionConstants.CHARACTER_SWIPE_3;
			}
		}
	}

	/// <summary>
	/// Despite its Get prefix this is a read-only property, read without parentheses; it applies
	/// the same four hour ranges and returns the shake ids.
	/// </summary>
	public static int GetCurrentCharacterShakeCondition
	{
		get
		{
			int current = TimeUtil.GetCurrentHour();
			//0:00～5:59
			if(current >= 0 && current < 6)
			{
				return ConditionConstants.CHARACTER_SHAKE_4;
			}
			//6:00～11:59
			else if(current >= 6 && current < 12)
			{
				return ConditionConstants.CHARACTER_SHAKE_1;
			}
			//12:00～17:59
			else if(current >= 12 && current < 18)
			{
				return ConditionConstants.CHARACTER_SHAKE_2;
			}
			//18:00～23:59
			else
			{
				return ConditionConstants.CHARACTER_SHAKE_3;
			}
		}
	}
}
