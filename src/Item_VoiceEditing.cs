/*
 * Represents one saved voice collage row in the editing list. SetShowData stores the model and
 * parses its voices string into signed voice ids, which it registers with the editing panel under
 * the row's id. When the string is empty it clears isHaveSound instead. Start reads footCg and the
 * serif viewer from editingPanel, which only AddVoiceToDic assigns, so SetShowData must run before
 * Start. The play button fades the header and footer out, fades the serif panel in and plays the
 * list, with ShowDig writing each spoken line.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Item_VoiceEditing : MonoBehaviour
{
    public Button btn_changeName;
    public Button btn_play;
    public Text txt_num;
    public Text txt_voiceName;
    public Toggle tog_selected;
    public GameObject img1;
    public GameObject img2;
    private CanvasGroup headerCg;
    private CanvasGroup footCg;
    private CanvasGroup digCg;
    [HideInInspector] public bool isHaveSound = true;
    private Api.VoicecollageListModel info;
    public int id;
    private UIVoiceEditingPanel editingPanel;
    public List<int> voiceList = new List<int>();

    void Awake()
    {
        BindListener();
    }

    void Start()
    {
        headerCg = UIManager.Instance.GetPanelObject(UIPanelType.UIHomePanel).transform.Find("header_Container").GetComponent<CanvasGroup>();
        footCg = editingPanel.footCg;
        digCg = editingPanel.SerifViewer.canvasGroup;
    }

    /// <summary>
    /// Writes the editing character's name and the spoken line into the serif panel, and only does
    /// so when both text children exist.
    /// </summary>
    void ShowDig(string line, string motionStr)
    {
        Transform text_c = digCg.transform.Find("Text");
        Transform text_n = digCg.transform.Find("Image/Text");
        if (text_n && text_c)
        {
            UIVoiceEditingPanel panel = UIManager.Instance.GetUIPanel(UIPanelType.UIVoiceEditingPanel) as UIVoiceEditingPanel;
            int characterId = panel.characterId;
            text_n.GetComponent<Text>().text = SingleMonoBehaviour<CSVManager>.Ins.CharacterDic[characterId].name;
            text_c.GetComponent<Text>().text = line;
        }
    }

    void BindListener()
    {
        // Selecting the row first makes it the panel's presentItem, whose id the rename dialog
        // reads when it sends the update. The dialog's result is routed to SetName.
        btn_changeName.onClick.AddListener(() =>
        {
            tog_selected.isOn = true;
            UIChangeVoiceNameDialog dialog = UIManager.Instance.AddDialog<UIChangeVoiceNameDialog>("Prefabs/VoiceCollage/UIChangeVoiceNameDialog");
            dialog.callback = SetName;
        });

        btn_play.onClick.AddListener(() =>
        {
            tog_selected.isOn = true;
            // The list is re-read from the panel's dictionary rather than taken from this row's
            // copy. A null result plays nothing and leaves the UI unchanged.
            voiceList = editingPanel.GetVoiceDicData(id);
            if (null == voiceList)
            {
                return;
            }
            // The header keeps blocking input until its fade finishes, while the footer stops
            // accepting input immediately.
            headerCg.DOFade(0, 0.5f).OnComplete(() => { headerCg.blocksRaycasts = false; });

            footCg.DOFade(0, 0.5f);
            footCg.interactable = false;
            footCg.blocksRaycasts = false;

            digCg.DOFade(1, 0.5f);
            editingPanel.btn_back.gameObject.SetActive(true);
            // The back button is shown for the duration of playback, and the panel's back handler
            // is given to SoundManager as the completion callback.
            SoundManager.Instance.PlayMultipleVoice(voiceList, ShowDig, editingPanel.OnButtonBackClick);
        });

        tog_selected.onValueChanged.AddListener((bool isOn) =>
        {
            if (isOn)
            {
                img1.SetActive(true);
                img2.SetActive(true);
                UIVoiceEditingPanel panel = UIManager.Instance.currentPanel as UIVoiceEditingPanel;
                panel.presentItem = this;
                // The remove button appears only for rows whose voices string was not empty.
                if (isHaveSound)
                {
                    editingPanel.btn_remove.gameObject.SetActive(true);
                }
                else
                {
                    editingPanel.btn_remove.gameObject.SetActive(false);
                }
            }
            else
            {
                img1.SetActive(false);
                img2.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Names longer than 12 characters are cut to their first 12 characters followed by "...". A
    /// 15-character name therefore shows 12 characters and the ellipsis.
    /// </summary>
    public void SetName(string name)
    {
        if (name.Length <= 12)
        {
            txt_voiceName.text = name;
        }
        else
        {
            string newStr = name.Substring(0, 12);
            txt_voiceName.text = string.Format("{0}{1}", newStr, "...");
        }
    }

    public void SetShowData(string num, ToggleGroup toggleGroup, Api.VoicecollageListModel info)
    {
        this.info = info;
        this.id = info.id;
        txt_num.text = num;
        tog_selected.group = toggleGroup;
        SetName(info.name);
        AddVoiceToDic(num);
    }

    /// <summary>
    /// Each |-separated entry is read as a type digit at index 0 and an id from index 2 onward,
    /// with index 1 skipped. Type 1 adds the id as is, type 2 adds it negated (the same negative
    /// convention Item_oneVoice uses for PR clips), and any other type is dropped. int.Parse throws
    /// on a non-numeric part.
    /// </summary>
    void AddVoiceToDic(string num)
    {
        editingPanel = UIManager.Instance.GetUIPanel(UIPanelType.UIVoiceEditingPanel) as UIVoiceEditingPanel;
        voiceList = new List<int>();
        if (!string.IsNullOrEmpty(info.voices))
        {
            //保存界面的voice数据到字典中
            string[] voice = info.voices.Split('|');
            for (int i = 0; i < voice.Length; i++)
            {
                string vId = voice[i].Substring(2);
                int voiceId = int.Parse(vId);
                int type = int.Parse(voice[i].Substring(0, 1));
                if (1 == type)
                {
                    voiceList.Add(voiceId);
                }
                else if (2 == type)
                {
                    voiceList.Add(-voiceId);
                }
            }
            editingPanel.SetVoiceDicData(id, voiceList);
        }
        else
        {
            isHaveSound = false;
        }
    }
}
