/*
 * Holds one gift's text and icon references, id, owned count and use callback; Awake takes this
 * object's own Image as the icon and sizes it to its sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Gift
{
	public class Gift : MonoBehaviour
	{
		public Text GiftNameObject;

		public Text GiftNumObject;

		public Text GiftPriceObject;

		public Image GiftIcon;

		public int GiftId;

		public int GiftNum;

		public UnityEngine.Events.UnityAction<int> onGiftUse;

		private void Awake()
		{
			this.GiftIcon = base.GetComponent<Image>();
			this.GiftIcon.SetNativeSize();
		}
	}
}
