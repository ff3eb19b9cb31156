/*
 * Every LateUpdate forces its RectTransform to centre anchors and pivot, then sets its position
 * and size from pos and size.
 */
using UnityEngine;

public class FixDropdown1 : MonoBehaviour
{
	public Vector3 pos = Vector3.zero;
	public Vector2 size;

	// Use this for initialization
	void Start()
	{

	}

	void LateUpdate()
	{
		RectTransform rt = transform.GetComponent<RectTransform>();
		rt.anchorMin = new Vector2(0.5f, 0.5f);
		rt.anchorMax = new Vector2(0.5f, 0.5f);
		rt.pivot = new Vector2(0.5f, 0.5f);
		rt.anchoredPosition3D = pos;
		rt.sizeDelta = size;
	}
}
