/*
 * Switches a menu item's icon and background between enabled and disabled sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHomeLeftMenuItem : MonoBehaviour
{
	public Image img_icon;

	public Image img_back;

	public Sprite sprite_enable_icon;

	public Sprite sprite_disable_icon;

	public Sprite sprite_enable_back;

	public Sprite sprite_disable_back;

	private void Awake()
	{
		img_icon = base.transform.Find("Image").GetComponent<Image>();
		img_back = GetComponent<Image>();
	}

	public void SetActive(bool isActive)
	{
		// SetActive may run before Awake, so the images are looked up here if they are still
		// unset.
		if (img_icon == null)
		{
			img_icon = base.transform.Find("Image").GetComponent<Image>();
		}
		if (img_back == null)
		{
			img_back = GetComponent<Image>();
		}
		if (isActive)
		{
			img_icon.sprite = sprite_enable_icon;
			img_back.sprite = sprite_enable_back;
		}
		else
		{
			img_icon.sprite = sprite_disable_icon;
			img_back.sprite = sprite_disable_back;
		}
	}
}
