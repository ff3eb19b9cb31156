/*
 * Shows groups of speaking items that are built from one prefab and paged left and right with
 * slide animations and bottom toggles. On entering, it builds the groups, plays their show
 * animation, hides the home menu and clears the selection. While animations run, an invisible mask
 * catches input through PanelDelayActive. SelectItem keeps at most one item selected, and the drag
 * item calls HideItems when a drag starts and RecoverSpeakingPanel when it ends. mCurrentIndex and
 * mGroupCount are shared by the paging, button and toggle methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UISpeakingPanel : UIBase
{
	[HideInInspector]
	public SerifAnimations SerifViewer;

	public UISpeakingDragItem performItem;
	public Image img_back;
	public Vector2 back_default_pos;
	/// <summary>
	/// ShowItems tweens the back image's anchored y to this value.
	/// </summary>
	public float back_target_y = -555f;
	public GameObject speakingItemPrefab;
	public GridLayoutGroup speakingGrid;
	public GameObject bottomToggleItemPrefab;
	public Transform containerBottomToggle;
	public Button btn_left;
	public Button btn_right;
	public List<MVoiceCSVStructure> charaVoiceList;
	public Sprite spriteActiveToggle;
	public Sprite spriteInActiveToggle;
	public Image imgMask;


	public Sprite sprite_item_select;
	public Sprite sprite_item_deselect;

	private UISpeakingItem mCurrentSelectItem;
	private Coroutine mIEnumerator;
	private Image mCurrentToggle;
	private int mCurrentIndex;
	private List<GameObject> mBottomToggles;
	private List<GameObject> mSpeakingItems;
	/// <summary>
	/// Speed for every clip, and the wait times are divided by it. For example, a 0.6 second clip
	/// plays in 0.4 seconds.
	/// </summary>
	private float mAnimSpeed = 1.5f;
	private const int mVoicePerGroup = 4;
	private const int currentTextChoiceCount = 4;
	private int mGroupCount;

	private const string ANIMATION_CLIP_SHOWSPEAKING = "ShowSpeaking";
	private const string ANIMATION_CLIP_HIDESPEAKING = "HideSpeaking";
	private const string ANIMATION_CLIP_LEFTINSPEAK = "LeftInSpeak";
	private const string ANIMATION_CLIP_LEFTOUTSPEAK = "LeftOutSpeak";
	private const string ANIMATION_CLIP_RIGHTINSPEAK = "RightInSpeak";
	private const string ANIMATION_CLIP_RIGHTOUTSPEAK = "RightOutSpeak";


	/// <summary>
	/// The dialogue starts fully transparent and is moved last among its siblings so it draws above
	/// the items.
	/// </summary>
	private void CreateSerifViewer()
	{
		SerifViewer = SingleMonoBehaviour<ResourcesManager>.Ins.GetPrefab<SerifAnimations>("Prefabs/Common/dialogue");

		SerifViewer.canvasGroup.alpha = 0;
		SerifViewer.transform.SetParent(transform, false);
		SerifViewer.transform.localPosition = new Vector2(-5, 1099);
		SerifViewer.transform.SetAsLastSibling();
	}

	/// <summary>
	/// The template prefab is deactivated so that only the instantiated copies are shown.
	/// </summary>
	protected override void OnInit(params object[] args)
	{
		CommonController.Tutorial(TutorialPage.HomeConversation);
		CreateSerifViewer();
		back_default_pos = img_back.GetComponent<RectTransform>().anchoredPosition;
		speakingItemPrefab.SetActive(false);
		btn_left.onClick.AddListener(() => { MoveLeft(); });
		btn_right.onClick.AddListener(() => { MoveRight(); });
	}

	protected override void BindListener()
	{
	}

	protected override void OnEnter(params object[] args)
	{
		// The drag item needs this reference before any drag calls HideItems or
		// RecoverSpeakingPanel on it.
		performItem.speakingPanel = this;
		closeBtn.gameObject.SetActive(true);
		OnBackKeyClick = Close;
		InitSpeakingGroups();
		ShowItems();
		PanelDelayActive(speakingItemPrefab.GetComponent<Animation>()[ANIMATION_CLIP_SHOWSPEAKING].length / mAnimSpeed);

		//ホームパネルのMenu表示を非表示にする処理を追加
		UIHomePanel panel = UIManager.Instance.GetUIPanel<UIHomePanel>(UIPanelType.UIHomePanel);
		panel.HideMenu();
		
		SelectItem(null);


	}

	protected override void OnPause()
	{
	}

	protected override void OnResume()
	{
		// Turns the grid's CanvasGroup back to interactable on resume and requires one to exist on
		// the grid.
		GridLayoutGroup grid = GetComponentInChildren<GridLayoutGroup>();
		grid.GetComponent<CanvasGroup>().interactable = true;
		OnBackKeyClick = Close;
	}

	protected override void OnExit()
	{
		//ホームパネルへ戻る為にGetUIPanelでホームパネルの情報を取得
		UIHomePanel panel = UIManager.Instance.GetUIPanel<UIHomePanel>(UIPanelType.UIHomePanel);
		//ホームパネルのMenu表示を再表示する処理を追加
		panel.ShowMenu();

		// Only deactivated, so the item and toggle lists survive and are reused by
		// InitSpeakingGroups on the next enter.
		gameObject_Cache.SetActive(false);
	}

	public void ShowItems()
	{
		for (int i = 0; i < mSpeakingItems.Count; i++)
		{
			mSpeakingItems[i].GetComponent<Animation>()[ANIMATION_CLIP_SHOWSPEAKING].speed = mAnimSpeed;
			mSpeakingItems[i].GetComponent<Animation>().Play(ANIMATION_CLIP_SHOWSPEAKING);
		}
		// Reads the first group's clip length, so at least one group must exist. It sets both the
		// input block and the back image tween.
		float time = mSpeakingItems[0].GetComponent<Animation>()[ANIMATION_CLIP_SHOWSPEAKING].length / mAnimSpeed;

		containerBottomToggle.gameObject.SetActive(false);
		CheckLeftRightButtonStatus();
		closeBtn.gameObject.SetActive(true);
		PanelDelayActive(time);
		img_back.GetComponent<RectTransform>().DOAnchorPosY(back_target_y, time);
	}

	/// <summary>
	/// Plays the hide clip on every group and hides all navigation and the close button. The drag
	/// item calls it when a drag begins.
	/// </summary>
	public void HideItems()
	{
		for (int i = 0; i < mSpeakingItems.Count; i++)
		{
			mSpeakingItems[i].GetComponent<Animation>()[ANIMATION_CLIP_HIDESPEAKING].speed = mAnimSpeed;
			mSpeakingItems[i].GetComponent<Animation>().Play(ANIMATION_CLIP_HIDESPEAKING);
		}

		containerBottomToggle.gameObject.SetActive(false);
		btn_left.gameObject.SetActive(false);
		btn_right.gameObject.SetActive(false);
		closeBtn.gameObject.SetActive(false);

	}

	/// <summary>
	/// Only runs when the index is above 0. The grid's x is set from the index before decrementing:
	/// from index 2 it becomes -2160 and the index becomes 1. Input stays blocked for 80% of the in
	/// clip's scaled length, and the selection is cleared.
	/// </summary>
	private void MoveLeft()
	{
		if (mCurrentIndex > 0)
		{
			var OutAnimation = mSpeakingItems[mCurrentIndex].GetComponent<Animation>();
			OutAnimation[ANIMATION_CLIP_RIGHTOUTSPEAK].speed = mAnimSpeed;
			OutAnimation.Play(ANIMATION_CLIP_RIGHTOUTSPEAK);
			var inAnimation = mSpeakingItems[mCurrentIndex - 1].GetComponent<Animation>();
			inAnimation[ANIMATION_CLIP_RIGHTINSPEAK].speed = mAnimSpeed;
			inAnimation.Play(ANIMATION_CLIP_RIGHTINSPEAK);
			float time = inAnimation[ANIMATION_CLIP_RIGHTINSPEAK].length;
			Vector2 vector = speakingGrid.GetComponent<RectTransform>().anchoredPosition;
			speakingGrid.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1080 * mCurrentIndex, vector.y);
			mCurrentIndex--;
			CheckLeftRightButtonStatus();

			SetCurrentToggle(mBottomToggles[mCurrentIndex].GetComponent<Image>());
			PanelDelayActive(time / mAnimSpeed * 0.8f);
			SelectItem(null);
		}
	}

	/// <summary>
	/// Only runs while a next group exists. The grid's x is set from the index before incrementing,
	/// so from index 0 it is 0 and the index becomes 1. mBottomToggles must already hold an entry
	/// for the new index.
	/// </summary>
	private void MoveRight()
	{
		if (mCurrentIndex + 1 < mGroupCount)
		{
			var OutAnimation = mSpeakingItems[mCurrentIndex].GetComponent<Animation>();
			OutAnimation[ANIMATION_CLIP_LEFTOUTSPEAK].speed = mAnimSpeed;
			OutAnimation.Play(ANIMATION_CLIP_LEFTOUTSPEAK);
			var inAnimation = mSpeakingItems[mCurrentIndex + 1].GetComponent<Animation>();
			inAnimation[ANIMATION_CLIP_LEFTINSPEAK].speed = mAnimSpeed;
			inAnimation.Play(ANIMATION_CLIP_LEFTINSPEAK);
			float time = inAnimation[ANIMATION_CLIP_LEFTINSPEAK].length;
			Vector2 vector = speakingGrid.GetComponent<RectTransform>().anchoredPosition;
			speakingGrid.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1080 * mCurrentIndex, vector.y);
			mCurrentIndex++;
			CheckLeftRightButtonStatus();

			SetCurrentToggle(mBottomToggles[mCurrentIndex].GetComponent<Image>());
			PanelDelayActive(time / mAnimSpeed * 0.8f);
			SelectItem(null);
		}
	}

	/// <summary>
	/// With mGroupCount 1 and index 0, both arrows are hidden.
	/// </summary>
	private void CheckLeftRightButtonStatus()
	{
		if (mCurrentIndex <= 0)
		{
			btn_left.gameObject.SetActive(false);
		}
		else
		{
			btn_left.gameObject.SetActive(true);
		}

		if (mCurrentIndex + 1 >= mGroupCount)
		{
			btn_right.gameObject.SetActive(false);
		}
		else
		{
			btn_right.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Stops the previous wait first so the latest delay decides when the mask is removed. Without
	/// this, an earlier coroutine could unblock input in the middle of a newer animation.
	/// </summary>
	private void PanelDelayActive(float delay)
	{
		if (mIEnumerator != null)
		{
			StopCoroutine(mIEnumerator);
		}
		mIEnumerator = StartCoroutine(_PanelDelayActive(delay));
	}

	private IEnumerator _PanelDelayActive(float delay)
	{
		// While raycastTarget is on, the mask image absorbs clicks meant for the items below it.
		imgMask.raycastTarget = true;
		yield return new WaitForSeconds(delay);
		imgMask.raycastTarget = false;
	}
	/// <summary>
	/// Selecting the current item again does nothing, and null deselects the current one. The new
	/// item is selected before the old one is deselected.
	/// </summary>
	public void SelectItem(UISpeakingItem item)
	{
		if (mCurrentSelectItem != item)
		{
			if (item != null)
			{
				item.Selected(sprite_item_select);
			}
			if (mCurrentSelectItem != null)
			{
				mCurrentSelectItem.Deselected(sprite_item_deselect);
			}
			mCurrentSelectItem = item;
		}
	}

	private void InitSpeakingGroups()
	{
		mCurrentIndex = 0;
		// CeilToInt(1f) is 1, so one group is built and the toggles below are only created above 2
		// groups.
		mGroupCount = Mathf.CeilToInt(1f);
		// Existing group objects are hidden, reactivated up to the group count and added to only
		// when missing.
		if (mSpeakingItems == null)
		{
			mSpeakingItems = new List<GameObject>();
		}
		else
		{
			for (int i = 0; i < mSpeakingItems.Count; i++)
			{
				mSpeakingItems[i].gameObject.SetActive(false);
			}
		}
		for (int i = 0; i < mGroupCount; i++)
		{
			if (mSpeakingItems.Count > i)
			{
				mSpeakingItems[i].SetActive(true);
			}
			else
			{
				mSpeakingItems.Add(InitSpeakingItem());
			}
		}
		if (mGroupCount > 2)
		{
			InitToggleItems(mGroupCount);
		}

		CheckLeftRightButtonStatus();
	}

	/// <summary>
	/// Every UISpeakingItem inside the copy gets this panel, which their click and select code
	/// relies on.
	/// </summary>
	private GameObject InitSpeakingItem()
	{
		GameObject speakingItem = Instantiate(speakingItemPrefab);
		UISpeakingItem[] items = speakingItem.GetComponentsInChildren<UISpeakingItem>();
		for (int i = 0; i < items.Length; i++)
		{
			items[i].speakingPanel = this;
		}

		speakingItem.transform.SetParent(speakingGrid.transform);
		speakingItem.transform.localScale = Vector3.one;
		speakingItem.transform.localPosition = Vector3.zero;
		speakingItem.SetActive(true);
		return speakingItem;
	}

	/// <summary>
	/// Uses the same reuse scheme as the groups and marks the first toggle as current.
	/// </summary>
	private void InitToggleItems(int count)
	{
		if (mBottomToggles == null)
		{
			mBottomToggles = new List<GameObject>();
		}
		else
		{
			for (int i = 0; i < mBottomToggles.Count; i++)
			{
				mBottomToggles[i].gameObject.SetActive(false);
			}
		}
	
		for (int i = 0; i < count; i++)
		{
			if (mBottomToggles.Count <= i)
			{
				mBottomToggles.Add(InitToggleItem());
			}
			else
			{
				mBottomToggles[i].gameObject.SetActive(true);
			}
		}
		SetCurrentToggle(mBottomToggles[0].GetComponent<Image>());
	}

	private GameObject InitToggleItem()
	{
		GameObject item = Instantiate(bottomToggleItemPrefab);
		item.transform.SetParent(containerBottomToggle.transform);
		item.transform.localScale = Vector3.one;
		item.transform.localPosition = Vector3.zero;
		item.SetActive(true);
		return item;
	}

	/// <summary>
	/// Gives the old toggle the inactive sprite and the new one the active sprite. Passing the same
	/// toggle changes nothing.
	/// </summary>
	private void SetCurrentToggle(Image toggle)
	{
		if (mCurrentToggle != toggle)
		{
			if (mCurrentToggle != null)
			{
				mCurrentToggle.sprite = spriteInActiveToggle;
			}

			if (toggle != null)
			{
				toggle.sprite = spriteActiveToggle;
			}

			mCurrentToggle = toggle;
		}

	}

	/// <summary>
	/// Hides the dialogue over 0.5 seconds, plays the show animation again and hides the home
	/// panel's voice dialog.
	/// </summary>
	public void RecoverSpeakingPanel()
	{
		SerifViewer.Hide(0.5f);
		ShowItems();
		UIHomePanel panel = UIManager.Instance.GetUIPanel<UIHomePanel>(UIPanelType.UIHomePanel);
		panel.HideVoiceDialog();
	}

}
