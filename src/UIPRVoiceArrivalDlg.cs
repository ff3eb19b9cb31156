/*
 * Sets a fixed title and confirm label before base Awake runs; ShowDialog then stores the confirm
 * callback and replaces the body text unless null is passed.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPRVoiceArrivalDlg : UIBaseDialog {
	protected override void Awake ()
	{
		Title.text = "台本執筆";
		SingleSuccessBtnText = "確認する";
		base.Awake ();
	}

	public void ShowDialog(string text, Action complete = null){
		okAction = complete;
		if (text != null) {
			ExistText.text = text;
		}
	}

	public void ShowDialog(Action complete = null){
		okAction = complete;
	}
}
