/*
 * Moves this object to the last sibling every frame, so it draws above its siblings.
 */
using UnityEngine;

public class AlwaysAtLastSibling : MonoBehaviour
{
	#region UnityMethod
	private void Start()
	{

	}

	private void Update()
	{
		transform.SetAsLastSibling();
	}
	#endregion
}
