/*
 * Keeps its GameObject across scene loads, then removes only this component.
 */
using UnityEngine;

public class DonotDestroyMe : MonoBehaviour {
	void Awake(){
		DontDestroyOnLoad(gameObject);
		Destroy(this);
	}
}
