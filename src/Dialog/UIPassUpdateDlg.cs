/*
 * A password-change dialog with three fields (current, new, repeat), each given the same length
 * limit and placeholder text on Awake. ShowDialog must run before OK is pressed: it keeps the
 * caller's callback and points the base dialog's okAction at OnComplete. OnComplete hides the
 * dialog while the entries are checked. Only when the check passes does it show the dialog again
 * and pass the current and the new password to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using TALRORA.Placeholder;
using Constants;

namespace Dialog
{
    public class UIPassUpdateDlg : UIBaseDialog
    {
        [SerializeField]
        private InputField OldPassword;
        [SerializeField]
        private InputField Password;
        [SerializeField]
        private InputField Reentry;

        private _action complete;

        public delegate void _action(string _oldPassword, string _newPassword);

        protected override void Awake()
        {
            base.Awake();
            OldPassword.characterLimit = GeneralConstants.PASSWORD_INPUTFIELD_LIMIT;
            Password.characterLimit = GeneralConstants.PASSWORD_INPUTFIELD_LIMIT;
            Reentry.characterLimit = GeneralConstants.PASSWORD_INPUTFIELD_LIMIT;
            SetPlaceHolderTxt();
            closeAction = () => { Destroy(gameObject); };
        }

        private void SetPlaceHolderTxt()
        {
            OldPassword.placeholder.GetComponent<Text>().text = PlaceholderText.UpdatePassWordOld();
            Password.placeholder.GetComponent<Text>().text = PlaceholderText.UpdatePassWord();
            Reentry.placeholder.GetComponent<Text>().text = PlaceholderText.UpdatePassWordReenter();
        }

        public void ShowDialog(_action _okAction)
        {
            complete = _okAction;
            okAction = OnComplete;
        }

        private void OnComplete()
        {
            gameObject.SetActive(false);
            // Validate takes the new, repeated and current password in that order, unlike the
            // callback, which gets current then new; the lambda re-shows the hidden dialog
            // whenever Validate invokes it.
            if (!System.Validate.PassWord(Password.text, Reentry.text, OldPassword.text, () => { gameObject.SetActive(true); }))
            {
                return;
            }
            // 成功時は呼び出し側（UIOtherMigrationPanel）が閉じる。失敗時に再入力できるよう残す
            gameObject.SetActive(true);
            complete(OldPassword.text, Password.text);
        }

        protected override void DialogDestroy() {}
    }
}
