/*
 * Handles the Escape key at most once per 0.2 seconds, unless DisableBackKey is set. The newest
 * PopupBackKeyCheck under the UI canvas gets the press first. If there is none, the newest active
 * UIBase that is not the home panel gets it. If the current panel is the home panel, a quit
 * confirmation dialog opens instead.
 */
using System;
using UnityEngine;
using Dialog;

public class BackKeyManager : SingleMonoBehaviour<BackKeyManager>
{
    [HideInInspector]
    public bool DisableBackKey = false;
    /// <summary>
    /// Seconds since the last handled press. It starts at 0, so the first press is ignored until
    /// 0.2 seconds after this component starts updating.
    /// </summary>
    private float duration = 0;

    void Update()
    {
        duration = duration + Time.deltaTime;
        // For example, presses 0.1 seconds apart: the second is ignored because duration is still
        // under 0.2. While DisableBackKey is true, duration keeps growing and is not reset.
        if (Input.GetKeyDown(KeyCode.Escape) && duration >= 0.2f)
        {
            if (!DisableBackKey)
            {
                UICanvas = CommonController.UICanvas;
                duration = 0;
                PopupScriptArray = UICanvas.transform.GetComponentsInChildren<PopupBackKeyCheck>();
                if (PopupScriptArray != null && PopupScriptArray.Length > 0)
                {
                    // GetComponentsInChildren returns components in hierarchy order, so the last
                    // element is the one lowest in the canvas hierarchy, which Unity UI draws on
                    // top.
                    PopupScriptArray[PopupScriptArray.Length - 1].OnBackKeyDown();
                    return;
                }
                UIScriptArray = UICanvas.transform.GetComponentsInChildren<UIBase>();

                // The home panel is excluded by its instantiated name, so a press on the home
                // panel falls through to the quit check below.
                if (UIScriptArray != null && UIScriptArray.Length > 0
                    && UIScriptArray[UIScriptArray.Length - 1].name != "UIHomePanel(Clone)"
                    && UIScriptArray[UIScriptArray.Length - 1].gameObject.activeSelf)
                {
                    UIScriptArray[UIScriptArray.Length - 1].OnBackKeyDown();
                    return;
                }
                else if (UIManager.Instance != null && UIManager.Instance.CurrentPanelObject != null && UIManager.Instance.CurrentPanelObject.GetComponent<UIHomePanel>() != null)
                {
                    AskToQuitApplication();
                    return;
                }
            }
        }
    }
    private Canvas UICanvas;
    private PopupBackKeyCheck[] PopupScriptArray;
    private UIBase[] UIScriptArray;

    private void AskToQuitApplication()
    {
        // This is a two-button dialog: only the OK callback quits, and the other button just
        // closes it.
        SingleMonoBehaviour<ResourcesManager>.Ins.CreateCommonDialog(DialogButtonType.Dual,
            "AskToQuitApplicationDlg", "注意", "アプリを終了しますか？", delegate
            {
                Utility.ApplicationQuit();
            });
    }
}
