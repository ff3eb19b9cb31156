/*
 * On a click of this object's button, focuses the assigned input field if one is set, then logs
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectInputForScollView : MonoBehaviour
{
    public InputField input;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            if(input != null)
			{
				input.ActivateInputField();
			}
			Debug.Log(input);
        });
    }
}
