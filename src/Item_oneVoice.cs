/*
 * One selectable voice line in the add panel's list, filled either from a CSV voice by SetShowData
 * or from a player PR voice by SetShowDataPR, which sets isPR. A click plays the voice with its
 * character motion name, then writes the line's number and clipId into the add panel's current
 * slot button. PR entries use the negated PR id as clipId. Only PR playback registers
 * OnSoundComplete, which hides the serif viewer when the sound ends.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class Item_oneVoice : MonoBehaviour
{
    public Sprite[] icons;
    public Image img_icon;
    public Text txt_num;
    public Text txt_content;
    public Button btn;
    private int clipId;
    private GameObject panelObj;
    private UIVoiceEditingAddPanel panel;
    private float timer;
    private bool StartClock;
    private float length;
    public bool isPR;
    private Api.PlayerPRVoice PR;
    private int m_character_motion_id;
    private AnimController animController;
    private string motionStr;

    void Start()
    {
        UIVoiceEditingPanel editingPanel = UIManager.Instance.GetUIPanel(UIPanelType.UIVoiceEditingPanel) as UIVoiceEditingPanel;
        animController = editingPanel.live2dModel.GetComponent<AnimController>();
        BindListener();
    }

    void BindListener()
    {
        btn.onClick.AddListener(() =>
        {
            // The panel object and component are cached on the first click from whichever panel is
            // current at that moment, and later clicks reuse them.
            if (panelObj == null)
            {
                panelObj = UIManager.Instance.CurrentPanelObject;
            }
            if (panel == null)
            {
                panel = UIManager.Instance.currentPanel as UIVoiceEditingAddPanel;
            }
            // The clip list is reset before the tab check, so it is reset even when the click then
            // stops.
            panel.ResetClipList();
            string tabName = panel.selectedBtn;
            // Without a selected tab nothing plays and the slot is not assigned.
            if (String.IsNullOrEmpty(tabName))
            {
                return;
            }
            if (!isPR)
            {
                MVoiceCSVStructure voiceStructure = SingleMonoBehaviour<CSVManager>.Ins.GetVoice(clipId);
                AudioClip clip = SingleMonoBehaviour<ResourcesManager>.Ins.GetCharacterVoice(voiceStructure);
                motionStr = SingleMonoBehaviour<CSVManager>.Ins.CharacterMotionDic[voiceStructure.m_character_motion_id].name;
                SoundManager.Instance.PlayVoiceSource(voiceStructure.m_character_id, voiceStructure.line, motionStr, clip, null, voiceStructure.play_position,false,true,true,true);
                // length is recorded only for CSV voices.
                length = SingleMonoBehaviour<ResourcesManager>.Ins.GetCharacterVoiceLength(clipId);
            }
            else
            {
                string resourceKey = PR.detail.resource_code;
                AudioClip clip = SingleMonoBehaviour<UnpackedAssetDownloader>.Ins.GetDownloadSound(resourceKey);
                motionStr = SingleMonoBehaviour<CSVManager>.Ins.CharacterMotionDic[PR.detail.motion_id].name;
                SoundManager.Instance.PlayVoiceSource(PR.m_character_id, PR.detail.serif, motionStr, clip, OnSoundComplete, 0f, false, true, false, true);
            }
            // SetVoice on the slot switches its toggle off and hides its add button, so the slot
            // closes once a voice is chosen.
            Item_voiceEditingBtn editingBtn = panel.currentItem;
            editingBtn.SetVoice(txt_num.text, clipId);
        });
    }

    void OnSoundComplete()
    {
        // Relies on panelObj having been cached by an earlier click, since only the click handler
        // assigns it.
        UIVoiceEditingAddPanel panel = panelObj.GetComponent<UIVoiceEditingAddPanel>();
        if (panel != null)
        {
            panel.SerifViewer.Hide(0.5f);
        }
    }

    public void SetShowData(MVoiceCSVStructure voiceStructure)
    {
        txt_num.text = voiceStructure.collection_number.ToString();
        // CRLF, lone CR and LF line breaks are stripped before Utility.OverFormatter is applied
        // with a limit of 60.
        string str = Regex.Replace(voiceStructure.line, @"\r\n?|\n", string.Empty);
        txt_content.text = Utility.OverFormatter(str, 60);
        m_character_motion_id = voiceStructure.m_character_motion_id;
        clipId = voiceStructure.id;
        // Category 2 takes icons[4] whatever its rarity. Rarities 1–3 map to the same index and
        // anything else uses icons[0]. Together with icons[5] for PR voices, the array needs six
        // sprites.
        if (voiceStructure.category == 2)
        {
            img_icon.sprite = icons[4];
            return;
        }
        if (voiceStructure.rarity == 1)
        {
            img_icon.sprite = icons[1];
        }
        else if (voiceStructure.rarity == 2)
        {
            img_icon.sprite = icons[2];
        }
        else if (voiceStructure.rarity == 3)
        {
            img_icon.sprite = icons[3];
        }
        else
        {
            img_icon.sprite = icons[0];
        }
    }

    public void SetShowDataPR(Api.PlayerPRVoice pr)
    {
        isPR = true;
        PR = pr;
        // The PR id is negated so it cannot collide with positive CSV voice ids in a slot's
        // selectedClip.
        clipId = -pr.id;
        img_icon.sprite = icons[5];
        txt_num.text = pr.detail.voice_no;
        txt_content.text = pr.detail.serif;
    }
}
