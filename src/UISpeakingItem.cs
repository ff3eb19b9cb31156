/*
 * A selectable speaking option. A click asks the panel to select it, and selecting scales it to
 * 1.1 over 0.2 seconds and then places the panel's shared drag item over it as a clone.
 * Deselecting hides that drag item and scales back to 1. Both swap the button sprite.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using Api;


public class UISpeakingItem : MonoBehaviour
{
	private static float targetScale = 1.1f;
	private static float scaleDuration = 0.2f;
	public Button btn_speaking;
	public UISpeakingPanel speakingPanel;
	public Text txt_speaking;

	public int conditionId;

	void Awake()
	{
		btn_speaking = GetComponent<Button>();
		txt_speaking = GetComponentInChildren<Text>(true);

		if (btn_speaking != null)
		{
			btn_speaking.onClick.AddListener(() =>
			{
				speakingPanel.SelectItem(this);
			});
		}
	}

	public void Selected(Sprite sprite)
	{
		gameObject.SetActive(true);
		transform.DOScale(targetScale, scaleDuration).OnComplete(() =>
		{
			speakingPanel.performItem.gameObject.SetActive(true);
			speakingPanel.performItem.transform.position = transform.position;
			speakingPanel.performItem.Clone(this);
		});

		btn_speaking.GetComponent<Image>().sprite =sprite;

	}



	public void Deselected(Sprite sprite)
	{
		gameObject.SetActive(true);
		speakingPanel.performItem.gameObject.SetActive(false);
		// Killing the pending tween drops the Selected callback, so a quick deselect cannot reveal
		// the drag item afterwards.
		transform.DOKill();
		transform.DOScale(1, scaleDuration);

		btn_speaking.GetComponent<Image>().sprite =sprite;
	}
}
