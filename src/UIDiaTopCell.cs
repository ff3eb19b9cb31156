/*
 * Shop list cell whose setters write directly to its labels; setting ItemJPYAmount to 480 stores
 * 480 and shows "480円". Button exposes the purchase button to listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDiaTopCell : MonoBehaviour
{
		public Image Icon;
		[SerializeField] 
		private Text BodyText;
		[SerializeField] 
		private Text AmountText;
		[SerializeField]
		private Button Btn;
		private int _amount;

		public string ItemDescription
		{
				get { return BodyText.text; }
				set { BodyText.text = value; }
		}

		public int ItemJPYAmount
		{
				get { return _amount; }
				set
				{
						_amount = value;
						AmountText.text = _amount + "円";
				}
		}

		public Button Button
		{
				get { return Btn; }
		}
		
}
