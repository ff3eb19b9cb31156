/*
 * Central store of the game's fixed values: Japanese dialog titles, bodies and button labels,
 * string.Format templates whose {n} slots callers fill, and input length limits. It also holds
 * asset-bundle and sprite paths, .NET date format patterns, tutorial image names,
 * standing-character heights and the Other-screen menu labels. Everything is const except the
 * dialog filter color, so each value is compiled into its use sites and a change needs the callers
 * rebuilt. Several labels appear as separate identical literals in different groups, so editing
 * one copy leaves the others unchanged.
 */
using UnityEngine;

namespace Constants
{
    public class GeneralConstants
    {
        //AssetBundle名
        public const string ASSETBUNDLE_NAME_CSV = "csv";

		//チュートリアルのAssetBundle名
		public const string ASSETBUNDLE_NAME_TUTORIAL = "sprite_tutorial.assetbundle";

        //スプライト(背景、キャラ以外の)
        public const string SPRITE_ROOT = "Sprite/";

		//アイテムアイコン
        private const string ITEM_ICON_ROOT = SPRITE_ROOT + "ItemIcon/";
        /// <summary>
        /// Built by constant concatenation at compile time: "Sprite/" + "ItemIcon/" + the file name
        /// gives "Sprite/ItemIcon/icon_shop_item_icon01", so renaming either root moves every path
        /// derived from it.
        /// </summary>
        public const string GEM_ICON = ITEM_ICON_ROOT + "icon_shop_item_icon01";

        public const string WARNING = "注意";
        public const string QUIT_APP = "アプリを終了しますか？";
        public const string RESTART_APP = "アプリを再起動します。";
        public const string RESULT_TITLE = "結果";
        public const string NOTIFICATION = "お知らせ";
        public const string FAQ_TITLE = "お問い合わせ";

        /// <summary>
        /// Display names for the main sections in the game's own terms; the identifier names the
        /// feature (ROOT_GACHA, ROOT_EXCHANGE) while the text is the in-game word for it.
        /// </summary>
        public const string ROOT_VOICE_COLLAGE = "ボイコラ";
        public const string ROOT_CHARACTOR = "マネージャー";
        public const string ROOT_GACHA = "演技練習";
        public const string ROOT_EXCHANGE = "演技補習";
        public const string ROOT_SETTINGS = "その他";
        public const string ROOT_GEM = "こえ玉";
        public const string ROOT_COLLECTION = "タレント";
        public const string ROOT_PR_VOICE = "台本執筆";

        /// <summary>
        /// Name of Unity's built-in UI layer, held as a string, so a misspelling here is not caught
        /// by the compiler.
        /// </summary>
        public const string LAYER_UI = "UI";
        /// <summary>
        /// Declared static readonly rather than const because UnityEngine.Color is a struct, which
        /// C# cannot declare const; the value is black at 0.6 alpha.
        /// </summary>
        public static readonly Color DLG_FILTER_COLOR = new Color(0f, 0f, 0f, 0.6f);

        /// <summary>
        /// Written with a leading #, the form Unity rich-text color tags accept.
        /// </summary>
        public const string MAGENTA_HEX = "#FF215A";

		//引き継ぎパスワード更新
		public const string MIGRATION_TITLE = "引き継ぎ";
		public const string MIGRATION_SUCCESS = "引き継ぎ完了しました。";
		public const string MIGRATION_FAILED = "引き継ぎ失敗しました。";

		//不正バージョン
		public const string UPDATE_RESOURCES_VERSION_TITLE = "コンテンツ更新";
		/// <summary>
		/// Each \n is an embedded newline, so these bodies break exactly where written here.
		/// </summary>
		public const string UPDATE_RESOURCES_VERSION_CONTENT = "コンテンツの更新があるため\nタイトル画面に戻ります。";
        public const string APP_UPDATE_TITLE = "バージョン更新";
		public const string APP_UPDATE_CONTENT = "新しいバージョンがあります。\nストアに遷移して更新してください。";
		public const string APP_UPDATE_DIALOG_BTN = "ストアへ";

		//規約系
		public const string TERMS_TITLE = "利用規約";
		public const string TERMS_SUCCESS = "同意する";
		public const string TERMS_CANCEL = "同意しない";

		//キャッシュクリア系
		public const string CACHE_CLEAR = "キャッシュクリア";
		public const string CACHE_CLEAR_CONFIRM = "キャッシュをクリアしますか？";
		public const string CACHE_CLEAR_COMPLETE = "キャッシュクリア完了";

