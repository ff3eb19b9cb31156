/*
 * Dialog for changing the manager name. Awake keeps a hidden clone of the input field as a
 * template. Each OK press validates the text and, if it is valid, sends a rename through
 * PlayerChangeNameLogic. It then swaps the live field for a fresh copy of the template. On success
 * the dialog closes and the user data and home panels refresh the displayed name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALRORA.Placeholder;
using Api;

public class UIChangeNameDialog : UIBaseDialog
{
    public InputField input_username;
    /// <summary>
    /// Inactive copy taken after the character limit and placeholder are set, so later copies keep
    /// those settings.
    /// </summary>
    private InputField mInputPrefab;
    private PlayerChangeNameLogic mPlayerChangeNameLogic;
    public string successMsg = string.Empty;

    protected override void Awake()
    {
		mPlayerChangeNameLogic = gameObject.GetOrAddComponent<PlayerChangeNameLogic>();
        Title.text = "マネージャー名変更";
        this.input_username.characterLimit = 15;
        this.input_username.placeholder.GetComponent<Text>().text = PlaceholderText.ChangeUserName();
        this.input_username.OnCustomEndEdit();
        mInputPrefab = Instantiate(this.input_username.gameObject).GetComponent<InputField>();
        mInputPrefab.gameObject.SetActive(false);
        // The parent, position and scale are copied so that the template sits exactly where the
        // original field does.
        mInputPrefab.transform.SetParent(this.input_username.transform.parent);
        mInputPrefab.transform.position = this.input_username.transform.position;
        mInputPrefab.transform.localScale = this.input_username.transform.localScale;
        base.Awake();
    }

    private void OnEnable()
    {
        this.input_username.text = string.Empty;
    }

    protected override void OnOkClick()
    {
        string username = input_username.text;
        // The field is rebuilt below whether or not validation passed, so an invalid entry is
        // cleared as well.
        if (Validate.Name(username))
        {
			mPlayerChangeNameLogic.data = new PlayerChangeNameData();
			mPlayerChangeNameLogic.data.name = username;
			mPlayerChangeNameLogic.complete = ChangeNameComplete;
			mPlayerChangeNameLogic.SendAPI();
        }

        // テキストボックスの初期化
        Destroy(this.input_username.gameObject);
        // The old field survives until the end of the frame because Destroy is deferred. The copy
        // must be activated because the template is inactive.
        this.input_username = Instantiate(mInputPrefab.gameObject).GetComponent<InputField>();
        this.input_username.transform.SetParent(mInputPrefab.transform.parent);
        this.input_username.transform.position = mInputPrefab.transform.position;
        this.input_username.transform.localScale = mInputPrefab.transform.localScale;
        this.input_username.gameObject.SetActive(true);
    }

    private void ChangeNameComplete() {
     	this.DialogDestroy();
        // Both lookups use an as cast, so each panel must be registered and of the expected type
        // for the refresh calls to work.
        var user = UIManager.Instance.GetUIPanel(UIPanelType.UIOtherUserDataPanel) as UIOtherUserDataPanel;
        user.SetData();
        var home = UIManager.Instance.GetUIPanel(UIPanelType.UIHomePanel) as UIHomePanel;
        home.PlayerNameUpdate();
    }
}
