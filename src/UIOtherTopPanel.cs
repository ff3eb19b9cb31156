/*
 * Builds the list of "Other" menu rows and binds the page's fixed buttons. Awake records eight
 * category and panel pairs in display order and clones the item template once per pair under the
 * scroll content, with each clone's button opening its panel through UIManager. BindListener
 * labels and wires the contact, go-top and credits buttons, and the debug button only when DEVELOP
 * is defined. Entering or resuming makes the back key close the panel, and exiting plays the down
 * animation and then destroys it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Constants;

/// <summary>
/// その他（トップページ）：各メニューへの入口、お問い合わせ、TOPへ戻る
/// </summary>
public class UIOtherTopPanel : UIBase
{
    [SerializeField]
    ScrollRect scrollRect;
    /// <summary>
    /// Template row; every entry is an instantiated copy of it.
    /// </summary>
    [SerializeField]
    UIOtherTopItem item;
    [SerializeField]
    Button btn_contact;
    [SerializeField]
    Button btn_go_top;
    [SerializeField]
    Button btn_credits;
    [SerializeField]
    Button btn_debug;
    // お問い合わせ先（プレハブで与えるアドレス）
    [SerializeField]
    string contactUrl;

    /// <summary>
    /// The order of the AddTopData calls in Awake sets the order of the rows on screen.
    /// </summary>
    List<OtherTopData> topDataList = new List<OtherTopData>();

    void Awake()
    {
        AddTopData(GeneralConstants.OtherCategory.USER_DATA, UIPanelType.UIOtherUserDataPanel);
        AddTopData(GeneralConstants.OtherCategory.MIGRATION, UIPanelType.UIOtherMigrationPanel);
        AddTopData(GeneralConstants.OtherCategory.SUPPORT, UIPanelType.UIOtherHelpPanel);
        AddTopData(GeneralConstants.OtherCategory.OPTION, UIPanelType.UIOtherSoundPanel);
        AddTopData(GeneralConstants.OtherCategory.INFO, UIPanelType.UIHomeInfoPanel);
        AddTopData(GeneralConstants.OtherCategory.PR_VOICE, UIPanelType.UIOwnticket);
        AddTopData(GeneralConstants.OtherCategory.EXCHANGE, UIPanelType.UIExchangePanel);
        AddTopData(GeneralConstants.OtherCategory.SHOP, UIPanelType.UIShopPanel);
        CreateItemList();
        Utility.CreateOtherCategory(transform, GeneralConstants.OtherCategory.TOP, 1);
    }

    void AddTopData(string title, UIPanelType panelType)
    {
        topDataList.Add(new OtherTopData { title = title, panel_type = panelType });
    }

    void CreateItemList()
    {
        foreach (var data in topDataList)
        {
            UIOtherTopItem topItem = Instantiate(item, scrollRect.content);
            topItem.txt_title.text = data.title;
            // Activated explicitly so clones show even when the template is inactive.
            topItem.gameObject.SetActive(true);
            // Copied into a loop-local variable so each listener captures its own panel type.
            var panelType = data.panel_type;
            topItem.btn_item.onClick.AddListener(() => OnClickItem(panelType));
        }
    }

    void OnClickItem(UIPanelType panelType)
    {
        PlayClickSound(SoundSE.SE01.ToString());
        UIManager.Instance.ShowPanel(panelType);
    }

    void OnClickContact()
    {
        PlayClickSound(SoundSE.SE01.ToString());
        Utility.OutWebUrlLink(contactUrl, GeneralConstants.OTHER_BTN_CONTACT_US);
    }

    void OnClickGoTop()
    {
        PlayClickSound(SoundSE.SE01.ToString());
        // The restart runs from the dialog's callback rather than directly, so the player confirms
        // first.
        ResourcesManager.Ins.CreateCommonDialog(Dialog.DialogButtonType.Dual, "GoTopDlg", GeneralConstants.GO_TOP_DLG_TITLE, GeneralConstants.GO_TOP_DLG_TEXT, () => {
            SceneLoader.Ins.RestartSystem();
        });
    }

    void OnClickCredits()
    {
        PlayClickSound(SoundSE.SE01.ToString());
        UIManager.Instance.AddDialog<UIBaseDialog>(PrefabConstant.CREDITS_DLG);
    }

    /// <summary>
    /// Calls to this method are compiled out unless DEVELOP is defined, which leaves btn_debug as
    /// the prefab sets it.
    /// </summary>
    [System.Diagnostics.Conditional("DEVELOP")]
    void SetDebugBtn()
    {
        btn_debug.gameObject.SetActive(true);
        btn_debug.onClick.AddListener(() => UIManager.Instance.AddDialog<UIDebugRootMenu>(PrefabConstant.DEBUG_ROOT_MENU));
    }

    protected override void OnInit(params object[] args) {}

    protected override void BindListener()
    {
        // Labels come from constants at bind time, overriding any text in the prefab.
        btn_contact.GetComponentInChildren<Text>().text = GeneralConstants.OTHER_BTN_CONTACT_US;
        btn_contact.onClick.AddListener(OnClickContact);
        btn_go_top.GetComponentInChildren<Text>().text = GeneralConstants.OTHER_BTN_GO_TOP;
        btn_go_top.onClick.AddListener(OnClickGoTop);
        btn_credits.onClick.AddListener(OnClickCredits);
        SetDebugBtn();
    }

    protected override void OnEnter(params object[] args)
    {
        // Resets the position on every entry, since transitions may have moved the panel.
        transform_Cache.localPosition = Vector3.zero;
        OnBackKeyClick = Close;
    }

    protected override void OnPause() {}

    protected override void OnExit()
    {
        // The panel is destroyed rather than hidden, so Awake rebuilds the list when it opens
        // again.
        PlayDownAnimationAndDestroy();
    }

    protected override void OnResume()
    {
        OnBackKeyClick = Close;
    }
}
