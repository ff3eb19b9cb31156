/*
 * Base for modal dialogs: on Awake it tints the optional filter panel, labels the buttons and
 * wires OK, cancel and close clicks to their handlers. Each handler plays SE01, destroys the
 * dialog object and then runs the matching action that a subclass has set, if there is one. The
 * back key is bound once, in Awake, to the first active button among close, cancel and OK.
 */
using Constants;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ボタンタイトル、ダイアログタイトルclass
/// </summary>
public class UIBaseDialog : PopupBackKeyCheck
{
    #region member
    // UI:ダイアログタイトル
    [SerializeField]
    protected Text Title;

    [SerializeField]
    protected Text ExistText;

    [SerializeField]
    protected Text ErrorText;

    // UI:有効ボタン
    [SerializeField]
    public Button OkButton;

    // UI:無効ボタン
    [SerializeField]
    public Button CancelButton;

    // UI:閉じるボタン
    [SerializeField]
    public Button CloseButton;

    // UI:フィルターパネル
    [SerializeField]
    protected Image FilterPanel;

    // UI:有効時のAction
    protected System.Action okAction;

    // UI:無効時のAction
    protected System.Action cancelAction;

    // UI:閉じる時のAction
    protected System.Action closeAction;

    /// <summary>
    /// Label for OK when both OK and cancel are visible; a lone OK gets SingleSuccessBtnText
    /// instead.
    /// </summary>
    protected string OkBtnText = "はい";

    protected string CancelBtnText = "いいえ";

    protected string SingleSuccessBtnText = "OK";

    #endregion
    #region unity event
    /// <summary>
    /// InitBtnTitle and SetBackKeyAction read activeInHierarchy, so buttons must be shown or hidden
    /// before Awake runs; toggling them later changes neither the labels nor the back key target.
    /// </summary>
    protected virtual void Awake()
	{
        InitFilterPanel();
        InitBtnTitle();
        InitBtn();
    }
    #endregion
    #region method
    protected void InitFilterPanel()
    {
        if (FilterPanel != null)
        {
            FilterPanel.color = GeneralConstants.DLG_FILTER_COLOR;
        }
    }
    // ボタン名初期化
    protected void InitBtn()
    {
        // UI有効ボタンをイベントと紐を付ける
        if (OkButton != null)
        {
            OkButton.onClick.AddListener(OnOkClick);
        }

        // UI無効ボタンをイベントと紐を付ける
        if (CancelButton != null)
        {
            CancelButton.onClick.AddListener(OnCancelClick);
        }

        // UI閉じるボタンをイベントと紐を付ける
        if (CloseButton != null)
        {
            CloseButton.onClick.AddListener(OnCloseClick);
        }

        SetBackKeyAction();
	}

    private void SetBackKeyAction()
    {
        OnBackKeyClick = GetBackKeyAction();
    }

    // 戻るボタンActionを取得
    private System.Action GetBackKeyAction()
    {
        // Priority is close, then cancel, then OK; for example, with close hidden and cancel
        // active, back acts as cancel. Returns null when none of them is active.
        if (CloseButton != null && CloseButton.gameObject.activeInHierarchy)
        {
            //閉じるボタン設定
            return OnCloseClick;
        }
        else if (CancelButton != null && CancelButton.gameObject.activeInHierarchy)
        {
            // いいえボタン設定
            return OnCancelClick;
        }
        else if (OkButton != null && OkButton.gameObject.activeInHierarchy)
        {
            // はいボタン設定
            return OnOkClick;
        }

        return null;
    }

    // ボタンタイトル初期化
    protected void InitBtnTitle()
    {
        if (OkButton != null && OkButton.gameObject.activeInHierarchy &&
            CancelButton != null && CancelButton.gameObject.activeInHierarchy)
        {
            OkButton.GetComponentInChildren<Text>().text = OkBtnText;
        }
        else if(OkButton != null && OkButton.gameObject.activeInHierarchy)
        {
            OkButton.GetComponentInChildren<Text>().text = SingleSuccessBtnText;
        }

        if (CancelButton != null)
        {
            // Passing true also finds a Text under an inactive object, so the cancel label is set
            // even when the cancel button is hidden.
            CancelButton.GetComponentInChildren<Text>(true).text = CancelBtnText;
        }
    }

    // ボタン押下時の処理
    protected virtual void OnOkClick()
    {
        SoundManager.Instance.PlaySE(SoundSE.SE01.ToString());
        // Unity defers Destroy until later in the frame, so the dialog still exists while okAction
        // runs.
        DialogDestroy();
        if (okAction != null)
        {
            okAction();
        }
    }

    protected virtual void OnCancelClick()
    {
        SoundManager.Instance.PlaySE(SoundSE.SE01.ToString());
        DialogDestroy();
        if (cancelAction != null)
        {
            cancelAction();
        }
    }

    protected virtual void OnCloseClick()
    {
        SoundManager.Instance.PlaySE(SoundSE.SE01.ToString());
        DialogDestroy();
        if (closeAction != null)
        {
            closeAction();
        }
    }

    /// <summary>
    /// Virtual so subclasses can change teardown; all three click handlers go through it.
    /// </summary>
    protected virtual void DialogDestroy()
    {
        Destroy(gameObject);
    }
    #endregion
}
