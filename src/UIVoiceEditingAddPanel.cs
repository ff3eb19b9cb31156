/*
 * Lets the player fill an ordered row of slot buttons with collectable voices and send the result
 * to the server as one voice collage. OnInit reads the saved slot contents handed over by the list
 * panel. It then builds a scrollable list of selectable voices from approved PR voices and
 * unlocked master voices. clipList is rebuilt from the slot buttons through ResetClipList before
 * every check. A layout is valid only when at least two slots are filled and the filled slots run
 * unbroken from the first slot, and saving, playback and the play button all depend on that check.
 * A successful save passes the list back to UIVoiceEditingPanel before closing, and LateUpdate
 * animates the voice list in or out after slot selection changes.
 */
using Api;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Dialog;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIVoiceEditingAddPanel : UIBase
{

    public GameScrollRect GSR;
    public GameObject itemObj;
    public Button btn_back;
    public Button btn_playBack;
    public Button btn_save;
    public Button btn_play;
    public Button btn_delete;
    public ToggleGroup toggleGroup;
    public List<Item_oneVoice> items;

    /// <summary>
    /// Slot contents in the order of btns: -1 is an empty slot, a positive value is a master voice
    /// id, and a negative value other than -1 is a PR voice id negated, so -4 means PR voice 4.
    /// </summary>
    List<int> clipList = new List<int>();
    /// <summary>
    /// Snapshot taken after the saved slots are applied; OnBtnBack compares it with clipList to
    /// decide whether there are unsaved edits.
    /// </summary>
    List<int> old_clipList = new List<int>();

    public List<Item_voiceEditingBtn> btns;
    public RectTransform grid;
    public Image img_mask;
    /// <summary>
    /// Fewest filled slots that CheckClip and CheckPlayBtn accept.
    /// </summary>
    public const int MIN_ACTIVE_VOICE_COUNT = 2;
    /// <summary>
    /// Collage id from OnInit; sent as the request id on save and used as the key in
    /// UIVoiceEditingPanel.voiceDic.
    /// </summary>
    int voiceIndex = 0;
    /// <summary>
    /// Set only when a save request completes; SureSave clears it when validation fails.
    /// </summary>
    bool isSave;

    List<MVoiceCSVStructure> voiceList;
    List<PlayerVoiceModel> voice_list;
    List<PlayerPRVoice> pr_voice_list;
    Dictionary<int, MVoiceCSVStructure> VoiceDic;
    int characterId;
    private Api.VoicecollageUpdateLogic voicecollageUpdateLogic;

    [HideInInspector]
    public SerifAnimations SerifViewer;

    private List<int> savedClipList;

    /// <summary>
    /// Loads the dialogue prefab fully transparent, places it under this panel at a fixed local
    /// offset, and keeps it on top through sibling order and canvas sorting order 1.
    /// </summary>
    private void CreateSerifViewer()
    {
        SerifViewer = SingleMonoBehaviour<ResourcesManager>.Ins.GetPrefab<SerifAnimations>("Prefabs/Common/dialogue");
        SerifViewer.canvasGroup.alpha = 0f;
        SerifViewer.transform.SetParent(transform, false);
        SerifViewer.transform.localPosition = new Vector2(-5f, 610);
        SerifViewer.transform.SetAsLastSibling();
        SerifViewer.GetComponent<Canvas>().sortingOrder = 1;
    }

    void Awake()
    {
        CreateSerifViewer();
        // The true argument also finds a ToggleGroup under inactive children.
        toggleGroup = GetComponentInChildren<ToggleGroup>(true);
        // Reuses a VoicecollageUpdateLogic already on this object rather than adding a second one.
        voicecollageUpdateLogic = MethodExtensionForMonoBehaviourTransform.GetOrAddComponent<VoicecollageUpdateLogic>(gameObject);
    }
    /// <summary>
    /// args must hold the collage id, the character id and the saved slot list, in that order; the
    /// list may be null when nothing is cached for this collage, and the slots then keep their
    /// default state.
    /// </summary>
    protected override void OnInit(params object[] args)
    {
        voiceIndex = System.Convert.ToInt32(args[0]);
        characterId = System.Convert.ToInt32(args[1]);
        savedClipList = args[2] as List<int>;
        voiceList = SingleMonoBehaviour<CSVManager>.Ins.VoiceDicByCharacterId[characterId];
        pr_voice_list = Model.GetInstance.UPDATE_INFO.player_pr_voice_list;
        voice_list = Model.GetInstance.UPDATE_INFO.player_voice_list;
        VoiceDic = SingleMonoBehaviour<CSVManager>.Ins.VoiceDic;

        if(savedClipList != null)
        {
            RefreshBtnItem();
        }

        if( items == null)
        {
            items = new List<Item_oneVoice>();
        }

        // A copy of the delete button is created and placed inside the scroll list, and btn_delete
        // now refers to that copy.
        var newObj = Instantiate(btn_delete.gameObject);
        btn_delete = newObj.GetComponent<Button>();
        GSR.Add(newObj.transform as RectTransform);

        // PR voices are added before master voices, so they come first in the list.
        if (pr_voice_list != null && pr_voice_list.Count > 0)
        {
            HandlePR();
        }

        HandleVoiceList();
        CheckPlayBtn();
        OnBackKeyClick = DeviceBackKeyHandler;
    }

    void RefreshBtnItem()
    {
        // Capped at the shorter list so a saved list longer than the slot row cannot index past
        // btns. Example: saved [12, -4, -1] shows the collection number of master voice 12 in slot
        // 0, the voice number of PR voice 4 in slot 1, and leaves slot 2 as it was.
        int count = Mathf.Min(savedClipList.Count, btns.Count);

        for (int i = 0; i < count; i++)
        {
            if(savedClipList[i] != -1)
            {
                string voiceNumber;

                if (savedClipList[i] < 0)
                {
                    int prId = -savedClipList[i];
                    voiceNumber = pr_voice_list.Find(pr_item => pr_item.id == prId).detail.voice_no;
                }
                else
                {
                    voiceNumber = SingleMonoBehaviour<CSVManager>.Ins.VoiceDic[savedClipList[i]].collection_number;
                }
                // Hides the add marker and shows the voice number; selectedClip is what
                // ResetClipList reads later.
                btns[i].transform.Find("add").gameObject.SetActive(false);
                btns[i].transform.Find("num").GetComponent<Text>().text = voiceNumber;
                btns[i].selectedClip = savedClipList[i];
            }
        }
        // clipList is read back from every slot, not from savedClipList, so slots beyond the saved
        // count are included; old_clipList copies it as the unchanged baseline.
        ResetClipList();

        old_clipList = new List<int>(clipList);
    }

    void HandlePR()
    {
        if(pr_voice_list.Count>0)
        foreach (var _pr in pr_voice_list)
             {
                // Only PR voices whose detail status is 1 and whose character matches this panel
                // are listed.
                if(_pr.detail.status == 1)
                if (characterId == _pr.m_character_id)
                {
                    AddItem(null, _pr);
                }
           }
    }

    void HandleVoiceList()
    {
        // Maps each collection voice id to whether it can be picked: category 0 voices are always
        // available, other categories only when the player's voice list has an entry with that
        // master voice id. Add throws if voiceList repeats an id.
        Dictionary<int, bool> category_check_list = new Dictionary<int, bool>();
        foreach (var _m_voice in voiceList)
        {
            if (_m_voice.is_collection == 1)
            {
                if (_m_voice.category == 0)
                {
                    category_check_list.Add(_m_voice.id, true);
                }
                else
                {
                    var user_voice = voice_list.Find(_p_voice => _p_voice.m_voice_id == _m_voice.id);
                    category_check_list.Add(_m_voice.id, user_voice != null);
                }
            }
        }

        // Items are created in the dictionary's enumeration order, with unavailable voices
        // skipped.
        foreach (KeyValuePair<int, bool> category_check in category_check_list)
        {
            if (category_check.Value == true)
            {
                var voiceStructure = VoiceDic[category_check.Key];
                AddItem(voiceStructure, null);
            }
        }

    }

    public void AddItem(MVoiceCSVStructure voiceStructure, PlayerPRVoice pr)
    {
        var newObj = Instantiate(itemObj);
        GSR.Add(newObj.transform as RectTransform);

        var _item = newObj.GetComponent<Item_oneVoice>();
        if (_item == null)
        {
            return;
        }
        // A null voiceStructure means the PR voice is shown instead.
        if (voiceStructure != null)
        {
            _item.SetShowData(voiceStructure);
        }
        else
        {
            _item.SetShowDataPR(pr);
        }

        items.Add(_item);
        // Past 7 items the grid pivot moves to the top-left corner so the list grows from the top.
        if (items.Count > 7)
        {
            grid.pivot = new Vector2(0, 1);
        }
    }

    public void RemoveItem()
    {
    }

    void Refresh()
    {

    }

    /// <summary>
    /// Builds the voices string from filled slots in order: master ids become 1_id and PR ids 2_
    /// followed by the positive PR id, joined by a bar. Example: clipList [5, -3, -1] gives
    /// 1_5|2_3|, cut to 1_5|2_3. SureSave calls this only after CheckClip passes.
    /// </summary>
    void Save()
    {
        string item = string.Empty;
        string voices = string.Empty;

        for (int i = 0; i < clipList.Count; i++)
        {
            if (clipList[i] == -1)
            {
                continue;
            }
            if (CheckIsPR(clipList[i]))
            {
                item += string.Format("2_{0}|", -clipList[i]);
            }
            else
            {
                item += string.Format("1_{0}|", clipList[i]);
            }

            // Trimmed on every pass so voices holds the built string without its trailing
            // separator.
            voices = item.Substring(0, item.Length - 1);
        }

        // Request fields are set on the update component before SendAPI; SaveLogicComplete runs
        // only when the request completes.
        voicecollageUpdateLogic.type = 2;
        voicecollageUpdateLogic.id = voiceIndex;
        voicecollageUpdateLogic.name = "-99";
        voicecollageUpdateLogic.voices = voices;

        voicecollageUpdateLogic.complete = SaveLogicComplete;
        voicecollageUpdateLogic.SendAPI();
    }
    /// <summary>
    /// Called from the save confirmation dialog; clipList is rebuilt from the slots first so
    /// validation matches what is on screen.
    /// </summary>
    void SureSave()
    {
        ResetClipList();
        if (CheckClip())
        {
            Save();
        }
        else
        {
            isSave = false;
            
            SingleMonoBehaviour<ResourcesManager>.Ins.CreateCommonDialog(Dialog.DialogButtonType.Single, "IsCannotSave", "エラー", "保存できません", null, null, null, null);
        }
    }

    /// <summary>
    /// Hands the saved slot list to the list panel under the collage id, so reopening this editor
    /// restores it, and marks the selected list item as having sound, which the list panel's
    /// OnResume uses to show its reset button.
    /// </summary>
    void SaveLogicComplete()
    {
        var main = UIManager.Instance.GetUIPanel(UIPanelType.UIVoiceEditingPanel) as UIVoiceEditingPanel;
        main.SetVoiceDicData(voiceIndex, clipList);
        var panel = UIManager.Instance.GetUIPanel(UIPanelType.UIVoiceEditingPanel) as UIVoiceEditingPanel;
        panel.presentItem.isHaveSound = true;
        isSave = true;
        Close();
    }

    /// <summary>
    /// Any value of zero or below counts as a PR entry; Save calls this only for values other than
    /// -1.
    /// </summary>
    bool CheckIsPR(int id)
    {
        return id > 0 ? false : true;
    }

    /// <summary>
    /// Ordered element-by-element comparison; lists of different length are unequal.
    /// </summary>
    bool isEqual(List<int> list1,List<int> list2)
    {
        if(list1.Count != list2.Count)
        {
            return false;
        }
        for (int i = 0; i < list1.Count; i++)
        {
            if(list1[i] != list2[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Closes at once when the slots match the snapshot. When they differ, a confirmation is shown
    /// only for an unsaved layout that would pass CheckClip, and an invalid layout is discarded
    /// without asking. Cancelling the dialog puts this panel's back-key handler back.
    /// </summary>
    void OnBtnBack()
    {
        ResetClipList();
        if(isEqual(old_clipList,clipList))
        {
            Close();
        }
        else
        {
            if (!isSave && CheckClip())
            {
                SingleMonoBehaviour<ResourcesManager>.Ins.CreateCommonDialog(Dialog.DialogButtonType.Dual, "IsSave", "ボイコラ未保存",
                "編集内容を保存していません。\n保存前の状態に戻ります。\nよろしいでしょうか？", Close, () =>
                {
                    OnBackKeyClick = DeviceBackKeyHandler;
                }, null, null);
            }
            else
            {
                Close();
            }
        }  
    }

    /// <summary>
    /// Stops playback and restores the editing view; the back-key handler is reassigned one frame
    /// later through the coroutine.
    /// </summary>
    void OnBtnPlayBack()
    {
        StopSound();
        OnButtonBack();
        HideMask();
        StartCoroutine(_OnBtnPlayBack());
    }

    IEnumerator _OnBtnPlayBack()
    {
        yield return null;
        OnBackKeyClick = DeviceBackKeyHandler;
    }

    public void DeviceBackKeyHandler()
    {
        // While the playback button is visible, the back key leaves playback instead of the panel.
        if (btn_playBack.gameObject.activeSelf)
        {
            OnBtnPlayBack();
        }
        else
        {
            OnBtnBack();
        }
    }

    protected override void BindListener()
    {
        btn_back.onClick.AddListener(OnBtnBack);
        btn_playBack.onClick.AddListener(OnBtnPlayBack);
        // Saving always goes through a confirmation dialog that calls SureSave.
        btn_save.onClick.AddListener(() =>
        {
            SingleMonoBehaviour<ResourcesManager>.Ins.CreateCommonDialog(Dialog.DialogButtonType.Dual, "SaveVoice", "ボイコラ保存",
               "選択したセリフを保存します。\nよろしいでしょうか？", SureSave, null, null, null);
        });
        btn_play.onClick.AddListener(OnPlayBtn);
        btn_delete.onClick.AddListener(SelectedClipDelete);
    }

    /// <summary>
    /// Playback mode hides every direct child except btn_playBack and shows the dialogue viewer. If
    /// an animation is running, voices start from its completion callback after it is stopped, so
    /// they do not overlap; otherwise they start at once.
    /// </summary>
    void OnPlayBtn()
    {
        ResetClipList();
        if (CheckClip())
        {
            foreach (Transform child in transform)
            {
                if (child.name == "btn_playBack")
                    child.gameObject.SetActive(true);
                else
                    child.gameObject.SetActive(false);
            }

            SerifViewer.gameObject.SetActive(true);
            AnimController controller = AnimController.GetCurrent();
            if (controller.isPlaying)
            {
                controller.onAnimationComplete = () =>
                {
                    PlayMultipleVoice();
                };

                controller.StopAnimationWithVoice();
            }
            else
            {
                PlayMultipleVoice();
            }
            // The home panel's menu header stays hidden until OnButtonBack shows it again.
            var main = UIManager.Instance.GetUIPanel(UIPanelType.UIHomePanel) as UIHomePanel;
            main.menuHead.SetActive(false);
        }
        else
        {
            SingleMonoBehaviour<ResourcesManager>.Ins.CreateCommonDialog(Dialog.DialogButtonType.Single, "IsCannotPlay", "エラー", "再生できません", null, null, null, null);
        }

        // Reassigned on both the success and the error path.
        OnBackKeyClick = DeviceBackKeyHandler;
    }

    private void PlayMultipleVoice()
    {
        // SoundManager receives the current clipList, with ShowDig and OnButtonBack as callbacks.
        SoundManager.Instance.PlayMultipleVoice(clipList, ShowDig, OnButtonBack);
    }

    [HideInInspector]
    public string selectedBtn;

    public void SetBackKeySelectedClipFieldFeedOut()
    {
    }

    /// <summary>
    /// Restores the editing view: shows the home header and every direct child except the playback
    /// button, the masks and the dialogue object, which are hidden.
    /// </summary>
    void OnButtonBack()
    {
        SerifViewer.Hide(0.5f);

        var main = UIManager.Instance.GetUIPanel(UIPanelType.UIHomePanel) as UIHomePanel;
        main.menuHead.SetActive(true);
        foreach (Transform child in transform)
        {
            if (child.name != "btn_playBack" && child.name != "mask" && child.name != "dialogue" && child.name != "img_mask")
                child.gameObject.SetActive(true);
            else
                child.gameObject.SetActive(false);
        }
    }

    void StopSound()
    {
        SoundManager.Instance.StopMultiSoundCoroutine();
        AnimController.StopCurrentAnimationWithVoice();
        SoundManager.Instance.voiceSource.clip = null;
    }
    
    void ShowDig(string digStr, string motionStr)
    {
    }

    /// <summary>
    /// Rebuilds clipList in place from btns, one entry per slot.
    /// </summary>
    public void ResetClipList()
    {
        if (clipList == null) { clipList = new List<int>(); }
        clipList.Clear();
        foreach (var item in btns)
        {
            clipList.Add(item.selectedClip);
        }
    }

    void CheckPlayBtn()
    {
        ResetClipList();
        int clipCount = 0;
        // Counts slots holding an id of zero or more; the play button shows only with at least 2
        // of them and a layout that also passes CheckClip.
        for (int i = 0; i < clipList.Count; i++)
        {
            if (clipList[i] > -1)
                clipCount++;
        }
        if (clipCount >= MIN_ACTIVE_VOICE_COUNT && CheckClip())
            btn_play.gameObject.SetActive(true);
        else
            btn_play.gameObject.SetActive(false);
    }

    /// <summary>
    /// Valid layouts have at least 2 filled slots, all before the first empty one. The first -1 is
    /// at index i, and the filled slots are contiguous only when i equals their count. Example: [3,
    /// 7, -1, -1] has 2 filled and its first gap at 2, so it passes; [3, -1, 7, -1] has its first
    /// gap at 1 and fails.
    /// </summary>
    bool CheckClip()
    {
        var clipCount = clipList.FindAll((clip) => { return clip != -1; }).Count;
        if(clipCount < MIN_ACTIVE_VOICE_COUNT)
        {
            return false;
        }
        
        if(clipCount == clipList.Count)
        {
            return true;
        }

        for (int i = 0; i < clipList.Count; i++)
        {
            if (clipList[i] != -1)
            {
                continue;
            }
            return i == clipCount;
        }


        return true;
    }

    protected override void OnEnter(params object[] args)
    {

    }

    protected override void OnPause()
    {

    }

    protected override void OnResume()
    {
        
    }

    protected override void OnExit()
    {
        // Stops any running animation and its voice before the panel is destroyed.
        AnimController.StopCurrentAnimationWithVoice();
        DestroyThisPanel();
    }

    /// <summary>
    /// Slot button whose voice list is open; null when the list is closed.
    /// </summary>
    Item_voiceEditingBtn mCurrentItem;
    /// <summary>
    /// Open and close requests are deferred to LateUpdate, which runs the tweens.
    /// </summary>
    bool mLateClose = false;
    bool mLateOpen = false;

    public Item_voiceEditingBtn currentItem { get { return mCurrentItem; } }

    public void ShowScrollRect(Item_voiceEditingBtn item)
    {
        // Tapping the open slot again closes the list. Tapping another slot while one is open only
        // moves the highlight; the list animates open only when no slot was selected before.
        if (mCurrentItem == item)//点关掉
        {
            mCurrentItem.transform.Find("xuanzhong").gameObject.SetActive(false);
            HideScrollRect(false);
        }
        else
        {
            if (mCurrentItem != null)
            {
                mCurrentItem.transform.Find("xuanzhong").gameObject.SetActive(false);
            }
            else
            {
                //单纯打开
                mLateOpen = true;
            }

            mCurrentItem = item;
            selectedBtn = mCurrentItem.gameObject.name;
            mCurrentItem.transform.Find("xuanzhong").gameObject.SetActive(true);

            btn_play.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// isSelect keeps the highlight on the closing slot; the play button is re-evaluated before the
    /// current slot is cleared.
    /// </summary>
    public void HideScrollRect(bool isSelect=false)
    {
        if (mCurrentItem != null)
        {
            if(isSelect)
                mCurrentItem.transform.Find("xuanzhong").gameObject.SetActive(true);
            else
                mCurrentItem.transform.Find("xuanzhong").gameObject.SetActive(false);
        }
        CheckPlayBtn();
        mCurrentItem = null;
        mLateClose = true;
    }

    void LateUpdate()
    {
        // A close and an open requested in the same frame cancel each other, so the list stays
        // where it is.
        if (mLateClose && mLateOpen)
        {
            mLateClose = false;
            mLateOpen = false;
        }

        // The list starts transparent at y -1055, slides to y 112 and fades in over 0.5 s;
        // img_mask stays shown until the fade ends.
        if (mLateOpen)//打开
        {

            ShowMask();
            CheckPlayBtn();
            var pageGroup = transform.Find("Scroll Rect").transform;
            pageGroup.gameObject.SetActive(true);
            pageGroup.GetComponent<CanvasGroup>().alpha = 0f;
            pageGroup.localPosition = new Vector3(30, -1055);
            pageGroup.DOLocalMoveY(112, 0.5f);
            pageGroup.GetComponent<CanvasGroup>().DOFade(1, 0.5f).OnComplete(HideMask);
            btn_play.gameObject.SetActive(false);
            mLateOpen = false;
        }

        // Slides the list back to y -1055 and fades it out over 0.5 s, hiding the mask when the
        // fade ends.
        if (mLateClose)//关闭
        {
            ShowMask();
            
            CheckPlayBtn();
            btn_play.gameObject.SetActive(true);

            var pageGroup = transform.Find("Scroll Rect").transform;
            pageGroup.DOLocalMoveY(-1055, 0.5f);
            pageGroup.GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(HideMask);

            mLateClose = false;
        }
    }
    public void ShowMask()
    {
        img_mask.gameObject.SetActive(true);
    }
    public void HideMask()
    {
        img_mask.gameObject.SetActive(false);
    }

    /// <summary>
    /// Acts on the slot whose list is open, so mCurrentItem must be set.
    /// </summary>
    void SelectedClipDelete()
    {
        mCurrentItem.ClearVoice();
        ResetClipList();
    }

    /// <summary>
    /// Destroys the voice item objects that AddItem created.
    /// </summary>
    private void OnDestroy()
    {
        items.ForEach(go => { Destroy(go.gameObject); });
        items.Clear();
    }
}
