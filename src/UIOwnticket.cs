/*
 * Lists the player's PR voice tickets from UPDATE_INFO as cells in a scroll view and sends a
 * tapped ticket to writing, listening or checking the request. Each cell's status text and date
 * come from the same four-way test on the ticket: unused, remanded, finished (status 1) or
 * otherwise pending. Refresh draws the list held in the model at once and asks PRListLogic for
 * pr/list, whose completion draws it again. Refresh runs on enter and on resume, so the list is
 * rebuilt whenever the panel becomes active again. A tapped ticket's character motions go into the
 * static PRCharacterMotionList before the next panel opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Api;
using Constants;

/// <summary>
/// 台本執筆：所持チケット（白紙の台本）と依頼済みの台本の一覧
/// 未使用・差し戻し → UIVoiceEdit で執筆、完成 → ボイスを聞く、それ以外 → 依頼内容の確認
/// </summary>
public class UIOwnticket : UIBase
{
    /// <summary>
    /// 選んだチケットのキャラクターのPR用モーション（UIOtherCommonVoiceDetailPanel が参照）
    /// </summary>
    public static List<MCharacterMotionCSVStructure> PRCharacterMotionList = new List<MCharacterMotionCSVStructure>();

    // PRListLogic がダウンロードに回すのと同じ「完成」のステータス
    const int STATUS_FINISHED = 1;

    [SerializeField]
    ScrollRect scrollRect;
    [SerializeField]
    Text txt_empty;

    PRListLogic logic;

    void Awake()
    {
        // The list logic is fetched or added once here and reused by every Refresh, so it must
        // exist before OnEnter runs.
        logic = gameObject.GetOrAddComponent<PRListLogic>();
        Utility.CreateOtherCategory(transform, GeneralConstants.OtherCategory.PR_VOICE, 1);
    }

    // 手元の一覧（直前の応答で更新済み）をすぐ出し、pr/list の応答で描き直す。
    // 別の応答のコールバック中（依頼完了後の戻り）に送ると APIManager がコールバックを受け付けないため
    void Refresh()
    {
        CreateCellList();
        // complete is assigned before SendAPI so that the response redraws the cells; each Refresh
        // replaces the earlier callback rather than adding another one.
        logic.complete = CreateCellList;
        logic.SendAPI();
    }

    void CreateCellList()
    {
        foreach (Transform child in scrollRect.content)
        {
            // Destroy takes effect at the end of the frame, so the old cells stay under content
            // while the new ones are added; the count below covers only the new cells.
            Destroy(child.gameObject);
        }
        // Unused tickets expire against current_time in SYSTEM_INFO: with now 1000, a ticket
        // ending at 1000 is already hidden and one ending at 1001 is shown. Used tickets are shown
        // whatever their end_at.
        int now = Model.GetInstance.SYSTEM_INFO.current_time;
        int count = 0;
        foreach (PlayerPRVoice pr in Model.GetInstance.UPDATE_INFO.player_pr_voice_list)
        {
            // 期限切れの未使用チケットは出さない
            if (!pr.is_used && pr.end_at <= now)
            {
                continue;
            }
            CreateCell(pr);
            count++;
        }
        txt_empty.text = GeneralConstants.PR_VOICE_NON_OWNTICKET;
        // The empty text is set every time but shown only when no cell was made, which includes
        // the case where every ticket was an expired unused one.
        txt_empty.gameObject.SetActive(count == 0);
    }

    void CreateCell(PlayerPRVoice pr)
    {
        GameObject cell = ResourcesManager.Ins.GetPrefab(PrefabConstant.OWNTICKET_CELL);
        cell.transform.SetParent(scrollRect.content, false);
        cell.SetActive(true);

        SetText(cell, "txt_chara", CSVManager.Ins.GetCharacter(pr.m_character_id).name);
        // The four texts go in ByState's order: unused, rejected, finished, pending.
        SetText(cell, "txt_status", ByState(pr, GeneralConstants.PR_VOICE_ITEM_REQUEST_TYPE_TEXT, GeneralConstants.PR_VOICE_ITEM_REJECTED_TYPE_TEXT,
            GeneralConstants.PR_VOICE_ITEM_ACCEPTANCE_TYPE_TEXT, GeneralConstants.PR_VOICE_ITEM_PENDING_TYPE_TEXT));
        string timeText = ByState(pr, GeneralConstants.PR_VOICE_ITEM_REQUEST_TIME_TEXT, GeneralConstants.PR_VOICE_ITEM_REJECTED_TIME_TEXT,
            GeneralConstants.PR_VOICE_ITEM_ACCEPTANCE_TIME_TEXT, GeneralConstants.PR_VOICE_ITEM_PENDING_TIME_TEXT);
        // The chosen format string gets the date picked by TimeOf as its first argument.
        SetText(cell, "txt_limit", string.Format(timeText, Utility.TimestampToString(TimeOf(pr), GeneralConstants.OWNTICKET_TIME_FORMAT)));
        cell.transform.Find("img_icon").GetComponent<Image>().sprite = ResourcesManager.Ins.GetCharacterIconById(pr.m_character_id);
        // The listener captures this call's pr, so each cell opens its own ticket.
        cell.GetComponent<Button>().onClick.AddListener(() => OnClickCell(pr));
    }

    static void SetText(GameObject cell, string path, string text)
    {
        cell.transform.Find(path).GetComponent<Text>().text = text;
    }

    static bool IsEditable(PlayerPRVoice pr)
    {
        // The status is read only for used tickets; an unused ticket counts as editable without
        // looking at detail.
        return !pr.is_used || pr.detail.status == (int)PrVoiceStatus.Remanded;
    }

    // 未使用・差し戻し・完成・審査中のどれかに応じた文言
    static string ByState(PlayerPRVoice pr, string unused, string rejected, string finished, string pending)
    {
        if (!pr.is_used)
        {
            return unused;
        }
        if (pr.detail.status == (int)PrVoiceStatus.Remanded)
        {
            return rejected;
        }
        // Any status other than Remanded and 1 counts as pending, so a status value not handled
        // here shows the pending text.
        return pr.detail.status == STATUS_FINISHED ? finished : pending;
    }

    // 未使用は使用期限、完成は受取日（審査結果の更新日）、それ以外は依頼日
    static long TimeOf(PlayerPRVoice pr)
    {
        if (!pr.is_used)
        {
            return pr.end_at;
        }
        // Example: a used ticket with status 1 shows detail.updated_at, while a used ticket that
        // is remanded or pending shows order_at.
        return pr.detail.status == STATUS_FINISHED ? pr.detail.updated_at : pr.order_at;
    }

    void OnClickCell(PlayerPRVoice pr)
    {
        PlayClickSound(SoundSE.SE01.ToString());
        // Set before either panel opens, so the opened panel can read the motions of this ticket's
        // character.
        PRCharacterMotionList = CSVManager.Ins.GetPrCharacterMotionList(pr.m_character_id);
        if (IsEditable(pr))
        {
            // Both branches show the panel first and then fetch it with GetUIPanel to hand it the
            // ticket.
            UIManager.Instance.ShowPanel(UIPanelType.UIVoiceEdit);
            UIManager.Instance.GetUIPanel<UIVoiceEdit>(UIPanelType.UIVoiceEdit).SetPRData(pr);
            return;
        }
        UIManager.Instance.ShowPanel(UIPanelType.UIOtherCommonVoiceDetailPanel);
        var detailPanel = UIManager.Instance.GetUIPanel<UIOtherCommonVoiceDetailPanel>(UIPanelType.UIOtherCommonVoiceDetailPanel);
        // Only status 1 reaches the finished view; remanded tickets never get here because
        // IsEditable already sent them to UIVoiceEdit.
        if (pr.detail.status == STATUS_FINISHED)
        {
            detailPanel.ShowDetailFinish(pr);
        }
        else
        {
            detailPanel.ShowDetailConfirm(pr);
        }
    }

    protected override void OnInit(params object[] args) {}

    protected override void BindListener() {}

    protected override void OnEnter(params object[] args)
    {
        transform_Cache.localPosition = Vector3.zero;
        OnBackKeyClick = Close;
        // The tutorial call comes before Refresh, so the list request is sent after it.
        CommonController.Tutorial(TutorialPage.PRVoiceOrder);
        Refresh();
    }

    protected override void OnPause() {}

    protected override void OnExit()
    {
        PlayDownAnimationAndDestroy();
    }

    protected override void OnResume()
    {
        OnBackKeyClick = Close;
        // Redrawing on resume picks up any change made to player_pr_voice_list while another panel
        // was on top.
        Refresh();
    }
}