		//ギフト未所持警告文(活用の場合)
		public const string BUYING_GIFT = "を所持していません。\n購入しますか？";
		//コエダマ未所持
		public const string LACK_KOEDAMA = "こえだまを所持していません。";

		//ユーザー情報入力
		public const string USER_INFO_PROMPT_DLG_TITLE = "マネージャー設定";
		public const string TIPS = "プロデュースするタレントを選んでください。";

		//ユーザー情報登録
		public const string REGISTER_DLG_USER_NAME_TITLE = "マネージャー名";
		public const string REGISTER_DLG_USER_NAME_WARNING = "後からでも変更できます";

		public const string REGISTER_DLG_BIRTHDAY_TITLE = "あなたの生年月日";
		public const string REGISTER_DLG_BIRTHDAY_WARNING = "1度入力すると変更できません";

        //ホームメニュー
		public const string HOME_HIDE_MENU_TEXT = "Hide";
		public const string HOME_SHOW_MENU_TEXT = "Show";

        //PRボイスアーリヴァ確認
        public const string PR_VOICE_ARRIVA_DLG_BTN = "図鑑へ";

		//バッジの最大カウント
		public const int HEADER_PRVOICE_BADGE_MAX_COUNT = 99;
		/// <summary>
		/// Two separate constants that hold the same 99, so each badge cap can be changed on its
		/// own.
		/// </summary>
		public const int HEADER_PRESENT_BADGE_MAX_COUNT = 99;

		public const string HOME_INFO_DETAIL_LINK = "外部リンク";

		//プレゼントボックス受け取りダイアログ用文字列
		//受取一括完了
		public const string PRESENT_BOX_GET_TEMP = "プレゼントを{0}件\n受け取りました。";
		public const string PRESENT_BOX_DLG_TITLE = "受け取り";
		//受取可能アイテム無し(受取一括)
		public const string PRESENT_BOX_NOT_GET_ITEM_DLG = "受け取れるアイテムが\nありません。";
		//こえだま
		public const string PRESENT_BOX_KOEDAMA = "こえだま x{0}個";
		//ギフト
		public const string PRESENT_BOX_GIFT = "{0} x{1}個";
		//ボイス
		public const string PRESENT_BOX_VOICE = "{0}";
		//訓練技
		public const string PRESENT_BOX_PR = "{0} x{1}個";
		//受取期限
		public const string PRESENT_BOX_LIMIT_TIME = "受取期限 {0}まで";

		/// <summary>
		/// Joins two already-formatted lines with a newline. For example, a gift line built from
		/// PRESENT_BOX_GIFT with a name and 3 ends in " x3個", and the {0} slot places it above
		/// whatever {1} receives.
		/// </summary>
		public const string PRESENT_BOX_ITEM_TEXT_FORMAT = "{0}\n{1}";

		//上限オーバー時のダイアログ用文字列
		public const string PRESENT_BOX_ITEM_HAS_MAX_LIMIT_DLG_TITLE = "上限達成";
		public const string PRESENT_BOX_ITEM_HAS_MAX_LIMIT_DLG_TEXT = "アイテムの上限に達しています。\n受け取ることができません。";
		//受取アイテムなし単独
		public const string PRESENT_BOX_NOT_GET_ITEM_TITLE = "受け取れるアイテムはありません。";


		//キャラクター編集
		//設定完了ダイアログ
		public const string CHARACTER_CHANGE_TITLE		= "設定完了";
		public const string CHARACTER_CHANGE_SUCCESSFUL = "メイン担当に設定しました。";

		//補填系共通
		//ノーダイヤ未所持警告(ガチャチケットの一枚目表示用)
		public const string NODIA_TITLE = "ギフト未所持";
		//ギフト未所持警告文(一枚目の表示用)
		public const string NODIA_SUPPLEMENTATION = "を所持していません。\n購入しますか？";
		//コエダマ未所持警告文
		public const string NODIA_ERROR_MESSAGE = "こえ玉を所持していません。";


		//ショップ商品選択時
		//ギフト未所持警告(ガチャチケットの一枚目表示用)
		public const string SHOP_CONFIRM_TITLE = "ギフト未所持";
		//ギフト未所持警告文(一枚目の表示用)
		public const string SHOP_CONFIRM_SUPPLEMENTATION = "{0}を所持していません。\n購入しますか？";
		
		//ガチャ
		//交換
		public const string CHANGE_PURCHASE_TITLE = "交換確認";
		/// <summary>
		/// Takes the item name through {0}. BUYING_GIFT and NODIA_SUPPLEMENTATION above start with
		/// "を" and have no slot, so those must be appended after the name rather than passed to
		/// string.Format.
		/// </summary>
		public const string CHANGE_PURCHASE_SUPPLEMENTATION = "{0}を交換しますか？";
		//ギフト補填のショップへ移動するボタンの文字列
		public const string GO_SHOP_FROM_GIFT = "購入する";

