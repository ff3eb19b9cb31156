/*
 * A list slot that shows only a number, set via SetNum.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item_NoCard : MonoBehaviour {
	public Text txt_num;

	void Start () {
		
	}
	
	void Update () {
		
	}

	public void SetNum(string num){
		txt_num.text = num;
	}
}
