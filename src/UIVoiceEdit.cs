using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets the player draft or revise a voice order for one character: a line of dialogue, a direction
/// note and a motion. The draft is sent on to a confirmation panel.
/// </summary>
public class UIVoiceEdit : UIBase {
    public Image CharaIconImage;
    [SerializeField]
    private Text CharaNameAndCVNameText;
    [SerializeField]
    private Text CharDescriptionText;

    private string _charaName;
    private string _cvName;
    private string _charaDescription;

    [SerializeField]
    private InputField _voiceTextInputField;
    [SerializeField]
    private InputField DescriptionInputField;
    [SerializeField]
    private Dropdown MotionSelectButton;
    [SerializeField]
    private Button ConfirmButton;

    // エラー
    [SerializeField]
    private GameObject ContainerError;
    [SerializeField]
    private Text ErrorText;

    // 依頼時の注意事項
    [SerializeField]
    private Text NoticeTitle;
    [SerializeField]
    private Text NoticeBody;

    // データ
    private Api.PlayerPRVoice mPlayerPRVoice;

    /// <summary>
    /// Filled from the CSV data for the order's character. Dropdown options are built from this
    /// list in the same order, so a dropdown index doubles as an index into it; both OnConfirm and
    /// SetPRData rely on that.
    /// </summary>
    public List<MCharacterMotionCSVStructure> _m_motionList = new List<MCharacterMotionCSVStructure>();

    private void Awake() {
        MotionSelectButton.onValueChanged.AddListener(showMotionSelectView);
        ConfirmButton.onClick.AddListener(OnConfirm);
        // The dialogue field accepts at most 53 characters and the description field at most 33.
        // The notice text shown below counts punctuation and symbols as characters too.
        _voiceTextInputField.characterLimit = 53;
        DescriptionInputField.characterLimit = 33;
        /* 依頼時の注意事項 */
        NoticeTitle.text = "注意事項";
        NoticeBody.text = "【入力フォームに関する規定】\n・全ての入力フォームにおいて、句読点・記号等も1\n文字としてカウントされます。\n・依頼完了後の内容変更・キャンセルはできません。\n【入力内容に関する規定】\n・以下の表現については、収録不可となります。\n\u3000∟暴力的表現・描写\n\u3000∟著しく性欲を刺激する表現・描写\n\u3000∟犯罪行為及び刑罰法令に抵触する表現・描写\n\u3000∟他者に対する差別的表現・描写\n\u3000∟その他他者の権利を侵害する表現・描写\n・あくまで本作品に登場するキャラクターが収録を行\nうものとなり、以下の内容は収録不可となります。\n\u3000∟担当声優に関する質問、要望、中傷\n\u3000∟担当声優本人として収録要望\n\u3000∟その他担当声優の権利を侵害する表現・描写\n・以下のような他者の商標権又は著作権を侵害するお\nそれのある内容は収録不可となります。\n\u3000∟他作品の登場人物名、登場施設名、その他作品の\n\u3000\u3000 世界観又は作品自体を想起させる名称、表現\n\u3000∟実在の著名人名又は実在の著名人を想起させる名\n\u3000\u3000 称、表現\n\u3000∟他作品の二次創作的内容\n【内容審査に関する規定】\n・執筆いただいた内容は内容審査を行わせていただき\n審査通過後に収録可能となります。\n・以下の場合、事務局側での修正、又は差し戻しを行\nう場合がございます。\n\u3000∟入力規定に反する内容が記載されている場合\n\u3000∟日本語以外の言語、その他難解な言語が使用さ\n\u3000\u3000 れている場合\n\u3000∟正しい文章の体を成しておらず読解が困難な場合\n\u3000∟その他審査基準に反する場合 \n・内容審査基準、修正理由、差し戻し理由については\n\u3000原則として詳細の開示は行いません。\n【収録ボイスに関する規定】\n・収録ボイスのお届けには数か月程度お時間を頂く場\n合がございます。\n・実際の収録ボイスとご依頼者様のイメージは異なる\n場合がございます。\n・収録データ納品後の修正・差し戻し・変更などの対\n応はお受けできません。\n【その他規定】\n・白紙の台本を他人へ貸与、交換、譲渡、売買する行\n為は禁止いたします。";
        // This runs once in Awake, so the end-edit hooks and placeholder texts are attached a
        // single time for the panel's lifetime.
        SetInputFieldCustom();
        Utility.CreateOtherCategory(transform, "台本執筆", 1);
    }

    private void SetInputFieldCustom() {
        TALRORAExtensionInputField.OnCustomEndEdit(this._voiceTextInputField);
        TALRORAExtensionInputField.OnCustomEndEdit(this.DescriptionInputField);
        _voiceTextInputField.placeholder.GetComponent<Text>().text = TALRORA.Placeholder.PlaceholderText.PRSerif();
        DescriptionInputField.placeholder.GetComponent<Text>().text = TALRORA.Placeholder.PlaceholderText.PRDescription();
    }

