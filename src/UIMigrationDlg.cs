/*
 * Collects a user ID and password for account migration, setting placeholders and the password
 * length limit on wake. OK checks only the password with Validate.PassWord. When it passes, both
 * strings go to the action given to Init, which must be called first, and the dialog stays open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TALRORA.Placeholder;
using Constants;

public class UIMigrationDlg : UIBaseDialog
{
		[SerializeField]
		private InputField UserID;
		[SerializeField]
		private InputField PassWord;

		private UnityAction<string, string>  _SuccessAction;

		protected override void Awake ()
		{
				base.Awake ();
				SetPlaceholder ();
				PassWord.characterLimit = GeneralConstants.PASSWORD_INPUTFIELD_LIMIT;
		}

		private void SetPlaceholder()
		{
				UserID.placeholder.GetComponent<Text> ().text = PlaceholderText.MigrationUserId ();
				PassWord.placeholder.GetComponent<Text> ().text = PlaceholderText.MigrationPassword ();
		}

		public void Init(UnityAction<string, string>_complete)
		{
				_SuccessAction = _complete;
		}

		protected override void OnOkClick ()
		{
				if (!Validate.PassWord (PassWord.text)) {
						return;
				}
				_SuccessAction (UserID.text, PassWord.text);
		}
}
