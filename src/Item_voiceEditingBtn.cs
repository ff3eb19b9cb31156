/*
 * One slot button in the voice editing add panel. Switching its toggle on opens the panel's voice
 * list for this slot; if an animation with voice is playing, it first stops that animation and
 * waits for it to complete. Switching the toggle off closes the list. The add panel must sit on
 * the grandparent transform. selectedClip is -1 while the slot is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item_voiceEditingBtn : MonoBehaviour
{
    public Transform scrollRect;
    public Button btn_add;
    public Text txt_num;
    public int selectedClip = -1;
    public Toggle tog;

    private UIVoiceEditingAddPanel addPanel;

    void Awake()
    {
        tog = GetComponent<Toggle>();
        addPanel = transform.parent.parent.GetComponent<UIVoiceEditingAddPanel>();
        BindListener();
    }

    void BindListener()
    {
        tog.onValueChanged.AddListener(OnToggleAction);

        btn_add.onClick.AddListener(() =>
        {
            // The add button only flips the toggle, so every open and close goes through
            // OnToggleAction.
            tog.isOn = !tog.isOn;
        });

    }

    void OnToggleAction(bool isOn)
    {
        if (isOn)
        {
            SetSelectedBtn();

        }
        else
        {
            addPanel.HideScrollRect(false);
        }
    }

    void SetSelectedBtn()
    {
        AnimController animController = AnimController.GetCurrent();
        if (animController.isPlaying)
        {
            // The mask covers the panel while the stop is pending. The completion handler is
            // assigned before StopAnimationWithVoice so that it is in place when the animation
            // ends.
            addPanel.ShowMask();
            animController.onAnimationComplete = () =>
            {
                OnSelectBtn();
            };
            animController.StopAnimationWithVoice();
        }
        else
        {
            OnSelectBtn();
        }

    }

    void OnSelectBtn()
    {
        addPanel.SerifViewer.Hide(0.5f);
        addPanel.ShowScrollRect(this);
    }

    public void SetVoice(string num, int clipId)
    {
        txt_num.text = num;
        selectedClip = clipId;
        // If the toggle was on, turning it off fires OnToggleAction(false), which hides the list.
        tog.isOn = false;
        btn_add.gameObject.SetActive(false);
    }

    public void ClearVoice()
    {
        btn_add.gameObject.SetActive(true);
        selectedClip = -1;
        tog.isOn = false;
    }
}