    /* データから取得できる情報を処理してキャラクターモーションを取得 */
    private void GetCharacterMotionDatas() {
        // This uses the raw m_character_id, without the 0-to-1 fallback that SetPRData applies for
        // the icon and name.
        this._m_motionList = SingleMonoBehaviour<CSVManager>.Ins.GetPrCharacterMotionList(this.mPlayerPRVoice.m_character_id);
    }

    /// <summary>
    /// UIに情報を描画
    /// </summary>
    /// <param name="playerPRVoice"></param>
    public void SetPRData(Api.PlayerPRVoice playerPRVoice) {
        this.mPlayerPRVoice = playerPRVoice;
        // The order matters: the motion list must be loaded before the dropdown is rebuilt from it
        // and before an existing draft's motion_id is looked up in it.
        GetCharacterMotionDatas();
        RefreshDropdownMotionList();
        ConfirmButton.interactable = true;
        ConfirmButton.GetComponent<Image>().color = Color.white;
        MotionSelectButton.interactable = true;
        _voiceTextInputField.interactable = true;
        DescriptionInputField.interactable = true;
        var characterId = playerPRVoice.m_character_id;
        // A character id of 0 is shown as character 1, so the icon, name and description still
        // resolve to a real entry.
        if (characterId == 0) {
            characterId = 1;
        }
        var character = SingleMonoBehaviour<CSVManager>.Ins.GetCharacter(characterId);
        CharaIconImage.sprite = SingleMonoBehaviour<ResourcesManager>.Ins.GetCharacterIconById(characterId);
        // The character name and the voice-actor line are joined with CRLF, so the label shows
        // them on two lines.
        CharaNameAndCVNameText.text = character.name + "\r\n" + "CV." + character.cv_name;
        CharDescriptionText.text = character.pr_description;

        if (mPlayerPRVoice.detail != null) {
            _voiceTextInputField.text = mPlayerPRVoice.detail.serif;
            DescriptionInputField.text = mPlayerPRVoice.detail.description;
            // This finds the position in _m_motionList of the saved motion_id. Because the options
            // share that order, the position is the dropdown index to select.
            MotionSelectButton.value = this._m_motionList.FindIndex(_motion => _motion.id == mPlayerPRVoice.detail.motion_id);
            // Only a Reject status shows the error box, filled with result_desc. Any other status
            // hides it.
            if (mPlayerPRVoice.detail.status == (int)Api.PlayerPRVoice.Detail.Status.Reject) {
                ContainerError.SetActive(true);
                ErrorText.text = mPlayerPRVoice.detail.result_desc;
            } else {
                ContainerError.SetActive(false);
            }
        } else {
            // 新規登録
            _voiceTextInputField.text = string.Empty;
            DescriptionInputField.text = string.Empty;
            // In the new-order branch the first motion is preselected. The error container is not
            // touched here, so it keeps whatever state it already had.
            MotionSelectButton.value = 0;
        }
    }

    private void showMotionSelectView(int v) {
    }

    private void RefreshDropdownMotionList() {
        //候補をクリア
        MotionSelectButton.ClearOptions();
        //候補を追加
        MotionSelectButton.AddOptions(_m_motionList.Select(s => s.display_name).ToList());
        //表示を再更新
        MotionSelectButton.RefreshShownValue();
    }

    /// <summary>
    /// A failed validation just returns without building an order. The serif check runs first, so
    /// the description is checked only after the serif passes.
    /// </summary>
    private void OnConfirm() {
        /* バリデーション処理 */
        if (!Validate.PRVoiceSerif(_voiceTextInputField.text)) {
            return;
        }
        if (!Validate.PRVoiceDetailProduction(DescriptionInputField.text)) {
            return;
        }

        /* 編集した情報を次の画面へ渡す */
        Api.PROrder editPrData = new Api.PROrder();
        // 演出内容
        editPrData.description = DescriptionInputField.text;
        // セリフ
        editPrData.serif = _voiceTextInputField.text;
        // モーション
        editPrData.motion_id = _m_motionList[MotionSelectButton.value].id;
        // プレイヤーPRボイス（指示書）ID
        editPrData.p_id = mPlayerPRVoice.id.ToString();

        // The panel is shown first and then fetched by type, so ShowDetail is called on an
        // instance that is already active.
        UIManager.Instance.ShowPanel(UIPanelType.UIOtherCommonVoiceDetailPanel);
        // 確認画面を表示
        var OtherCommonVoiceDetailPanel = UIManager.Instance.GetUIPanel(UIPanelType.UIOtherCommonVoiceDetailPanel) as UIOtherCommonVoiceDetailPanel;
        OtherCommonVoiceDetailPanel.ShowDetail(editPrData);
    }

    protected override void OnInit(params object[] args) {
    }

    protected override void BindListener() {
    }

    protected override void OnEnter(params object[] args) {

    }

    protected override void OnPause() {

    }

    protected override void OnResume() {

    }

    protected override void OnExit() {
        // Leaving the screen hands off to DestroyThisPanel, so SetPRData has to populate the panel
        // again on the next visit.
        DestroyThisPanel();
    }
}
