/*
 * Resizes a parent RectTransform so its width fits a Text's string. When IsInit is true, Awake
 * records offset_size as the parent's width minus the measured width of the starting text. Each
 * SetText assignment then sets the width to the new string's measured width plus offset_size.
 * Example: a parent 300 wide around text measuring 220 gives an offset of 80; a new name measuring
 * 150 then makes the parent 230 wide.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoTextFitter : MonoBehaviour
{
    /// <summary>
    /// 定制化textForm
    /// </summary>
    [SerializeField]
    RectTransform parent_RectTransform;

    /// <summary>
    /// 定制化文本Text
    /// </summary>
    [SerializeField]
    Text Txt;
    [HideInInspector]
    public bool IsInit = true;
    public float offset_size { get; set; }

    public string SetText {
        set
        {
            // The width is resized before the text is assigned; the getter simply returns
            // Txt.text.
            TextFitter(value);
            Txt.text = value;
        }
        get
        {
            return Txt.text;
        }
    }

    private Vector2 vec2SizeDelta;
    private GUIStyle style;

    void Awake()
    {
        if (IsInit)
            Init();
    }

    void Init()
    {
        offset_size = parent_RectTransform.sizeDelta.x -getUITextSize(Txt.text, Txt).x;
    }

    /// <summary>
    /// 计算文字宽度
    /// </summary>
    public void TextFitter(string str)
    {
        var length = getUITextSize(str, Txt).x;

        vec2SizeDelta = parent_RectTransform.sizeDelta;
        vec2SizeDelta.x = length + offset_size;
        parent_RectTransform.sizeDelta = vec2SizeDelta;
    }

    /// <summary>
    /// 获取Text宽度
    /// </summary>
    /// <param name="str">Text内容</param>
    /// <param name="txt">Text组件</param>
    /// <returns></returns>
    Vector2 getUITextSize(string str, Text txt)
    {
        // Measures with an IMGUI GUIStyle copied from the Text's font, size, style and alignment;
        // CalcSize gives the unwrapped single-line size. Text settings not copied here do not
        // affect the result.
        style = new GUIStyle();
        style.font = txt.font;
        style.fontSize = txt.fontSize;
        style.fontStyle = txt.fontStyle;
        style.alignment = txt.alignment;
        return style.CalcSize(new GUIContent(str));
    }
}