		//ガチャ・交換ダイアログ用
		public const string GACHA_DIALOG_TITLE = "確認";
        public const string FREE_GACHA       = "無料で演技練習しますか？";
        /// <summary>
        /// One slot for the practice count; with 10 it reads "こえ玉を消費し10回演技練習しますか？".
        /// </summary>
        public const string GACHA_USE_BODY = "こえ玉を消費し{0}回演技練習しますか？";

        /// <summary>
        /// Formatted with GACHA_SINGLE_COUNT this reads "1回練習する", and with GACHA_MULTI_COUNT
        /// "10回練習する".
        /// </summary>
        public const string GACHA_BTN_TEXT_FORMAT = "{0}回練習する";
        /// <summary>
        /// Takes the start in {0} and the end in {1}. It uses an ASCII tilde, while
        /// EXCHANGE_LIMIT_DATE_FORMAT uses "〜", so the two period lines differ in that character.
        /// </summary>
        public const string GACHA_TERM        = "期間限定：{0} ~ {1}";

        public const string GACHA_COUNT_UNIT_FORMAT = "×{0}";
        /// <summary>
        /// Puts a leading "・" before {0}, with a single space between {0} and {1}.
        /// </summary>
        public const string GACHA_RARITY_FORMAT = "・{0} {1}";

        //練習のデフォ文章
        public const int GACHA_SINGLE_COUNT = 1;
        public const int GACHA_MULTI_COUNT = 10;
        /// <summary>
        /// Each rate line takes one percentage in {0}. The run of dots shortens as the rarity label
        /// lengthens from R to SSR, so edit the three lines together to keep their shape matched.
        /// </summary>
        public const string GACHA_PERCENT_FOR_R = "R ・・・・・・・・{0}%";
        public const string GACHA_PERCENT_FOR_SR = "SR  ・・・・・・・{0}%";
        public const string GACHA_PERCENT_FOR_SSR = "SSR   ・・・・・・{0}%";
        public const string GACHA_DETAIL_DLG_TITLE = "詳細確認";
        public const string GACHA_DETAIL_DLG_VOICE_TITLE = "出現ボイス一覧";
        public const string GACHA_DETAIL_DLG_WARNING_TITLE = "注意事項";
        /// <summary>
        /// A long notice with line breaks placed by hand, some inside words, so any change to the
        /// wording needs its breaks placed again.
        /// </summary>
        public const string GACHA_DETAIL_DLG_NOTICE = "・排出ボイスは定期的に更新されます\n・「1日1回無料ガチャ」は毎日0時にリセットされ\nます。\n・「1日1回無料ガチャ」では、白紙の台本は排出さ\nれません\n・ガチャ開催期間は予告なく変更する場合があります\n・排出割合はボイスごとに異なります\n・おまけの排出割合は30%、「白紙の台本」の排出\n割合は0.12%です\n・それぞれの排出割合は少数第3位を切り捨てて表示\nしているため、合計が100%にならない場合がござ\nいます。\n・獲得ボイスは自動的にボイス一覧に追加されます。\n・既に所持しているボイスが重複して排出される場合\nがございます。\n・既に所有しているボイスを重複して獲得した場合、\n自動的に同レアリティの台本の一節に変換されます。\n・こえ玉（有償）とこえ玉（無償）を両方所持してい\nる場合、こえ玉（有償）が優先して消費されます。";
        public const string GACHA_PROBABILITY = "提供割合";
        public const string GACHA_PURCHASE_DLG_BTN_TITLE = "購入する";
        /// <summary>
        /// The count-suffix templates use different characters: this one uses an ASCII x, while
        /// GACHA_GIFT_FORMAT and GACHA_COUNT_UNIT_FORMAT use ×, so 3 renders as "x3" or "×3".
        /// </summary>
        public const string GACHA_RESULT_ITEM_CLIPS_FORMAT = "x{0}";
        public const string GACHA_GIFT_FORMAT = "×{0}";
        public const string GACHA_ERROR_NOT_HAS_GEM = "こえ玉が足りません。";

        /// <summary>
        /// The {0} value sits on its own line above the fixed "get" message.
        /// </summary>
        public const string GACHA_PRVOICE = "{0}\n白紙の台本をゲット!";

        public const string GACHA_RESULT_GIFT_DLG_TITLE    = "アイテム獲得";

