/*
 * Collects a manager name and birth date during sign-up. Awake sets the labels, the name length
 * limit and the input hints, then starts a coroutine that plays the character's new-player voice.
 * OK validates the name first and then the formatted birth date. Only when both pass does the
 * dialog hand them to the public callback and destroy itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace StartUp
{
		public class UIUserInfoPromptDlg : UIBaseDialog
		{
				[SerializeField]
				private InputField UserName;
				[SerializeField]
				private InputField Year;
				[SerializeField]
				private InputField Month;
				[SerializeField]
				private InputField Day;

				[SerializeField]
				private Text UserNameBackTxt;
				[SerializeField]
				private Text YearBackTxt;
				[SerializeField]
				private Text MonthBackTxt;
				[SerializeField]
				private Text DayBackTxt;

				[SerializeField]
				private Text UserNameTitle;
				[SerializeField]
				private Text UserNameWarning;
				[SerializeField]
				private Text BirthDayTitle;
				[SerializeField]
				private Text BirthDayWarning;


				public delegate void Callback (string name, string birthday);

				public Callback callback;
				private string _stringBirthDay;
				private int m_character_id;

				protected override void Awake ()
				{
						Title.text = "マネージャー設定";
						UserName.OnCustomEndEdit();
						UserNameTitle.text = "マネージャー名";
						UserNameWarning.text = "後からでも変更できます";
						BirthDayTitle.text = "あなたの生年月日";
						BirthDayWarning.text = "1度入力すると変更できません";
						SetInputFieldLimit ();
						SetInputFieldBackText ();
						base.Awake ();
						// The voice lookup runs 0.3 seconds after Awake, so an id given to
						// SetCharacterId right after the dialog is added is the one used; before
						// that, m_character_id is 0.
						StartCoroutine (PlayCharacterVoice ());
				}

				private void SetInputFieldLimit ()
				{
						// Names longer than 15 characters cannot be typed, which keeps input
						// within that length before Validate.Name runs.
						UserName.characterLimit = 15;
				}

				private void SetInputFieldBackText ()
				{
						UserNameBackTxt.text = TALRORA.Placeholder.PlaceholderText.SignUpUserName ();
						YearBackTxt.text = "1900年";
						MonthBackTxt.text = "01月";
						DayBackTxt.text = "01日";
				}


				public void SetCharacterId (int m_character_id)
				{
						this.m_character_id = m_character_id;
				}

				/// <summary>
				//	初回ボイス再生ロジック
				// </summary>
				private IEnumerator PlayCharacterVoice ()
				{
						yield return new WaitForSeconds (0.3f);
						// Nothing plays when no voice row matches this character under the
						// new-player condition.
						MVoiceCSVStructure voiceData = CSVManager.Ins.GetVoiceByCondition (m_character_id, VoiceCondition.NewPlayer);
						if (voiceData != null) {
								SoundManager.Instance.PlayVoice (voiceData.id);
						}
				}


				protected override void OnOkClick ()
				{
						if (!Validate.Name (UserName.text)) {
								return;
						}

						// The formatted date is kept in a field because ExecuteCallback passes it
						// on without arguments.
						_stringBirthDay = Utility.BirthDayFormatter (Year.text, Month.text, Day.text);

						if (!Validate.TimeDate (_stringBirthDay)) {
								return;
						}

						ExecuteCallback ();
						
				}

				private void ExecuteCallback ()
				{
						// A null callback still lets the dialog close.
						if (callback != null) {
								callback.Invoke (UserName.text, _stringBirthDay);
						}
						DialogDestroy ();
				}
		}
}
