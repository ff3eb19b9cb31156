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
        logic = gameObject.GetOrAddComponent<PRListLogic>();
        Utility.CreateOtherCategory(transform, GeneralConstants.OtherCategory.PR_VOICE, 1);
    }

    void Refresh()
    {
        logic.complete = CreateCellList;
        logic.SendAPI();
    }

    void CreateCellList()
    {
        foreach (Transform child in scrollRect.content)
        {
            Destroy(child.gameObject);
        }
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
        if (txt_empty != null)
        {
            txt_empty.gameObject.SetActive(count == 0);
        }
    }

    void CreateCell(PlayerPRVoice pr)
    {
        GameObject cell = ResourcesManager.Ins.GetPrefab(PrefabConstant.OWNTICKET_CELL);
        cell.transform.SetParent(scrollRect.content, false);
        cell.SetActive(true);

        int characterId = pr.m_character_id == 0 ? 1 : pr.m_character_id;
        var character = CSVManager.Ins.GetCharacter(characterId);
        SetText(cell, "txt_chara", character != null ? character.name : string.Empty);
        SetText(cell, "txt_status", StatusText(pr));
        SetText(cell, "txt_limit", pr.is_used
            ? "依頼日：" + Utility.TimestampToString(pr.order_at, "yyyy/MM/dd")
            : "期限：" + Utility.TimestampToString(pr.end_at, "yyyy/MM/dd HH:mm"));
        Transform icon = cell.transform.Find("img_icon");
        if (icon != null)
        {
            icon.GetComponent<Image>().sprite = ResourcesManager.Ins.GetCharacterIconById(characterId);
        }
        cell.GetComponent<Button>().onClick.AddListener(() => OnClickCell(pr));
    }

    static void SetText(GameObject cell, string path, string text)
    {
        Transform t = cell.transform.Find(path);
        if (t != null)
        {
            t.GetComponent<Text>().text = text;
        }
    }

    static bool IsEditable(PlayerPRVoice pr)
    {
        return !pr.is_used || pr.detail == null || pr.detail.status == (int)PrVoiceStatus.Remanded;
    }

    static string StatusText(PlayerPRVoice pr)
    {
        if (!pr.is_used || pr.detail == null)
        {
            return "未使用";
        }
        if (pr.detail.status == (int)PrVoiceStatus.Remanded)
        {
            return "差し戻し";
        }
        return pr.detail.status == STATUS_FINISHED ? "完成" : "依頼中";
    }

    void OnClickCell(PlayerPRVoice pr)
    {
        PlayClicSound(SoundSE.SE01.ToString());
        PRCharacterMotionList = CSVManager.Ins.GetPrCharacterMotionList(pr.m_character_id == 0 ? 1 : pr.m_character_id);
        if (IsEditable(pr))
        {
            UIManager.Instance.ShowPanel(UIPanelType.UIVoiceEdit);
            UIManager.Instance.GetUIPanel<UIVoiceEdit>(UIPanelType.UIVoiceEdit).SetPRData(pr);
            return;
        }
        UIManager.Instance.ShowPanel(UIPanelType.UIOtherCommonVoiceDetailPanel);
        var detailPanel = UIManager.Instance.GetUIPanel<UIOtherCommonVoiceDetailPanel>(UIPanelType.UIOtherCommonVoiceDetailPanel);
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
        CommonController.Tutorial(TutorialPage.PRVoiceOrder);
        Refresh();
    }

    protected override void OnPause() {}

    protected override void OnExit()
    {
        PlayDownAnimtionAndDestroy();
    }

    protected override void OnResume()
    {
        OnBackKeyClick = Close;
        Refresh();
    }
}
