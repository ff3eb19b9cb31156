/*
 * Empty component that makes Unity add DragMe and Image with it.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Gift;

[RequireComponent (typeof (DragMe))]
[RequireComponent (typeof (Image))]
public class TargetRaycastController : MonoBehaviour {
}
