/*
 * Holds the image and text references for one result card and plays a named sound effect, skipping
 * null or empty names.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaResultPrefab : MonoBehaviour
{
    public Image img_chara;
    public Image img_chara1;
    public Image img_chara_name;
    public Text txt_chara_card;
    public Image img_new;
    public Text txt_serif;
    public void PlaySE(string audioName)
    {
        if (!string.IsNullOrEmpty(audioName))
        {
            SoundManager.Instance.PlaySE(audioName);
        }
    }
}