        //ショップ
        public const string PAYMENT_TITLE = "購入処理";
        public const string PAYMENT_SUCCESS = "{0}\nを購入しました。";
        public const string PAYMENT_NON = "購入に失敗しました\n時間を空けてから再度試してください";
        public const string PAYMENT_NON_ITEM = "現在このアイテムは販売されていません。";
		public const string PAYMENT_CHARGE_LIMIT = "今月の課金上限を超えてしまうため\n購入することができません。";
		/// <summary>
		/// Contains a Unity rich-text &lt;color=red&gt; span, which shows as red only on a text
		/// component with rich text enabled; otherwise the tags appear literally.
		/// </summary>
		public const string PAYMENT_BIRTHDAY_WARNING = "仮想通貨の購入には、生年月日の登録が必要です。\n年齢制限により1ヶ月に購入できる金額が決まるため、\n正しく入力してください。\n<color=red>※一度登録した生年月日は変更できません。</color>";

		public const string PAYMENT_RESTORE_EXIST = "中断された購入処理があるため\n処理を再開します。";
		public const string PAYMENT_RESTORE_ERROR = "購入処理が中断されました。\n再度行いますか？\nいいえを選択した場合、次回こえ玉購入画面を開いた際に再開します。";
		public const string PAYMENT_RESTORE_SUCCESS = "購入処理が完了しました。";

        //ボイスコレクション
		public const string VOICE_DELETE_TITLE = "ボイコラリセット";
		public const string VOICE_DELETE_CONTENT = "選択したボイコラの内容を\nリセットします。\nよろしいでしょうか？";

		public const string VOICE_DELETE_ERROR_TITLE = "エラー";
		public const string VOICE_DELETE_ERROR_CONTENT = "削除できません";

		public const string CHANGE_VOICE_NAME_DLG_TITLE = "ボイコラ名変更";

		public const string VOICE_SAVE_TITLE = "ボイコラ保存";
		public const string VOICE_SAVE_CONTENT = "選択したセリフを保存します。\nよろしいでしょうか？";

		public const string VOICE_NOSAVE_TITLE = "ボイコラ未保存";
		public const string VOICE_NOSAVE_CONTENT = "編集内容を保存していません。\n保存前の状態に戻ります。\nよろしいでしょうか？";

		public const string VOICE_BUY_TITLE = "ボイコラ枠拡張";
		public const string VOICE_BUY_CONTENT = "拡張しますか？";
		/// <summary>
		/// Same text as VOICE_BUY_CONTENT plus a blank line and a colored shortage note; the hex is
		/// written out here, not taken from MAGENTA_HEX, so changing that constant does not recolor
		/// this message.
		/// </summary>
		public const string VOICE_BUY_CONTEXT_ERROR = "拡張しますか？\n\n<color=#FF215A>こえ玉が足りません</color>";

		public const string VOICE_CHANGE_NAME_TITLE = "ボイコラ名変更";
		public const string VOICE_CHANGE_NAME_CONTENT = "ボイコラ名を変更しました。";

		public const string VOICE_REMOVE_COMPLETE_TITLE = "ボイコラリセット";
		public const string VOICE_REMOVE_COMPLETE_CONTENT = "リセットしました。";

		public const string VOICE_SAVE_ERROR = "保存できません";
		public const string VOICE_ON_PLAY_ERROR = "再生できません";

		public const string MIGRATION_PASSWORD_TITLE = "パスワード設定";
		public const string SET_MIGRATION_PASSWORD_SUCCESS = "パスワードを設定しました。";
		public const string UPDATE_MIGRATION_PASSWORD_SUCCESS = "変更を完了しました。";
		public const string UPDATE_MIGRATION_PASSWORD_ERROR = "パスワードが間違っています。";

        //交換
		public const string EXCHANGE_VOICE_COMPLETED_TITLE	= "交換完了";
		public const string EXCHANGE_VOICE_COMPLETED_TEXT	= "交換完了しました。";

		//名前変更
		public const string CHANGE_NAME_DLG_TITLE = "マネージャー名変更";

		public const string CHANGE_NAME_SUCCESS_TITLE = "";
		public const string CHANGE_NAME_SUCCESS_TEXT = "変更完了しました。";

        //TOP移動(OTHERとSTORYのとこのTOPへ戻るで使う)
        public const string GO_TOP_DLG_TITLE         = "確認";
        public const string GO_TOP_DLG_TEXT          = "アプリを再起動しますか？";

