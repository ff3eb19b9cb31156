/*
 * Returns the GameObject's existing component of type T, adding one first if none exists.
 */
using UnityEngine;

public static class MethodExtensionForMonoBehaviourTransform
{
	public static T GetOrAddComponent<T>(this GameObject comp)
		where T : UnityEngine.Component
	{
		T result = comp.GetComponent<T>();
		if (result == null)
			result = comp.AddComponent<T>();

		return result;
	}
}
