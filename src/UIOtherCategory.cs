/*
 * Category header component whose SetTitles writes the given string into its title text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOtherCategory : MonoBehaviour
{
    [SerializeField]
    Text TitleTxt;
    [SerializeField]
    Vector2 SizeDetail;
    [SerializeField]
    Vector2 OffSetPosition;

    public void SetTitles(string title){
        TitleTxt.text = title;
    }

}
