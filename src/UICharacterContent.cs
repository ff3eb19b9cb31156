/*
 * Presents one character card. The name goes through an AutoTextFitter, the voice-actor name is
 * shown after a "CV：" prefix, and the description is written straight to the body text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharacterContent : MonoBehaviour
{
    public Image CharacterImage;
    [SerializeField] Text CharacterNameText;
    [SerializeField] Text CVText;
    [SerializeField] Text BodyText;
    [SerializeField] AutoTextFitter autoTextFitter;

    string _cv_name;

    public string CharacterName
    {
        // Both getter and setter go through the fitter, so CharacterNameText is not written here.
        get{ return autoTextFitter.SetText; }
        set{ autoTextFitter.SetText = value; }
    }

    public string CvName
    {
        get { return _cv_name; }
        set
        {
            _cv_name = value;
            CVText.text = "CV：" + _cv_name;
        }
    }
    public string Description
    {
        get { return BodyText.text; }
        set { BodyText.text = value; }
    }
}
