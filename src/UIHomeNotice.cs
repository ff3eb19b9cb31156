/*
 * Shows achievement notices as banners that slide in and out, using a small pool of slot objects.
 * Play picks the last one to three original slots based on how many notices there are, resets
 * them, and queues the notices. Each frame a queued notice goes to a free slot once the show
 * interval has passed. A slot returns to the free list when its exit tween ends, and Callback
 * fires once every slot is free again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Api;
using DG.Tweening;

public class UIHomeNotice : MonoBehaviour
{
	private List<PlayerAchievementModel> mNoticeList;

	public List<GameObject> items;

	private List<GameObject> mOriginItems;

	private List<GameObject> mAvailItems;

	public UnityAction Callback;

	private float mNextShowableTime;

	public float itemShowInterval = 0.5f;

	public float itemMoveXDuration = 1f;

	private void Awake()
	{
		// Keeps the inspector list, because Play later replaces items with a subset of it.
		mOriginItems = new List<GameObject>();
		mOriginItems.AddRange(items);
	}

	public void Play(List<PlayerAchievementModel> notices)
	{
		items = new List<GameObject>();
		// With five notices, three slots are used, and later notices reuse slots as they free up.
		// With zero notices, items stays empty and nothing is shown.
		if (notices.Count == 1)
		{
			items.Add(mOriginItems[mOriginItems.Count - 1]);
		}
		else if (notices.Count == 2)
		{
			items.Add(mOriginItems[mOriginItems.Count - 2]);
			items.Add(mOriginItems[mOriginItems.Count - 1]);
		}
		else if (notices.Count > 2)
		{
			items.Add(mOriginItems[mOriginItems.Count - 3]);
			items.Add(mOriginItems[mOriginItems.Count - 2]);
			items.Add(mOriginItems[mOriginItems.Count - 1]);
		}
		Reset();
		mNoticeList.AddRange(notices);
		// Empties the caller's list, so the caller's notices are consumed.
		notices.Clear();
	}

	private void Update()
	{
		ShowNotice();
	}

	private void ShowNotice()
	{
		// Runs only when Time.time is past mNextShowableTime. With itemShowInterval at 0.5, new
		// banners start at least 0.5 seconds apart.
		if (mNoticeList.Count > 0 && mAvailItems.Count > 0 && !(mNextShowableTime >= Time.time))
		{
			mNextShowableTime = Time.time + itemShowInterval;
			GameObject developedGo = null;
			PlayerAchievementModel playerAchievementModel = mNoticeList[0];
			mNoticeList.RemoveAt(0);
			for (int i = 0; i < items.Count; i++)
			{
				if (mAvailItems.Contains(items[i]))
				{
					developedGo = items[i];
					mAvailItems.Remove(developedGo);
					break;
				}
			}
			if (developedGo != null)
			{
				string text = playerAchievementModel.display_text + "\r\n" + playerAchievementModel.display_next_text;
				developedGo.GetComponentInChildren<Text>(includeInactive: true).text = text;
				developedGo.GetComponent<Image>().DOFade(1f, itemMoveXDuration);
				// Fades in while sliding to x 0. After a 0.5 second pause, it fades out while
				// sliding back to x -600.
				developedGo.transform.DOLocalMoveX(0f, itemMoveXDuration).OnComplete(delegate
				{
					developedGo.GetComponent<Image>().DOFade(0f, itemMoveXDuration).SetDelay(0.5f);
					developedGo.transform.DOLocalMoveX(-600f, itemMoveXDuration).SetDelay(0.5f).OnComplete(delegate
					{
						// The Contains check stops a slot from being freed twice.
						if (!mAvailItems.Contains(developedGo))
						{
							mAvailItems.Add(developedGo);
							if (mAvailItems.Count == items.Count && Callback != null)
							{
								Callback();
							}
						}
					});
				});
			}
		}
	}

	private void OnEnable()
	{
		Reset();
	}

	public void Reset()
	{
		mNoticeList = new List<PlayerAchievementModel>();
		mAvailItems = new List<GameObject>();
		mAvailItems.AddRange(items);
		mNextShowableTime = 0f;
		for (int i = 0; i < items.Count; i++)
		{
			// Parks each slot off screen at x -600 and makes it fully transparent. It also kills
			// running tweens so they do not move the slot again.
			items[i].transform.localPosition = new Vector3(-600f, items[i].transform.localPosition.y, items[i].transform.localPosition.z);
			items[i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
			items[i].transform.DOKill();
			items[i].GetComponent<Image>().DOKill();
		}
	}
}
