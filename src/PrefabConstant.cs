/// <summary>
/// Names the prefab resource paths for the game's screens, dialogs, effects and debug menus as
/// compile-time string constants. Each path is built by joining a private root folder with
/// subfolders and a file name, with no extension. For example, CREDITS_DLG nests under
/// START_UP_ROOT and gives "Prefabs/StartUp/Support/UICreditsDlg". LOADING has no trailing slash,
/// so LOADING_SHORT adds its own "/". CONTENTS_DOWNLOAD_ROOT is the only public root.
/// CONFIRM_PURCHASE and SHOP_CONFIRM_DLG hold the same string, as do NAV_TO_SHOP and
/// SHOP_CONFIRM_NODIA, so a path change must be made in each of them.
/// </summary>
public class PrefabConstant
{

    //--
    // プレハブが配置されているルートパス
    //--
    private const string PREFAB_ROOT = "Prefabs/";

    //--
    // チュートリアル用
    //--
    private const string TUTORIAL_ROOT = PREFAB_ROOT + "Tutorial/";
    // チュートリアルダイアログ
    public const string TUTORIAL_DIALOG = TUTORIAL_ROOT + "TutorialDIalog";

    //--
    // スタートアップ用
    //--
    private const string START_UP_ROOT = PREFAB_ROOT + "StartUp/";
    // 移行ダイアログ
    public const string MIGRATION_DLG = START_UP_ROOT + "UIMigrationDlg";
    // 利用規約ダイアログ
    public const string TERMS_DLG = START_UP_ROOT + "UITermsDlg";
    // ユーザー情報promptダイアログ
    public const string USERINFOPROMPT_DLG = START_UP_ROOT + "UIUserInfoPromptDlg";

    //--
    // サポート用
    //--
    private const string SUPPORT_ROOT = START_UP_ROOT + "Support/";
    // クレジットダイアログ
    public const string CREDITS_DLG = SUPPORT_ROOT + "UICreditsDlg";

    //--
    // 共通
    //--
    private const string COMMON_ROOT = PREFAB_ROOT + "Common/";
    // ローディング
    public const string LOADING = COMMON_ROOT + "Loading";
    // ローディング共通
    public const string LOADING_SHORT = LOADING + "/UILoadingShort";

    //--
    // 共通ダイアログ
    //--
    private const string DIALOG_ROOT = COMMON_ROOT + "Dialog/";
    // 共通ダイアログ系レイアウト
    public const string UIDIALOG = DIALOG_ROOT + "UIDialog";
    // ユーザーネーム変更ダイアログ
    public const string UI_CHANGENAME_DIALOG = DIALOG_ROOT + "UIChangeNameDialog";

    //--
    // タッチエフェクト
    //--
    // タッチエフェクト
    public const string TOUCH_EFFECT = COMMON_ROOT + "TouchEffect";

    //--
    // スワイプエフェクト
    //--
    // スワイプエフェクト
    public const string SWIPE_EFFECT = COMMON_ROOT + "SwipeEffect";

    //--
    // ゲーム本編内に表示するダウンロードコンテンツ
    //--
    public const string CONTENTS_DOWNLOAD_ROOT = COMMON_ROOT + "ContentsDownload/";
    // キャラクターダウンロード
    public const string CHARACTER_CONTENT_PREFAB_PATH = CONTENTS_DOWNLOAD_ROOT + "UICharacterContent";

    //--
    // セリフビューワ
    //--
    // セリフビューワ
    public const string SERIF_VIEWER = COMMON_ROOT + "dialogue";

    //--
    // ショップ
    //--
    private const string SHOP_ROOT = PREFAB_ROOT + "Shop/";
    // ショップ画面_ダイヤトップ
    public const string SHOP_UI_DIATOP_CELL = SHOP_ROOT + "UIDiaTopCell";
    // 年齢確認ダイアログ
    public const string AGE_CONFIRM_DLG = SHOP_ROOT + "UIAgeConfirmDlg";

    //--
    // もらったボイスコレクション
    //--
    private const string OTHER_ROOT = PREFAB_ROOT + "Other/";
    // 所持チケットダイアログ
    public const string OWNTICKET = OTHER_ROOT + "UIOwnticket";
    // 所持チケットセル
    public const string OWNTICKET_CELL = OTHER_ROOT + "UIOwnticketCell";


