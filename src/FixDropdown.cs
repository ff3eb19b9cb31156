/*
 * Each frame, finds Viewport/Content under a child ScrollRect and adds FixDropdown1 there once,
 * copying pos and size only at that moment.
 */
using UnityEngine;
using UnityEngine.UI;

public class FixDropdown : MonoBehaviour
{
	public Vector3 pos = Vector3.zero;
	public Vector2 size;
	void LateUpdate()
	{
		ScrollRect sr = GetComponentInChildren<ScrollRect>();
		if(sr != null)
		{
			Transform tr = sr.transform.Find("Viewport/Content");
			if(tr != null)
			{
				FixDropdown1 fd = tr.GetComponent<FixDropdown1>();
				if(fd == null)
				{
					fd = tr.gameObject.AddComponent<FixDropdown1>();
					fd.pos = pos;
					fd.size = size;
				}
			}
		}
	}
}