        //上部ダイアログ内ボタンemun
        public const string OTHER_BTN_GO_TOP        = "TOPへ戻る";
        public const string OTHER_BTN_CONTACT_US    = "お問い合わせ";

        //サウンド設定
        public const string OTHER_SOUND_ON_OFF_TITLE = "OFF/ON";
        public const string OTHER_SOUND_NOTIFICATION_WARNING = "変更は次回アプリ起動時に適用されます。";

        //エクスチェンジ詳細で使用
        public const string EXCHANGE_CHECK_DLG_TITLE = "交換確認";
        public const string EXCHANGE_CHECK_DLG_TEXT  = "このボイスを交換しますか？";

		//交換リストが空の時に表示
        public const string NO_LIST_ITEMS                = "現在、交換できるボイスはありません。";

		//交換アイテムの開催日時
		public const string EXCHANGE_LIMIT_DATE_FORMAT = "期間限定：{0}〜{1}";

		//ガチャチケが0だった時用
		public const string GO_TO_PR_TOP = "台本執筆へ";
		
		//PRボイス編集用スクロールビューテキスト
		public const string PR_VOICE_EDIT_SCROLL_BODY_TEXT_FORMAT = "前ページで入力した セリフ\n{0}\n\n前ページで入力したモーション\n{1}\n\n前ページで入力した演出\n{2}";

		//PRボイス詳細詳細ボタンテキスト
		public const string PR_VOICE_DETAIL_PLAY_VOICE = "ボイスを聞く";
		public const string PR_VOICE_DETAIL_ORDER = "依頼する";

		//PRボイスチケが０だった際の文章
		public const string PR_VOICE_NON_OWNTICKET = "チケットはありません。";

		//PRボイスインフォアリヴァ確認用
		public const string PR_VOICE_ARRIVED = "依頼したセリフが完成しました。";
		public const string PR_VOICE_REJECTED = "依頼したセリフが差戻しされました。";
		

		//PRボイス編集の任せる画面のデフォ
		public const string PR_VOICE_EDIT_ANYTHING		= "おまかせ";
		public const string PR_VOICE_ITEM_LIMIT_TEXT	= "期限切れ";

		//PRボイスリクエスト依頼
		public const string PR_VOICE_ITEM_REQUEST_TYPE_TEXT		= "依頼する";
		public const string PR_VOICE_ITEM_ORDER_CONFIRMATION	= "依頼内容の確認";
		/// <summary>
		/// Each request status pairs a label with a one-slot time line: request uses 使用期限,
		/// acceptance uses 受取日, and both pending and rejected use 依頼日.
		/// </summary>
		public const string PR_VOICE_ITEM_REQUEST_TIME_TEXT		= "使用期限：{0}";

		//PRボイスリクエスト受取
		public const string PR_VOICE_ITEM_ACCEPTANCE_TYPE_TEXT	= "受取完了";
		public const string PR_VOICE_ITEM_ACCEPTANCE_TIME_TEXT	= "受取日：{0}";

		//PRボイスリクエスト依頼中
		public const string PR_VOICE_ITEM_PENDING_TYPE_TEXT		= "依頼中";
		public const string PR_VOICE_ITEM_PENDING_TIME_TEXT		= "依頼日：{0}";

		//PRボイスリクエスト却下
		public const string PR_VOICE_ITEM_REJECTED_TYPE_TEXT	= "差戻し中";
		public const string PR_VOICE_ITEM_REJECTED_TIME_TEXT	= "依頼日：{0}";
		
		//PRボイス依頼完了
		public const string PR_VOICE_ORDER_COMPLETE_TITLE		= "台本執筆";
		public const string PR_VOICE_ORDER_COMPLETE_CONTENT		= "ボイスの収録を依頼しました。";
		//PRボイスアーリヴァ確認
		public const string PR_VOICE_ARRIVAL_DLG_BTN			= "確認する";

