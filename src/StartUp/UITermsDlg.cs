/*
 * Shows the terms dialog, using the convention row with id 1 for its title and body when that row
 * exists. It labels the buttons agree and disagree, and SetDialog supplies the accept and decline
 * callbacks.
 */
using UnityEngine;
using System;

namespace StartUp
{
		public class UITermsDlg : UIBaseDialog
		{
				protected override void Awake ()
				{
						GeneralCSVStructure GeneralCSV = CSVManager.Ins.ConventionList.Find (model => model.id == 1);
						if (GeneralCSV != null) {
								Title.text = GeneralCSV.title;
								ExistText.text = GeneralCSV.description;
						}
						OkBtnText = "同意する";
						CancelBtnText = "同意しない";
						base.Awake ();
				}

				public void SetDialog (Action okAction, Action cancelAction = null)
				{
						this.okAction = okAction;
						this.cancelAction = cancelAction;
				}
		}
}
