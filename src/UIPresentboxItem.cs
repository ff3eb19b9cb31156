/*
 * Shows one present box row. SetData stores the present model and a click callback, then fills the
 * icon, the title and body, and the deadline formatted from end_at. Tapping accept hands the
 * stored model and this row's GameObject back to that callback.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPresentBoxItem : MonoBehaviour
{
	private Api.PresentBoxModel info;
	public Image icon;
	public Text txt_timeDate;
	public Text txt_des;
	public Button btn_accept;
	private int _id;
	private int reward_type;
	private int reward_id;
	private int num;
	private UnityAction<Api.PresentBoxModel,GameObject> _onClickAction;
	
	void Awake ()
	{
		btn_accept.onClick.AddListener (new UnityAction (OnBtnClick));
	}
	
	private void OnBtnClick ()
	{
		// SetData must run before any tap, since the callback is only assigned there.
		_onClickAction.Invoke(this.info, this.gameObject);
	}
	
	public void SetData (Api.PresentBoxModel info, Sprite _iconSprite, string title, string txt, UnityAction<Api.PresentBoxModel, GameObject> _action)
	{
		this.info = info;
		_onClickAction = _action;
		
		icon.sprite = _iconSprite;
		txt_des.text = string.Format ("{0}\n{1}", title, txt);
		txt_timeDate.text = string.Format ("受取期限 {0}まで", Utility.TimestampToString (info.end_at, "yyyy/MM/dd HH:mm"));
	}
}