    //--
    // ボイスエディット
    //--
    // ボイスエディット
    public const string VOICE_EDIT = OTHER_ROOT + "UIVoiceEdit";

    //--
    // 移行確認ダイアログ
    //--
    // 移行確認ダイアログ
    public const string MIGRATION_PASS_DLG = OTHER_ROOT + "UIMigrationPassDlg";

    //--
    // パス更新ダイアログ
    //--
    // パス更新ダイアログ
    public const string PASS_UPDATE_DLG = OTHER_ROOT + "UIPassUpdateDlg";
    // UIOtherCategory
    public const string OTHER_CATEGORY = OTHER_ROOT + "UIOtherCategory";


    //--
    // ボイス交換
    //--
    private const string EXCHANGE_ROOT = OTHER_ROOT + "Exchange/";

    // ボイス交換
    // ボイス交換セル
    public const string EXCHANGE_ITEM = EXCHANGE_ROOT + "UIExchangeItem";
    // ボイス交換ダイアログ
    public const string EXCHANGE_DLG = EXCHANGE_ROOT + "UIExchange_Dlg";

    //--
    // ガチャ
    //--
    private const string GACHA_ROOT = PREFAB_ROOT + "gacha/";
    // ガチャ詳細ダイアログ
    public const string GACHA_DETAIL_DLG = GACHA_ROOT + "UIGachaDetailDlg";
    // ガチャアイテム購入ダイアログ
    public const string GACHA_PURCHASE_DLG = GACHA_ROOT + "Gacha_Purchase_Dlg";

    //--
    // プレゼントボックス
    //--
    private const string GIFT_ROOT = PREFAB_ROOT + "Gift/";
    // 購入確認ダイアログ
    public const string CONFIRM_PURCHASE = GIFT_ROOT + "UIShopConfirmDlg";
    // ダイヤ不足の場合のダイアログ
    public const string NAV_TO_SHOP = GIFT_ROOT + "ShopConfirmDlg/UINoDia";

    // ショップ確認ダイアログ
    // 購入確認ダイアログ
    public const string SHOP_CONFIRM_DLG = GIFT_ROOT + "UIShopConfirmDlg";
    // ダイヤ不足の場合のダイアログ
    public const string SHOP_CONFIRM_NODIA = GIFT_ROOT + "ShopConfirmDlg/UINoDia";

    //--
    // Home画面関連
    //--
    private const string HOME_ROOT = PREFAB_ROOT + "Home/";
    // HOME画面アイテムリスト
    private const string HOME_ITEM_ROOT = HOME_ROOT + "Item/";
    // HOME画面アイテムリスト（プレゼント箱が配置されているセル）
    public const string HOME_ITEM_PRESENT = HOME_ITEM_ROOT + "Item_presentBox";
    // HOME画面ボイス到着ダイアログ
    public const string PR_VOICE_ARRIVAL_DLG = HOME_ROOT + "UIPRVoiceArrivalDlg";
    // HOME画面情報セル
    public const string HOME_INFO_CELL = HOME_ROOT + "UIHomeInfoCell";

    //--
    // 共通のボイスコレクション受け取り機能
    //--
    private const string VOICE_COLLAGE_ROOT = PREFAB_ROOT + "VoiceCollage/";
    // 名前を変更するダイアログ
    public const string CHANGE_VOICE_NAME_DLG = VOICE_COLLAGE_ROOT + "UIChangeVoiceNameDialog";
    // ボイスコレクションアイテム追加ダイアログ
    public const string VC_DIALOG_ADD_ITEM = VOICE_COLLAGE_ROOT + "UIDialog_addItem";

    // デバッグ用プレハブルート
    private const string DEBUG_PREFABS_ROOT = PREFAB_ROOT + "Debug/";
    // デバッグルートメニュー
    public const string DEBUG_ROOT_MENU = DEBUG_PREFABS_ROOT + "UIDebugRootMenu";
    // デバッグメニュー詳細
    public const string DEBUG_MENU_DETAIL = DEBUG_PREFABS_ROOT + "UIDebugMenuDetail";

}