		//PRボイス編集の注意画面からのテキスト
		public const string PR_VOICE_EDIT_NOTICE_TITLE			= "注意事項";
		/// <summary>
		/// Written in the same hand-wrapped style as the gacha notice, with full-width spaces and ∟
		/// markers for sub-items; place the breaks again after any change to the wording.
		/// </summary>
		public const string PR_VOICE_EDIT_NOTICE_BODY			= "【入力フォームに関する規定】\n・全ての入力フォームにおいて、句読点・記号等も1\n文字としてカウントされます。\n・依頼完了後の内容変更・キャンセルはできません。\n【入力内容に関する規定】\n・以下の表現については、収録不可となります。\n　∟暴力的表現・描写\n　∟著しく性欲を刺激する表現・描写\n　∟犯罪行為及び刑罰法令に抵触する表現・描写\n　∟他者に対する差別的表現・描写\n　∟その他他者の権利を侵害する表現・描写\n・あくまで本作品に登場するキャラクターが収録を行\nうものとなり、以下の内容は収録不可となります。\n　∟担当声優に関する質問、要望、中傷\n　∟担当声優本人として収録要望\n　∟その他担当声優の権利を侵害する表現・描写\n・以下のような他者の商標権又は著作権を侵害するお\nそれのある内容は収録不可となります。\n　∟他作品の登場人物名、登場施設名、その他作品の\n　　 世界観又は作品自体を想起させる名称、表現\n　∟実在の著名人名又は実在の著名人を想起させる名\n　　 称、表現\n　∟他作品の二次創作的内容\n【内容審査に関する規定】\n・執筆いただいた内容は内容審査を行わせていただき\n審査通過後に収録可能となります。\n・以下の場合、事務局側での修正、又は差し戻しを行\nう場合がございます。\n　∟入力規定に反する内容が記載されている場合\n　∟日本語以外の言語、その他難解な言語が使用さ\n　　 れている場合\n　∟正しい文章の体を成しておらず読解が困難な場合\n　∟その他審査基準に反する場合 \n・内容審査基準、修正理由、差し戻し理由については\n　原則として詳細の開示は行いません。\n【収録ボイスに関する規定】\n・収録ボイスのお届けには数か月程度お時間を頂く場\n合がございます。\n・実際の収録ボイスとご依頼者様のイメージは異なる\n場合がございます。\n・収録データ納品後の修正・差し戻し・変更などの対\n応はお受けできません。\n【その他規定】\n・白紙の台本を他人へ貸与、交換、譲渡、売買する行\n為は禁止いたします。";

        //エラー処理用
        //ダイアログエラー
        public const string ERROR_DLG_TITLE = "エラー";
        /// <summary>
        /// Ends in a colon and has no slot, so the code has to be concatenated after this label.
        /// </summary>
        public const string ERROR_CODE_TEXT = "エラーコード:";
        public const string INTERNET_ERROR = "インターネットに接続してください。";
        public const string INTERNET_TIME_OUT_ERROR = "通信環境の良いところでお試しください。";
        public const string TIME_OUT_TEXT = "タイムアウトエラー";
        public const string MIGRATION_ALREADY_USED = "引き継ぎ済みのアカウントです。\nタイトル画面に戻ります。";
		public const string RES_ERROR_TEMP = "通信中に予期しないエラーが発生しました。\nタイトル画面に戻ります";

        //エラーダイアログ
        public const string BUTTON_TEXT_OK = "はい";
        public const string BUTTON_TEXT_CANCEL = "いいえ";
		public const string BUTTON_SINGLE_SUCCESS_TEXT = "OK";
		//単独ようボタンテキスト(ギフトじゃない単独補填)
		public const string GO_SHOP_BTN_TEXT = "購入する";

		/// <summary>
		/// Here the input-field limit equals the maximum (12), whereas the name and text fields
		/// below allow three characters beyond their maximum.
		/// </summary>
		public const int PASSWORD_MIN_LENGTH = 6;
		public const int PASSWORD_MAX_LENGTH = 12;
		public const int PASSWORD_INPUTFIELD_LIMIT = 12;

		public const int NAME_MIN_LENGTH = 1;
		public const int NAME_MAX_LENGTH = 12;
		/// <summary>
		/// 15 is the maximum of 12 plus 3; the same +3 margin repeats for the PR description (30 to
		/// 33), the serif (50 to 53) and the voice-collage name (12 to 15).
		/// </summary>
		public const int NAME_INPUTFIELD_LIMIT = 15;

		public const int PR_DESCRIPTION_MIN_LENGTH = 1;
		public const int PR_DESCRIPTION_MAX_LENGTH = 30;
		public const int PR_DESCRIPTION_INPUTFIELD_LIMIT = 33;

		public const int PR_SERIF_MIN_LENGTH = 1;
		public const int PR_SERIF_MAX_LENGTH = 50;
		public const int PR_SERIF_INPUTFIELD_LIMIT = 53;

		public const int VOICE_COLLAGE_NAME_MIN_LENGTH = 1;
		public const int VOICE_COLLAGE_NAME_MAX_LENGTH = 12;
		public const int VOICE_COLLAGE_NAME_INPUTFIELD_LIMIT = 15;

		public const int DIALOG_LAYER_FIRST = 111;
		public const int DIALOG_LAYER_END = 120;

		public const int VOICOLA_MIN_COUNT = 2;

