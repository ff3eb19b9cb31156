/// <summary>
/// Holds the relative server endpoint paths by feature (player, present box, charge, information,
/// voice collage, gacha, exchange, gift), plus the numeric result codes a response can carry.
/// PREFIX is a separate "api/" segment; the endpoint strings do not include it. Error codes fall
/// into groups: the 1000s describe the player's account, the 2000s maintenance, outdated app or
/// resource versions, review and API-token problems, and the 3000s server restart states.
/// RESPONSE_CODE_IS_OK is 200, the success value. All members are constants and no logic lives
/// here.
/// </summary>
public class APIConstant
{
	/// <summary>APIアドレスのプレフィックス</summary>
	public const string PREFIX="api/";

	// システム情報取得
	/// <summary>システム情報取得</summary>
	public const string SYSTEMINFO="systeminfo";

	// プレイヤー
	/// <summary>サインアップ</summary>
	public const string SIGNUP="player/signup";

	/// <summary>サインイン</summary>
	public const string SIGNIN="player/signin";

	/// <summary>引き継ぎ用アカウント更新</summary>
	public const string UPDATE_MIGRATION="player/update_migration";

	/// <summary>引き継ぎ</summary>
	public const string MIGRATION="player/migration";

	/// <summary>キャラクター獲得</summary>
	public const string PLAYER_CHARACTER="player/character";

	/// <summary>名前を変える</summary>
	public const string PLAYER_CHANGENAME="player/updatename";

	// プレゼント
	/// <summary>プレゼント一覧取得</summary>
	public const string PRESENTBOX_LIST="presentbox/list";

	/// <summary>プレゼントを受け取る</summary>
	public const string PRESENTBOX_RECEIVE="presentbox/receive";

	// 課金
	/// <summary>コイン最終更新値取得</summary>
	public const string CHARGE_UPDATE_COIN="charge/update_coin";

	/// <summary>利用枠制限有無</summary>
	public const string CHARGE_LIMIT="charge/limit";

	// インフォメーション
	/// <summary>インフォメーション一覧取得</summary>
	public const string INFORMATION_LIST="information/list";

	// 宣伝
	/// <summary>宣伝</summary>
	public const string PR_LIST="pr/list";

	// 宣伝（注文）
	/// <summary>宣伝（注文）</summary>
	public const string PR_ORDER="pr/order";

	// ボイ専
	/// <summary>ボイ専一覧取得</summary>
	public const string VOICECOLLAGE_LIST="voicecollage/list";

	/// <summary>ボイ専更新</summary>
	public const string VOICECOLLAGE_UPDATE="voicecollage/update";

	/// <summary>ボイ専拡張</summary>
	public const string VOICECOLLAGE_EXTEND="voicecollage/extend";

	// ガチャ
	/// <summary>ガチャ</summary>
	public const string GACHA_DO="gacha/do";

	/// <summary>ガチャラインナップ</summary>
	public const string GACHA_LIST="gacha/list";

	// 交換
	/// <summary>交換</summary>
	public const string EXCHANGE_LIST="exchange/list";

	/// <summary>交換</summary>
	public const string EXCHANGE_VOICE="exchange/voice";

	// ギフト（ボイス着せ替え）
	/// <summary>ギフト（ボイス着せ替え）</summary>
	public const string GIFT_GIVE="gift/give";
	/// <summary>ギフト（コイン購入）</summary>
	public const string GIFT_BUY="gift/buy";

	// 利用規約同意
	/// <summary>利用規約同意</summary>
	public const string TUTORIAL_COMPLETE="player/tutorial";

	/// <summary>
	/// ユーザーが存在しない時レスポンスされるエラーコード
	/// </summary>
	public const int ERROR_USER_UNDEFINED = 1001;

	/// <summary>
	/// ユーザーがBANされているときレスポンスされるエラーコード
	/// </summary>
	public const int ERROR_USER_BANNED = 1002;

	/// <summary>
	/// サーバのメンテナンス中時レスポンスされるエラーコード
	/// </summary>
	public const int ERROR_CODE_MAINTENANCE = 2001;
	
	/// <summary>
	/// アプリのバージョンが古い時レスポンスされるエラーコード
	/// </summary>
	public const int ERROR_CODE_APP_VERSION = 2002;
	
	/// <summary>
	/// リソースのバージョンが古い時レスポンスされるエラーコード
	/// </summary>
	public const int ERROR_CODE_RESOURCE_VERSION = 2003;
	
	/// <summary>
	/// レビューが行われていないときレスポンスされるエラーコード
	/// </summary>
	public const int ERROR_CODE_REVIEW = 2004;

	/// <summary>
	/// apiTokenが間違っているときレスポンスされるエラーコード
	/// </summary>
	public const int ERROR_CODE_APITOKEN = 2006;

	/// <summary>
	/// プレイヤーのサーバ情報削除中
	/// </summary>
	public const int ERROR_CODE_SERVER_RESTART = 3000;

	/// <summary>
	/// サーバ再起動でプレイヤーのプレイできない表示用エラー
	/// </summary>
	public const int ERROR_CODE_SERVER_MSG = 3001;

	/// <summary>
	/// リクエストの結果（200:OK）
	/// </summary>
	public const int RESPONSE_CODE_IS_OK = 200;

}
