/*
 * Lets a gift icon be bought with a click when none are owned, or dragged onto a screen region to
 * be used when some are. goDragMeBase supplies the pieces: a search up the hierarchy for a
 * component, a tinted copy of the icon, and clamped drag positioning. DragMe drives these from the
 * event-system callbacks. Only the instance that GiftSelector.dragMe refers to reacts to drags. A
 * drop inside the character area passes the gift id to the Gift's onGiftUse. Every drag that gets
 * past the guards in OnEndDrag puts the icon back where Start found it and lowers its canvas
 * sorting order again.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Valuable.PageData;
using UnityEngine.UI;
using CustomInput;
using Api;

namespace Game.Gift
{
	public class goDragMeBase : MonoBehaviour
	{
		public delegate void CallbackFuncPointer(PointerEventData _eventData);

		public goDragMeBase.CallbackFuncPointer m_OnEventPointerBegin;

		public goDragMeBase.CallbackFuncPointer m_OnEventPointerEnd;

		protected GameObject m_draggingIcon;

		protected RectTransform draggingTransform;

		/// <summary>
		/// Checks the object itself first, then each ancestor in turn, and returns the first T
		/// found. It returns null when the object is null or no object in the chain has a T.
		/// </summary>
		protected T FindInParents<T>(GameObject _go) where T : Component
		{
			if (_go == null)
			{
				return null;
			}
			T t = _go.GetComponent<T>();
			if (t != null)
			{
				return t;
			}
			Transform parent = _go.transform.parent;
			while (parent != null && t == null)
			{
				t = parent.gameObject.GetComponent<T>();
				parent = parent.parent;
			}
			return t;
		}

		/// <summary>
		/// The copy's Image has raycastTarget off, so it never takes pointer events away from what
		/// lies under it. It is stored in m_draggingIcon so that OnEndDrag can destroy it.
		/// </summary>
		protected void CreateImage(Canvas _canvas, PointerEventData _eventData)
		{
			this.m_draggingIcon = new GameObject("DdraggingIcon")
			{
				layer = LayerMask.NameToLayer("UI")
			};
			RectTransform draggingIcon = this.m_draggingIcon.AddComponent<RectTransform>();
			Image image = this.m_draggingIcon.AddComponent<Image>();
			image.raycastTarget = false;
			// The copy goes under the canvas's parent rather than the canvas, and becomes its
			// first sibling. Its own overriding Canvas with sortingOrder 3 decides its draw order.
			this.m_draggingIcon.transform.SetParent(_canvas.transform.parent);
			this.m_draggingIcon.transform.SetAsFirstSibling();
			draggingIcon.localScale = Vector3.one;
			draggingIcon.localPosition = Vector3.zero;
			draggingIcon.sizeDelta = base.gameObject.GetComponent<RectTransform>().sizeDelta;
			this.m_draggingIcon.AddComponent<Canvas>().overrideSorting = true;
			this.m_draggingIcon.GetComponent<Canvas>().sortingOrder = 3;
			image.sprite = base.gameObject.GetComponent<Image>().sprite;
			// Vector4.one * 0.6 sets RGB and alpha all to 0.6, giving a darker, partly transparent
			// copy of the sprite.
			image.color = Vector4.one * 0.6f;
		}

		protected void SetDraggedPosition(PointerEventData _eventData)
		{
			Vector3 position;
			// Projects the pointer's screen position onto the plane of the dragged rect. If the
			// projection fails, the rect keeps its last position.
			if (!RectTransformUtility.ScreenPointToWorldPointInRectangle(this.draggingTransform, _eventData.position, _eventData.pressEventCamera, out position))
			{
				return;
			}
			// Uses the DragMe on the same object to clamp, so this base method needs a DragMe
			// component next to it.
			this.draggingTransform.position = base.GetComponent<DragMe>().RestrictDragPosition(position);
		}
	}
	[RequireComponent(typeof(Canvas))]
	public class DragMe : goDragMeBase, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
	{
		/// <summary>
		/// minX, maxX, minY and maxY are fractions of the drop area in IsCharactorArea. The
		/// minPos/maxPos fields are world-space bounds for the dragged icon.
		/// </summary>
		private float minX = 0.22f;

		private float minY = 0.3f;

		[SerializeField]
		private float maxY = 1f;

		private float maxX = 0.78f;

		[SerializeField]
		private float minPosX = -5f;

		[SerializeField]
		private float maxPosX = 5f;

		[SerializeField]
		private float minPosY = -6f;

		[SerializeField]
		private float maxPosY = 6.5f;

		/// <summary>
		/// Saved in Start and restored at the end of every drag, so the icon always snaps back.
		/// </summary>
		private Vector3 StartPosition;

		public bool isDragging;

		public Canvas canvas;

		private GiftBuyLogic mGiftBuyLogic;

		private Gift mGift;

		private UIGiftPanel giftPanel;

		private void Start()
		{
			this.mGift = base.GetComponent<Gift>();
			// GetOrAddComponent means a GiftBuyLogic exists even if none was placed on the prefab.
			this.mGiftBuyLogic = base.gameObject.GetOrAddComponent<GiftBuyLogic>();
			this.draggingTransform = base.transform as RectTransform;
			this.StartPosition = this.draggingTransform.position;
		}

		/// <summary>
		/// A click only buys: it is ignored while GiftSelector.isPointer is set or while at least
		/// one of this gift is owned.
		/// </summary>
		public void OnPointerClick(PointerEventData _eventData)
		{
			if (GiftSelector.isPointer)
			{
				return;
			}
			if (this.mGift.GiftNum > 0)
			{
				return;
			}
			int giftId = this.mGift.GiftId;
			// Both paid and free coins count. Example: coin 100 + free_coin 20 − price 150 = −30,
			// which leads to the shortage dialog.
			int coinAfterPurchase = Model.GetInstance.UPDATE_INFO.player.coin + Model.GetInstance.UPDATE_INFO.player.free_coin - SingleMonoBehaviour<CSVManager>.Ins.GetGift(giftId).price;
			if (coinAfterPurchase < 0)
			{
				if (this.giftPanel == null)
				{
					// The panel is looked up once and cached in giftPanel for later clicks and
					// callbacks.
					this.giftPanel = UIManager.Instance.GetUIPanel(UIPanelType.UIGiftPanel) as UIGiftPanel;
				}
				this.giftPanel.ShowUINoDia(SingleMonoBehaviour<CSVManager>.Ins.GetGift(giftId).name, delegate
				{
					// From the shortage dialog the user can go straight to the shop panel.
					UIManager.Instance.ShowPanel(UIPanelType.UIShopPanel, new object[0]);
				}, null);
				return;
			}
			int ownedCoin = Model.GetInstance.UPDATE_INFO.player.coin + Model.GetInstance.UPDATE_INFO.player.free_coin;
			if (this.giftPanel == null)
			{
				this.giftPanel = UIManager.Instance.GetUIPanel(UIPanelType.UIGiftPanel) as UIGiftPanel;
			}
			this.giftPanel.ShowUiShopConfirmDia(SingleMonoBehaviour<CSVManager>.Ins.GetGift(giftId).name, ownedCoin, coinAfterPurchase, delegate
			{
				// The request data and the complete callback must be set before SendAPI. After the
				// purchase, the callback refreshes the gift counts and the home panel's coin
				// display.
				this.mGiftBuyLogic.data = new GiftIdData();
				this.mGiftBuyLogic.data.gift_id = giftId;
				this.mGiftBuyLogic.complete = delegate
				{
					if (this.giftPanel == null)
					{
						this.giftPanel = UIManager.Instance.GetUIPanel(UIPanelType.UIGiftPanel) as UIGiftPanel;
					}
					this.giftPanel.SetGiftNums();
					UIHomePanel homePanel = UIManager.Instance.GetUIPanel<UIHomePanel>(UIPanelType.UIHomePanel);
					homePanel.PlayerCoinUpdate();
				};
				this.mGiftBuyLogic.SendAPI();
			}, null);
		}

		public void OnBeginDrag(PointerEventData _eventData)
		{
			// Only the DragMe currently chosen by GiftSelector responds. A gift with zero count
			// cannot be dragged; it is bought by clicking instead.
			if (this != GiftSelector.dragMe)
			{
				return;
			}
			if (this.mGift.GiftNum <= 0)
			{
				return;
			}
			// isDragging stops a second begin-drag from creating another icon copy while one is
			// active.
			if (this.isDragging)
			{
				return;
			}
			this.isDragging = true;
			Canvas canvas = this.FindInParents<Canvas>(base.gameObject);
			if (canvas == null)
			{
				return;
			}
			this.CreateImage(canvas, _eventData);
			if (this.m_OnEventPointerBegin != null)
			{
				this.m_OnEventPointerBegin(_eventData);
			}
			// Raises this gift's canvas to order 10 so it draws above its neighbours while
			// dragged. RevertSortingLayer sets it back to 4.
			this.UpperSortingLayer();
		}

		public void OnDrag(PointerEventData _eventData)
		{
			if (this != GiftSelector.dragMe)
			{
				return;
			}
			if (this.mGift.GiftNum <= 0)
			{
				return;
			}
			this.SetDraggedPosition(_eventData);
		}

		public Vector3 RestrictDragPosition(Vector3 mousePos)
		{
			// Only x and y are clamped; z passes through. Example: (7, −8, 1) becomes (5, −6, 1).
			return new Vector3(Mathf.Clamp(mousePos.x, this.minPosX, this.maxPosX), Mathf.Clamp(mousePos.y, this.minPosY, this.maxPosY), mousePos.z);
		}

		public void OnEndDrag(PointerEventData _eventData)
		{
			if (this != GiftSelector.dragMe)
			{
				return;
			}
			if (this.mGift.GiftNum <= 0)
			{
				return;
			}
			// The drop test below uses Input.mousePosition, not the event's position.
			this.isDragging = false;
			if (this.m_OnEventPointerEnd != null)
			{
				this.m_OnEventPointerEnd(_eventData);
			}
			if (this.m_draggingIcon != null)
			{
				UnityEngine.Object.Destroy(this.m_draggingIcon);
				this.m_draggingIcon = null;
			}
			if (this.IsCharactorArea(Screen.width, Screen.height, Input.mousePosition))
			{
				print("SUCCESS!!");
				if (this.mGift.onGiftUse != null)
				{
					this.mGift.onGiftUse(this.mGift.GiftId);
				}
			}
			// The icon returns to its start position whether or not the gift was used.
			this.draggingTransform.position = this.StartPosition;
			this.RevertSortingLayer();
		}

		private void UpperSortingLayer()
		{
			this.canvas.sortingOrder = 10;
		}

		private void RevertSortingLayer()
		{
			this.canvas.sortingOrder = 4;
		}

		private bool IsCharactorArea(int width, int height, Vector3 dropPosition)
		{
			// The incoming width is replaced by a 9:16 column (0.5625 × height) centred on the
			// screen. Example at 1920×1080: the column is 607 wide starting at x 656.5. A drop
			// counts when x is between 790.04 and 1129.96 and y is between 324 and 1080.
			width = (int)(0.5625f * height);
			return dropPosition.y > height * this.minY && dropPosition.y < height * this.maxY && dropPosition.x > (Screen.width - width) / 2f + width * this.minX && dropPosition.x < width * this.maxX + (Screen.width - width) / 2f;
		}
	}
}
