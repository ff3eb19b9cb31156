/*
 * Acts as the floating copy of a speaking item that the player drags up onto the character. Clone
 * copies position, text and condition id from the selected item. Starting a drag hides that item
 * and the panel's other items. While dragging, Update makes it follow the pointer and LateUpdate
 * pins its x, so only vertical movement takes effect. Released inside the body region, it plays a
 * random voice for the current character and condition and restores the panel when the sound ends.
 * Released outside, it restores the panel and slides back to its start.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using Api;

public class UISpeakingDragItem : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
	public Text txt_speaking;
	public UISpeakingPanel speakingPanel;

	/// <summary>
	/// Start position in world space, taken from the cloned item and used for the return tween.
	/// </summary>
	public Vector2 defaultPos;
	/// <summary>
	/// Exclusive x and y bounds on anchoredPosition that count as a drop on the character's body.
	/// </summary>
	private Vector2 bodyXRegion = new Vector2(-200, 200);
	private Vector2 bodyYRegion = new Vector2(400, 900);
	private float mDefaultX;
	private UISpeakingItem mCloneTarget;
	private int mConditionId;

	private bool mIsDragging;
	/// <summary>
	/// Kept from OnBeginDrag so Update can keep reading the current pointer position between drag
	/// events.
	/// </summary>
	private PointerEventData mEventData;

	public void Clone(UISpeakingItem cloneTarget)
	{
		transform.position = cloneTarget.transform.position;
		defaultPos = cloneTarget.transform.position;
		mDefaultX = transform.position.x;
		mCloneTarget = cloneTarget;
		txt_speaking.text = cloneTarget.txt_speaking.text;
		mConditionId = cloneTarget.conditionId;
	}

	public void OnBeginDrag(PointerEventData _eventData)
	{
		mEventData = _eventData;
		// Moving it under the panel keeps it visible while the item groups play their hide
		// animation.
		transform.SetParent(speakingPanel.transform);
		mIsDragging = true;
		mCloneTarget.gameObject.SetActive(false);
		speakingPanel.HideItems();
	}

	public void OnEndDrag(PointerEventData _eventData)
	{
		mIsDragging = false;
		if (CheckInCharacterBody())
		{
			gameObject.SetActive(false);
			UISpeakingPanel panel = UIManager.Instance.GetUIPanel<UISpeakingPanel>(UIPanelType.UISpeakingPanel);
			var voices = SingleMonoBehaviour<CSVManager>.Ins.GetVoicesByCondition(Model.GetInstance.UPDATE_INFO.player.current_m_character_id, mConditionId);
			if (voices != null && voices.Count > 0)
			{
				var index = UnityEngine.Random.Range(0, voices.Count);
				var voice = voices[index];
				if (panel != null)
				{
					// Raycasts on the whole panel are blocked while the voice plays and are
					// restored in OnSoundComplete.
					panel.gameObject.GetOrAddComponent<CanvasGroup>().blocksRaycasts = false;
					SingleMonoBehaviour<ResourcesManager>.Ins.GetCharacterVoiceLength(voice.id);
					SoundManager.Instance.PlayVoice(voice.id, OnSoundComplete, 0f, false, true, true);

				}
				else
				{
					speakingPanel.SelectItem(null);
					RecoverSpeakingPanel();
				}

			}
			else
			{
				// When no voice matches, the same restore path runs at once, so the source item
				// and the panel come back without any sound.
				OnSoundComplete();
			}
		}
		else
		{
			RecoverSpeakingPanel();
			transform.DOMove(defaultPos, 0.3f);
		}
	}
	private void OnSoundComplete()
	{
		UISpeakingPanel panel = UIManager.Instance.GetUIPanel<UISpeakingPanel>(UIPanelType.UISpeakingPanel);
		mCloneTarget.gameObject.SetActive(true);
		speakingPanel.SelectItem(null);
		RecoverSpeakingPanel();
		if (panel != null)
		{
			panel.gameObject.GetOrAddComponent<CanvasGroup>().blocksRaycasts = true;
		}

		if (panel != null)
		{
			panel.SerifViewer.Hide(0.5f);
		}
	}

	private void RecoverSpeakingPanel()
	{
		speakingPanel.RecoverSpeakingPanel();
		// The timer is keyed by this object's name.
		TimerManager.Instance.BreakTimer(name);
	}

	void Update()
	{
		if (mIsDragging)
		{
			Vector3 globalMousePos;

			// Projects the screen point onto this rect's plane. The position is left unchanged
			// when the projection fails.
			if (RectTransformUtility.ScreenPointToWorldPointInRectangle(GetComponent<RectTransform>(), mEventData.position, mEventData.pressEventCamera, out globalMousePos))
			{
				GetComponent<RectTransform>().position = globalMousePos;
			}
		}
	}

	void LateUpdate()
	{
		// Runs after Update every frame and resets x to the cloned item's x, so the drag moves
		// only vertically.
		transform.position = new Vector3(mDefaultX, transform.position.y, transform.position.z);
	}

	bool CheckInCharacterBody()
	{
		// Bounds are exclusive: (0, 500) is a hit, while (200, 500) or (0, 900) is a miss.
		Vector2 anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
		if (anchoredPosition.x > bodyXRegion.x && anchoredPosition.x < bodyXRegion.y &&
			anchoredPosition.y > bodyYRegion.x && anchoredPosition.y < bodyYRegion.y)
		{
			return true;
		}
		return false;
	}


	public void OnDrag(PointerEventData _eventData)
	{
		
	}
}