        //入力バリデートで使用
        public const string NGWORD_IN_TEXT = "{0}に\n使用不可の文字や単語が含まれています。";
        /// <summary>
        /// BANWORD and NGWORD both take the field name in {0}; only NGWORD breaks the line after
        /// it.
        /// </summary>
        public const string BANWORD_IN_TEXT = "{0}に使用不可の文字が含まれています。";

        public const string PASSWORD_NOT_MATCH = "確認パスワードが一致しません。";

        public const string PASSWORD_NEW_MATCH_OLD = "パスワードが変更されていません。";

        /// <summary>
        /// Used when the input contains nothing but spaces; ERROR_TEMP_EMPTY_WORD below covers
        /// empty input and also names the field.
        /// </summary>
        public const string ERROR_SPACE_ONLY = "スペースのみの入力はできません。";
        /// <summary>
        /// These templates take only the field name in {0}, so one string serves every input,
        /// whether a name, a password or PR text.
        /// </summary>
        public const string ERROR_TEMP_EMPTY_WORD = "{0}が入力されていません。";
		public const string ERROR_TEMP_OVER_WORD = "{0}の入力が制限を超えています。";
		public const string ERROR_TEMP_LESS_WORD = "{0}の文字数が足りません。";

		/// <summary>
		/// Three slots: field name, minimum and maximum. Given a field name, 6 and 12, it yields
		/// three lines, the second "6文字以上12文字以下で" and the last "入力してください。".
		/// </summary>
		public const string ERROR_TEMP_RESTRICTION_WORD = "{0}は\n{1}文字以上{2}文字以下で\n入力してください。";
		
        public const string ERROR_TEMP_NG_FORMAT = "{0}が不正です。";

        public const string DELETE_USER_ID = "ユーザーIDを削除しますか？";

        //単位で使用
        public const string JPY_UNIT = "円";

        //初期化した時の日付
        public const string VALIDATE_INITIAL_DATE = "1800/01/01";
        //利用規約などの使用時間フォーマット
        public const string COMMON_TIME_FORMAT = "yyyy/MM/dd HH:mm:ss";
		//生年月日時間時刻
		public const string BIRTHDAY_FORMAT = "yyyy年 MM月 dd日";
        //お知らせ用時刻
        public const string INFO_TIME_FORMAT = "yyyy/MM/dd HH:mm";
        //ガチャ用時刻
        public const string GACHA_DATE_FORMAT = "yyyy/MM/dd";
        //交換用時間フォーマット
        public const string EXCHANGE_DATE_FORMAT = "yyyy/MM/dd";
        //プレゼントボックス用時間
        public const string PRESENT_BOX_TIME_FORMAT = "yyyy/MM/dd HH:mm";
        //PRボイスアーリヴァチケット
        public const string OWNTICKET_TIME_FORMAT = "yyyy/MM/dd";

        //チュートリアル画像名
        //ホームからの導線
        public const string TUTORIAL_IMAGES_HOME = "0201_Tutorial_Dlg01";
        /// <summary>
        /// Image names are plain strings sharing one prefix, and each feature's series counts up in
        /// its last suffix; the compiler does not check them against any asset.
        /// </summary>
        public const string TUTORIAL_IMAGES_HOMECONVERSATION = "0201_Tutorial_Dlg02";

        //贈り物
        public const string TUTORIAL_IMAGES_GIFT_1 = "0201_Tutorial_Dlg03_1";
        public const string TUTORIAL_IMAGES_GIFT_2 = "0201_Tutorial_Dlg03_2";
        //ボイスコレクション
        public const string TUTORIAL_IMAGES_VOICECOLLAGE_1 = "0201_Tutorial_Dlg04_1";
        public const string TUTORIAL_IMAGES_VOICECOLLAGE_2 = "0201_Tutorial_Dlg04_2";
        public const string TUTORIAL_IMAGES_VOICECOLLAGE_3 = "0201_Tutorial_Dlg04_3";
        public const string TUTORIAL_IMAGES_VOICECOLLAGE_4 = "0201_Tutorial_Dlg04_4";
        //PRボイス
        public const string TUTORIAL_IMAGES_PRVOICEORDER_1 = "0201_Tutorial_Dlg05_1";
        public const string TUTORIAL_IMAGES_PRVOICEORDER_2 = "0201_Tutorial_Dlg05_2";
        public const string TUTORIAL_IMAGES_PRVOICEORDER_3 = "0201_Tutorial_Dlg05_3";
        public const string TUTORIAL_IMAGES_PRVOICEORDER_4 = "0201_Tutorial_Dlg05_4";
        //ガチャ
        public const string TUTORIAL_IMAGES_GACHA_1 = "0201_Tutorial_Dlg06_1";
        public const string TUTORIAL_IMAGES_GACHA_2 = "0201_Tutorial_Dlg06_2";
        public const string TUTORIAL_IMAGES_GACHA_3 = "0201_Tutorial_Dlg06_3";
        //交換所
        public const string TUTORIAL_IMAGES_EXCHANGE_1 = "0201_Tutorial_Dlg07_1";
        public const string TUTORIAL_IMAGES_EXCHANGE_2 = "0201_Tutorial_Dlg07_2";

