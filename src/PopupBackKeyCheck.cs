/*
 * Runs the assigned back-key callback once, then clears it.
 */
using UnityEngine;
using System;

public class PopupBackKeyCheck : MonoBehaviour {

	public Action OnBackKeyClick;

	public void OnBackKeyDown () {
		if (OnBackKeyClick != null) {
			OnBackKeyClick();
			OnBackKeyClick = null;
		}
	}
}
