/*
 * Asks for a birth date before a currency purchase. The caller's callback receives the date as
 * built by Utility.BirthDayFormatter. The dialog closes only after the entered year, month and day
 * pass validation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Shop
{
		public class UIAgeConfirmDlg : UIBaseDialog
		{
				[SerializeField]
				private Text WarningDescription;
				[SerializeField] 
				private InputField Year;
				[SerializeField]
				private InputField Month;
				[SerializeField]
				private InputField Day;

				private Action<string> complete;

				public void ShowDialog(Action<string> _okAction, Action _cancel = null)
				{
						cancelAction = _cancel;
						complete = _okAction;
						SetPlaceholder();
						WarningDescription.text = "仮想通貨の購入には、生年月日の登録が必要です。\n年齢制限により1ヶ月に購入できる金額が決まるため、\n正しく入力してください。\n<color=red>※一度登録した生年月日は変更できません。</color>";
				}

				private void SetPlaceholder()
				{
						Year.placeholder.GetComponent<Text>().text = "1900年";
						Month.placeholder.GetComponent<Text>().text = "01月";
						Day.placeholder.GetComponent<Text>().text = "01日";
				}

				protected override void OnOkClick ()
				{
						string _date = Utility.BirthDayFormatter (Year.text, Month.text, Day.text);
						// An invalid date returns without closing, so the user can correct the
						// fields; on success the callback runs before DialogDestroy.
						if (!Validate.TimeDate (_date)) {
								return;
						}
						complete.Invoke (_date);
						DialogDestroy ();
				}
		}
}