		//立ち絵高さ
		public const float Character_Height_1 = -2.0f;
		/// <summary>
		/// Negative offsets that grow in size from Character_Height_1 (-2.0) to Character_Height_6
		/// (-3.1).
		/// </summary>
		public const float Character_Height_2 = -2.3f;
		public const float Character_Height_3 = -2.5f;
		public const float Character_Height_4 = -2.6f;
		public const float Character_Height_5 = -2.8f;
		public const float Character_Height_6 = -3.1f;
		//立ち絵ポジション
		public const string CHARACTER_POS_HOME = "HOME";
		/// <summary>
		/// Upper-case string keys naming the three screens where a standing picture is placed.
		/// </summary>
		public const string CHARACTER_POS_VOICE_COLLAGE = "VOICE_COLLAGE";
		public const string CHARACTER_POS_COLLECTION = "COLLECTION";

		//プレースホルダーテキスト
		public const string SIGNUP_USER_NAME_PLACEHOLDER = "全角<max>文字以内";
		/// <summary>
		/// These placeholders carry a literal &lt;max&gt; token rather than a {0} slot, so
		/// string.Format leaves it untouched; filling it in needs a text replacement.
		/// </summary>
		public const string CHANGE_USER_NAME_PLACEHOLDER = "全角<max>文字以内";
		public const string PASSWORD_PLACEHOLDER = "パスワードを入力してください";
		public const string PASSWORD_REENTER_PLACEHOLDER = "パスワードを再度入力してください";
		public const string PASSWORD_UPDATE_OLD_PLACEHOLDER = "以前のパスワードを入力してください";
		public const string PASSWORD_UPDATE_PLACEHOLDER = "新しいパスワードを入力してください";
		public const string PASSWORD_UPDATE_REENTER_PLACEHOLDER = "再度パスワードを入力してください";

		public const string MIGRATION_USER_ID_PLACEHOLDER = "ユーザーIDを入力してください";
		public const string MIGRATION_PASSWORD_PLACEHOLDER = "パスワードを入力してください";
		
		public const string VOICE_COLLAGE_NAME_DLG_PLACEHOLDER = "<max>文字以内";

		public const string PR_SERIF_PLACEHOLDER = "ご希望の収録セリフを入力してください（<max>文字以内）";
		public const string PR_DESCRIPTION_PLACEHOLDER = "詳細演出、シチュエーションなど（<max>文字以内）";

		//生年月日用placeHolder
		public const string BIRTHDAY_YEARS_PLACEHOLDER = "1900年";
		/// <summary>
		/// Placeholder samples written with the same 年, 月 and 日 units that BIRTHDAY_FORMAT
		/// produces.
		/// </summary>
		public const string BIRTHDAY_MONTHS_PLACEHOLDER = "01月";
		public const string BIRTHDAY_DAYS_PLACEHOLDER = "01日";

		//その他画面(左メニュー)のカテゴリ名
		public struct OtherCategory
		{
			/// <summary>
			/// A nested struct that holds only consts and is reached as
			/// GeneralConstants.OtherCategory.TOP without any instance. TOP, MIGRATION, PR_VOICE
			/// and EXCHANGE repeat the text of ROOT_SETTINGS, MIGRATION_TITLE, ROOT_PR_VOICE and
			/// ROOT_EXCHANGE as separate literals.
			/// </summary>
			public const string TOP = "その他";
			public const string USER_DATA = "ユーザー情報";
			public const string MIGRATION = "引き継ぎ";
			public const string SUPPORT = "ヘルプ";
			public const string OPTION = "設定";
			public const string INFO = "お知らせ";

			public const string PR_VOICE = "台本執筆";
			public const string EXCHANGE = "演技補習";
			/// <summary>
			/// Menu label for the gem purchase screen; it adds 購入 to the gem name that ROOT_GEM
			/// holds on its own.
			/// </summary>
			public const string SHOP = "こえ玉購入";
		}

		
    }
}
