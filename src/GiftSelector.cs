/*
 * Highlights one gift slot while it is pressed. Static state shared by every instance lets only
 * the first pointer-down light its frames. Only the pointer-up from that same object, matched by
 * its DragMe component, turns the frames off again. Init resets the shared state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Game.Gift;

public class GiftSelector : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler {
	public Image selectedFrameImage;

	[Space (10)][Header ("NameFrame")]
	public Image selectedNameFrameImage;
	public Image notSelectedNameFrameImage;

	public static bool isPointer = false;        //メインのOnPointerDown()を受け取ったクラスでfalseにすること
	public static DragMe dragMe = null;     //Image一つに対してtrueになるのは常に一個。何回もOnPointerDown()を受け取らないため
	public void OnPointerClick (PointerEventData eventData) {
		
	}
	public static void Init () {
		isPointer = false;
		dragMe = null;

	}

	public void OnPointerDown (PointerEventData eventData) {
		if (isPointer) {
			return;
		}
		dragMe = GetComponent<DragMe> ();
		selectedFrameImage.enabled = true;
		selectedNameFrameImage.enabled = true;
		notSelectedNameFrameImage.enabled = false;
		isPointer = true;
	}

	public void OnPointerUp (PointerEventData eventData) {
		// Compared with the DragMe recorded at pointer-down. A release from any other slot returns
		// early and leaves the highlight in place.
		var _dragMe = GetComponent<DragMe> ();
        //isPointerした人とOnPointerUpが一致するか
        if (dragMe != _dragMe) {
			return;
		}
		selectedFrameImage.enabled = false;
		selectedNameFrameImage.enabled = false;
		notSelectedNameFrameImage.enabled = true;
		isPointer = false;
	}
}
