/*
 * Account migration screen that shows the player code and whether a password is set. The edit
 * button opens one of two dialogs based on has_pw: a change dialog that returns the old and new
 * passwords, or a first-time dialog that returns a single password. Either result is placed on
 * UpdateMigrationLogic and sent. Success destroys the dialog, re-reads the player info and shows a
 * confirmation. Failure shows an error and leaves the dialog open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Api;

public class UIOtherMigrationPanel : UIBase {

    [SerializeField]
    Text UserId;
    [SerializeField]
    Text Password;

    [SerializeField]
    Button Edit;
    [SerializeField]
    Button Cancel;

    /// <summary>
    /// Object of the currently open password dialog, kept so that success can destroy it.
    /// </summary>
    GameObject DLG;
    bool _isSetUserPassword;
    UpdateMigrationLogic logic;

    string successDialogText = string.Empty;

    void Awake(){
        // Reuses an UpdateMigrationLogic already on this object, or adds one.
        logic = (GetComponent<UpdateMigrationLogic>() != null) ? GetComponent<UpdateMigrationLogic>() : gameObject.AddComponent<UpdateMigrationLogic>();
        Edit.onClick.AddListener( () => { OnEditPassword(); });
        Utility.CreateOtherCategory(transform, "引き継ぎ", 1);
    }

    void Init()
    {
        UserId.text = Model.GetInstance.UPDATE_INFO.player.p_code;
        _isSetUserPassword = Model.GetInstance.UPDATE_INFO.player.has_pw;
        // The password itself is never shown here; a set password appears as eight asterisks.
        Password.text = (_isSetUserPassword) ? "********" : string.Empty;
    }

    void OnEditPassword()
    {
        // Uses the flag cached by the last Init, not a fresh read of the model.
        if(_isSetUserPassword){
            Dialog.UIPassUpdateDlg dlg = UIManager.Instance.AddDialog<Dialog.UIPassUpdateDlg>("Prefabs/Other/UIPassUpdateDlg");
            DLG = dlg.gameObject;
            dlg.ShowDialog(SaveUpdatePassword);
        }else{
            Dialog.UIMigrationPassDlg dlg = UIManager.Instance.AddDialog<Dialog.UIMigrationPassDlg>("Prefabs/Other/UIMigrationPassDlg");
            DLG = dlg.gameObject;
            dlg.ShowDialog(SavePassword);
        }
    }

    void SavePassword(string _password)
    {
        logic.pw = _password;
        SendApi();
    }

    void SaveUpdatePassword(string _oldPassword, string _newPassword)
    {
        // A change sends both the old and new passwords; a first-time setting assigns only pw.
        logic.pw = _newPassword;
        logic.old_pw = _oldPassword;
        SendApi();
    }

    void SendApi()
    {
        // The callbacks are reassigned before every send, whichever dialog triggered it.
        logic.complete = UpdatePassWordSuccess;
        logic.error = UpdatePassWordError;
        logic.SendAPI();
    }

    void UpdatePassWordSuccess()
    {
        Destroy(DLG);
        // Init re-reads has_pw from the model so that the next edit opens the matching dialog.
        Init();
        SingleMonoBehaviour<ResourcesManager>.Ins.CreateCommonDialog(Dialog.DialogButtonType.Single, "UpdateMigration/Password/Success", "パスワード設定", (_isSetUserPassword) ? "パスワードを設定しました。" : "パスワードを設定しました。");
    }
    void UpdatePassWordError(string _mes)
    {
        SingleMonoBehaviour<ResourcesManager>.Ins.CreateCommonDialog(Dialog.DialogButtonType.Single, "UpdateMigration/Password/Error", "パスワード設定", _isSetUserPassword ? "パスワードが間違っています。" : "パスワードが間違っています。");
    }

    protected override void OnInit(params object[] args) {
        Init();
    }

    protected override void OnEnter(params object[] args) {
        OnBackKeyClick = Close;
    }

    protected override void OnPause() {}

    protected override void OnExit() {
        PlayDownAnimationAndDestroy();
    }

    protected override void OnResume()
    {
        OnBackKeyClick = Close;
    }

    protected override void BindListener() {}

}
