/*
 * Dialog for renaming the selected voice collage. On OK it validates the input and sends
 * VoicecollageUpdateLogic a type-1 update with the editing panel's presentItem id and the new
 * name. When the request completes, it shows a single-button notice whose button passes the new
 * name to callback, which Item_VoiceEditing points at its SetName.
 */
using Api;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIChangeVoiceNameDialog : UIBaseDialog
{
    public VoicecollageUpdateLogic logic;
    public InputField input_name;
    public UnityAction<string> callback;

    protected override void Awake()
    {
        // The title, input limit, placeholder and okAction are all set before base.Awake runs.
        Title.text = "ボイコラ名変更";

        // The 15-character input limit is looser than the 12 characters that SetName displays
        // before it truncates.
        input_name.characterLimit = 15;

        input_name.placeholder.GetComponent<Text>().text = TALRORA.Placeholder.PlaceholderText.VoiceCollageName();
        input_name.OnCustomEndEdit();
        okAction = OnBtnClick;
        base.Awake();
    }

    void OnBtnClick()
    {
        if (CheckInput())
        {
            UIVoiceEditingPanel panel = UIManager.Instance.GetUIPanel(UIPanelType.UIVoiceEditingPanel) as UIVoiceEditingPanel;
            logic.type = 1;
            logic.id = panel.presentItem.id;
            logic.name = input_name.text.ToString();
            logic.voices = "-99";
            logic.complete = OnCompleteDlg;
            logic.SendAPI();
        }
    }

    void OnCompleteDlg()
    {
        SingleMonoBehaviour<ResourcesManager>.Ins.CreateCommonDialog(Dialog.DialogButtonType.Single,
                                                                     "VoiceNameChangeDlg",
                                                                     "ボイコラ名変更",
                                                                     "ボイコラ名を変更しました。",
                                                                     () => { callback(input_name.text.ToString()); }); 
    }

    /// <summary>
    /// Returns exactly what Validate.VoiceCollageName decides for the current text.
    /// </summary>
    bool CheckInput()
    {
        if (Validate.VoiceCollageName(input_name.text) == true)
        {
            return true;
        }

        return false;
    }
}
