/// <summary>
/// UI面板TYPE
/// </summary>

public enum UIPanelType
{
    /// <summary>
    /// 起動
    /// </summary>
    UIStartUpPanel,
    /// <summary>
    /// 活動UI
    /// </summary>
    UIHomePanel,
    /// <summary>
    /// プレゼントUI
    /// </summary>
    UIPresentPanel,

    /// <summary>
    /// ホーム情報UI
    /// </summary>
    UIHomeInfoPanel,

    /// <summary>
    /// ホーム情報詳細UI
    /// </summary>
    UIHomeInfoDetailPanel,

    /// <summary>
    /// 発言選択UI
    /// </summary>
    UISpeakingPanel,

    /// <summary>
    /// 贈り物UI
    /// </summary>
    UIGiftPanel,

    /// <summary>
    /// その他（ヘルプ）UI
    /// </summary>
    UIOtherHelpPanel,

    /// <summary>
    /// その他（トップページ）UI
    /// </summary>
    UIOtherTopPanel,

    /// <summary>
    /// その他（ユーザデータ）UI
    /// </summary>
    UIOtherUserDataPanel,

    /// <summary>
    /// その他（サポート）UI
    /// </summary>
    UIOtherSupportPanel,

    /// <summary>
    /// その他（サウンド）UI
    /// </summary>
    UIOtherSoundPanel,

    /// <summary>
    /// その他（移行）UI
    /// </summary>
    UIOtherMigrationPanel,

    /// <summary>
    /// ボイスエディット
    /// </summary>
    UIVoiceEdit,

    /// <summary>
    /// チケットを見る
    /// </summary>
    UIOwnticket,


    /// <summary>
    /// プレイヤー一覧
    /// </summary>
    UICharaListPanel,

    /// <summary>
    /// ボイス編集画面
    /// </summary>
    UIVoiceEditingPanel,

    /// <summary>
    /// ボイス編集の音声追加画面
    /// </summary>
    UIVoiceEditingAddPanel,


    /// <summary>
    /// カード編集画面
    /// </summary>
    UICardCollagePanel,

    /// <summary>
    /// ショップ
    /// </summary>
    UIShopPanel,

    /// <summary>
    /// ガチャ
    /// </summary>
    UIGachaPanel,

    /// <summary>
    /// ガチャ詳細
    /// </summary>
    UIGachaDetailPanel,

    /// <summary>
    /// 交換所
    /// </summary>
    UIExchangePanel,

    /// <summary>
    /// ガチャ結果
    /// </summary>
    UIGachaResultPanel,

    /// <summary>
    /// プレゼント確定ダイアログ
    /// </summary>
    UIGachaGiftDlg,

    /// <summary>
    /// ボイス一覧詳細
    /// </summary>
    UIOtherCommonVoiceDetailPanel,
}
