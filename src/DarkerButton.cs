/*
 * Greys out a shop button by setting its background, icon and amount text colors all to gray.
 */
using UnityEngine;
using UnityEngine.UI; 

public class DarkerButton : MonoBehaviour
{
	[SerializeField]
	private Image _bgButton; 

	[SerializeField]
	private Image _shopIcon;
   	
	[SerializeField]
	private Text _amounText;

	public void SetDarker()
	{
		_amounText.color = Color.gray;
		_bgButton.color = Color.gray;
		_shopIcon.color = Color.gray;
	}

}
