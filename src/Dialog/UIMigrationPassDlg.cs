/*
 * Dialog that asks for a new password twice, checks the pair with Validate.PassWord and hands the
 * password to a callback. ShowDialog must be called after creation to store that callback and
 * route the base dialog's OK action to OnComplete.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALRORA.Placeholder;
using Constants;

namespace Dialog
{
    public class UIMigrationPassDlg : UIBaseDialog
    {
        [SerializeField]
        private InputField Password;
        [SerializeField]
        private InputField Reentry;

        /// <summary>
        /// Callback stored by ShowDialog; it receives the entered password once validation passes.
        /// </summary>
        private _action complete;

        public delegate void _action(string _password);

        protected override void Awake()
        {
            base.Awake();
            Password.characterLimit = GeneralConstants.PASSWORD_INPUTFIELD_LIMIT;
            Reentry.characterLimit = GeneralConstants.PASSWORD_INPUTFIELD_LIMIT;
            SetPlaceHolderTxt();
            closeAction = () => { Destroy(gameObject); };
        }

        private void SetPlaceHolderTxt()
        {
            Password.placeholder.GetComponent<Text>().text = PlaceholderText.PassWord();
            Reentry.placeholder.GetComponent<Text>().text = PlaceholderText.PassWordReenter();
        }

        public void ShowDialog(_action _okAction)
        {
            complete = _okAction;
            okAction = OnComplete;
        }

        private void OnComplete()
        {
            // The dialog is hidden while validation runs, and the lambda passed as the last
            // argument re-activates it so the player can try again.
            gameObject.SetActive(false);
            if (!Validate.PassWord(Password.text, Reentry.text, null, () => { gameObject.SetActive(true); }))
            {
                return;
            }
            // Destroy is deferred by Unity to the end of the frame, so Password.text can still be
            // read on the next line.
            Destroy(gameObject);
            complete(Password.text);
        }

        protected override void DialogDestroy() {}
    }
}
