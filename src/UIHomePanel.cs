/*
 * Runs the home screen panel. OnInit finds its child widgets by hierarchy path, and BindListener
 * wires their clicks. OnEnter and OnResume refresh the badges, coins and name from the shared
 * Api.Model data, then start a display sequence half a second later. That sequence walks the
 * numeric values of HomeDisplayStep, handling queued model speaking voices, achievement notices
 * and a PR voice status dialog; each handler advances when it finishes or has nothing to show.
 * Update shows or hides the dialogue box each frame depending on whether the chat text has visible
 * characters, and OnBtnHide flips the shared isHide flag to slide the footer, header and top-right
 * group out or back.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.Collections.Generic;
using System;
using GarviRen;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIHomePanel : UIBase
{
    public GameObject menuHead;

    [HideInInspector]
    public GameObject bottom;
    [HideInInspector]
    public GameObject sign;
    /// <summary>
    /// Flipped by every OnBtnHide call, including the ones in OnPause and OnResume, so the layout
    /// after those calls depends on its value beforehand.
    /// </summary>
    bool isHide;
    [HideInInspector]
    public Button btn_hide;
    [HideInInspector]
    public Button btn_menu;
    [HideInInspector]
    public GameObject head_container;
    [HideInInspector]
    public Transform dialogue_container;
    [HideInInspector]
    public Button btn_add;
    [HideInInspector]
    public Button btn_present;

    [HideInInspector]
    public Button btn_message;

    [HideInInspector]
    public Button btn_prvoice;

    [HideInInspector]
    public Button btn_speaking;

    Button btn_voiceCollage;
    Button btn_cardCollage;
    Button btn_gift;
    Button btn_gacha;
    Button btn_other;
    
    Button btn_model_speaking_mask;

    /// <summary>
    /// Header anchor X while hidden; headRightX is the shown position and is 0 unless set in the
    /// inspector.
    /// </summary>
    public float headLeftX = -600f;
    /// <summary>
    /// Anchor X of the top-right button group while hidden (toprightRightX) and while shown
    /// (toprightLeftX).
    /// </summary>
    public float toprightRightX = 460f;
    public float toprightLeftX = -30f;

    Text txt_chara_chat;

    GameObject badge_present;
    GameObject badge_message;
    GameObject badge_prvoice;

    Text txt_name;
    Text txt_coin;

    HomeLeftMenu mHomeLeftMenu;
    public float headRightX;

    /// <summary>
    /// Holds the full line last passed to SetCharaVoiceText; the typing coroutine reads it, and
    /// CharacterSerifFinish writes it out whole.
    /// </summary>
    string CharacterSerifStack = string.Empty;
    ScrollRect serif_scrollRect;
    CanvasGroup cg;

    bool mIsInModelSpeaking = false;

    /// <summary>
    /// Current display step; callbacks pass it back to MoveThroughDisplaySteps to move to the next
    /// value.
    /// </summary>
    HomeDisplayStep currentStep;

    public AutoTextFitter autoTextFitter;

    /// <summary>
    /// Unity calls this once, before the first Update, so registration and the BGM start happen
    /// only on first activation, not on every OnEnter or OnResume.
    /// </summary>
    void Start()
    {
        SingleMonoBehaviour<NotificationManager>.Ins.UserRegister(false);
        SingleMonoBehaviour<NotificationManager>.Ins.SetUserProfile();
        SoundManager.Instance.PlayBGM(SoundBGM.BGM02.ToString());
    }

    /// <summary>
    /// Each lookup depends on the exact child path under transform_Cache; if a child is renamed or
    /// moved, Find returns null and the chained call throws.
    /// </summary>
    protected override void OnInit (params object[] args)
    {
        bottom = transform_Cache.Find ("footer_Container").gameObject;
        sign = transform_Cache.Find ("header_Container/btn_hide/sign").gameObject;
        btn_add = transform_Cache.Find ("header_Container/head/btn_add").GetComponent<Button> ();
        btn_present = transform_Cache.Find ("topright_container/btn_present").GetComponent<Button> ();
        btn_message = transform_Cache.Find ("topright_container/btn_message").GetComponent<Button> ();
        btn_prvoice = transform_Cache.Find ("topright_container/btn_prvoice").GetComponent<Button> ();

        // Each top-right button needs a badge_Icon child, whose badge_text child later receives
        // the count.
        badge_present = btn_present.transform.FindChild ("badge_Icon").gameObject;
        badge_message = btn_message.transform.FindChild ("badge_Icon").gameObject;
        badge_prvoice = btn_prvoice.transform.FindChild ("badge_Icon").gameObject;


        btn_hide = transform_Cache.Find ("header_Container/btn_hide").GetComponent<Button> ();
        btn_menu = transform_Cache.Find ("header_Container/btn_menu").GetComponent<Button> ();
        btn_speaking = transform_Cache.Find ("btn_speaking").GetComponent<Button>();
        btn_voiceCollage = transform_Cache.Find ("footer_Container/btn_voiceCollage").GetComponent<Button> ();
        btn_cardCollage = transform_Cache.Find ("footer_Container/btn_cardCollage").GetComponent<Button> ();
        btn_gift = transform_Cache.Find ("footer_Container/btn_gift").GetComponent<Button> ();
        btn_gacha = transform_Cache.Find ("footer_Container/btn_gacha").GetComponent<Button> ();
        btn_other = transform_Cache.Find ("footer_Container/btn_other").GetComponent<Button> ();

        txt_name = transform_Cache.Find ("header_Container/head/txt_name").GetComponent<Text> ();
        txt_coin = transform_Cache.Find ("header_Container/head/coin/num").GetComponent<Text> ();

        dialogue_container = transform_Cache.Find("dialogue");
        serif_scrollRect = dialogue_container.Find("VoiceTxtScrollView").GetComponent<ScrollRect>();
        // The chat Text sits on the scroll view's content object, so appending characters grows
        // the area the view scrolls.
        txt_chara_chat = serif_scrollRect.content.GetComponent<Text>();
        txt_chara_chat.text = string.Empty;

        // includeInactive is not passed, so only an active HomeLeftMenu is found; later handlers
        // assume it exists.
        mHomeLeftMenu = gameObject.GetComponentInChildren<HomeLeftMenu>();

        cg = gameObject_Cache.GetComponent<CanvasGroup>();

        CommonController.Tutorial (TutorialPage.Home);

        btn_model_speaking_mask = transform_Cache.Find("btn_model_speaking_mask").GetComponent<Button>();

        // If any queued voice has the 7 or 14 day no-login condition, the character and speaking
        // button start hidden, so PlayModelSpeaking can reveal them only after the mask button is
        // tapped.
        if (CheckHideCharacter()) {
            AnimController.GetCurrent ().gameObject.SetActive (false);
            btn_speaking.gameObject.SetActive (false);
        }
        
    }

    protected override void BindListener ()
    {
        btn_hide.onClick.AddListener (new UnityAction (OnBtnHide));
        btn_menu.onClick.AddListener (new UnityAction (OnBtnMenu));
        btn_add.onClick.AddListener (new UnityAction (OnBtnAdd));

        btn_present.onClick.AddListener (new UnityAction (OnBtnPresent));
        btn_message.onClick.AddListener (new UnityAction (OnBtnMessage));
        btn_prvoice.onClick.AddListener (new UnityAction (OnBtnPrVoice));

        btn_speaking.onClick.AddListener(new UnityAction(OnBtnSpeaking));

        btn_voiceCollage.onClick.AddListener (new UnityAction (OnBtnVoiceCollage));
        btn_cardCollage.onClick.AddListener (new UnityAction (OnBtnCollection));
        btn_gift.onClick.AddListener (new UnityAction (OnBtnGift));
        btn_gacha.onClick.AddListener (new UnityAction (OnBtnGacha));
        btn_other.onClick.AddListener (new UnityAction (OnBtnOther));
    }

    /// <summary>
    /// Clearing the chat text makes CheckCharaText hide the dialogue box until new serif text
    /// arrives.
    /// </summary>
    protected override void OnEnter (params object[] args)
    {
        txt_chara_chat.text = string.Empty;
        RefreshData ();
        StartCoroutine(DelayDisplay());
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Runs while another panel is on top. It disables every button under this panel except menu
    /// and add, including the left menu's buttons, so the second loop turns those back on.
    /// </summary>
    protected override void OnPause ()
    {
        AnimController.GetCurrent().StopAnimationImm();

        btn_menu.gameObject.SetActive(true);
        btn_hide.gameObject.SetActive(false);

        Button[] btns = GetComponentsInChildren<Button>(true);
        for(int i = 0; i < btns.Length; i++)
        {
            if(btns[i] != btn_menu && btns[i] != btn_add)
            {
                btns[i].enabled = false;
            }
        }

        btns = mHomeLeftMenu.GetComponentsInChildren<Button>(true);
        for(int i = 0; i < btns.Length; i++)
        {
            btns[i].enabled = true;
        }
        UIHomeNotice notice = GetComponentInChildren<UIHomeNotice>(true);
        if (notice != null) {
            notice.Reset();
        }
        // Toggles isHide with the header left in place; only the footer, the top-right group and
        // the dialogue move.
        OnBtnHide(false);
    }

    /// <summary>
    /// Returns true at the first queued entry whose voice row has the 7 or 14 day no-login
    /// condition; entries without a voice row are skipped, and an empty list gives false.
    /// </summary>
    bool CheckHideCharacter (){
        bool ret = false;
        for (int i = 0; i < Api.Model.GetInstance.API_INFO.model_speaking.Count; i++) {
            var voice = SingleMonoBehaviour<CSVManager>.Ins.GetVoice (Api.Model.GetInstance.API_INFO.model_speaking [i].m_voice_id);
            if (voice != null){
                if (voice.m_voice_play_condition_id == ConditionConstants.NOT_LOGIN_7_DAYS || voice.m_voice_play_condition_id == ConditionConstants.NOT_LOGIN_14_DAYS){
                    ret = true;
                    break;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Reverses OnPause by re-enabling every button and showing the head. OnBtnHide(false) toggles
    /// again, so a pause and resume pair flips isHide twice.
    /// </summary>
    protected override void OnResume ()
    {
        RefreshData ();
        StartCoroutine(DelayDisplay());

        btn_menu.gameObject.SetActive(false);
        btn_hide.gameObject.SetActive(true);

        Button[] btns = GetComponentsInChildren<Button>(true);
        for(int i = 0; i < btns.Length; i++)
        {
            btns[i].enabled = true;
        }
        ShowMenu();
        OnBtnHide(false);
        AnimController.GetCurrent ().StopAnimationImm ();
    }

    protected override void OnExit ()
    {
    }

    /// <summary>
    /// With no argument, MoveThroughDisplaySteps starts from 0, so the first step tried is the enum
    /// value 1.
    /// </summary>
    IEnumerator DelayDisplay(){
        yield return new WaitForSeconds (0.5f);
        MoveThroughDisplaySteps ();
    }

    /// <summary>
    /// Handles step + 1 only if that integer is a declared HomeDisplayStep; otherwise the sequence
    /// stops. For example, after step 2 it tries 3, and ends if 3 is not declared.
    /// </summary>
    void MoveThroughDisplaySteps(int step = 0){
        int nextStep = step + 1;
        if (Enum.IsDefined (typeof(HomeDisplayStep), nextStep)) {
            currentStep = (HomeDisplayStep)nextStep;
            CheckAndDisplaySteps ();
        }
    }

    /// <summary>
    /// Each case either advances at once by recursing into the next step or leaves the advance to a
    /// later callback: voice completion or the notice callback.
    /// </summary>
    void CheckAndDisplaySteps() {
        switch (currentStep) {
        case HomeDisplayStep.ModelSpeaking:
            if (Api.Model.GetInstance.API_INFO.model_speaking != null && Api.Model.GetInstance.API_INFO.model_speaking.Count > 0) {
                PlayModelSpeaking ();
                mIsInModelSpeaking = true;
            } else {
                MoveThroughDisplaySteps ((int)currentStep);
            }
            break;
        case HomeDisplayStep.Achievement:
            if (Api.Model.GetInstance.API_INFO.player_achievement != null && Api.Model.GetInstance.API_INFO.player_achievement.Count > 0) {
                // If no UIHomeNotice is found, nothing advances the sequence past this step.
                UIHomeNotice notice = GetComponentInChildren<UIHomeNotice> (true);
                if (notice != null) {
                    notice.Play (Api.Model.GetInstance.API_INFO.player_achievement);
                    // The callback is assigned after Play and moves to the next step when the
                    // notice invokes it.
                    notice.Callback = () => {
                        MoveThroughDisplaySteps ((int)currentStep);
                    };
                }
            } else {
                MoveThroughDisplaySteps ((int)currentStep);
            }
            break;
        // This case never calls MoveThroughDisplaySteps, so the sequence ends here whether or not
        // a dialog is shown.
        case HomeDisplayStep.PRStatus:
            if (Api.Model.GetInstance.API_INFO.pr_notice_status > 0){
                ShowPRVoiceStatusDlg ();
            }
            break;
        }
    }

    void Update() {
        CheckCharaText ();
    }

    /// <summary>
    /// Filled on first use with every Image and Text under the dialogue box, including inactive
    /// ones and the chat text itself.
    /// </summary>
    Image[] m_imgs_chara;
    Text[] m_texts_chara;
    void CheckCharaText(){
        if (m_imgs_chara == null) {
            m_imgs_chara = dialogue_container.GetComponentsInChildren<Image> (true);
        }
        if (m_texts_chara == null) {
            m_texts_chara = dialogue_container.GetComponentsInChildren<Text> (true);
        }
        // Whitespace-only text counts as empty, so the whole box, name text included, stays hidden
        // until a visible character is typed.
        if (string.IsNullOrEmpty(txt_chara_chat.text.Trim ())) {
            for (int i = 0; i < m_imgs_chara.Length; i++) {
                m_imgs_chara [i].enabled = false;
            }
            for (int i = 0; i < m_texts_chara.Length; i++) {
                m_texts_chara [i].enabled = false;
            }
        } else {
            for (int i = 0; i < m_imgs_chara.Length; i++) {
                m_imgs_chara [i].enabled = true;
            }
            for (int i = 0; i < m_texts_chara.Length; i++) {
                m_texts_chara [i].enabled = true;
            }
        }
    }

    List<int> mVoiceList;
    /// <summary>
    /// Holds a copy of the queued entries; OnPlayModelSpeaking reads it, possibly later, from the
    /// mask button's listener.
    /// </summary>
    List<Api.ModelSpeakingModel> mSpeakingList;
    CharaList mCharaList;
    void PlayModelSpeaking() {
        mSpeakingList = new List<Api.ModelSpeakingModel>();
        mSpeakingList.AddRange(Api.Model.GetInstance.API_INFO.model_speaking);
        // Swapping in an empty list consumes the shared queue, so a later OnEnter or
        // CheckHideCharacter finds nothing to play.
        Api.Model.GetInstance.API_INFO.model_speaking = new List<Api.ModelSpeakingModel>();

        bool hideCharacter = false;
        for (int i = 0; i < mSpeakingList.Count; i++) {
            var voice = SingleMonoBehaviour<CSVManager>.Ins.GetVoice (mSpeakingList [i].m_voice_id);
            if (voice != null){
                if (voice.m_voice_play_condition_id == ConditionConstants.NOT_LOGIN_7_DAYS || voice.m_voice_play_condition_id == ConditionConstants.NOT_LOGIN_14_DAYS){
                    hideCharacter = true;
                    break;
                }
            }
        }

        // For a long-absence voice, the character stays hidden and playback waits for a tap on the
        // mask; RemoveAllListeners keeps repeated calls from stacking handlers.
        if (hideCharacter) {
            AnimController.GetCurrent ().gameObject.SetActive (false);
            btn_model_speaking_mask.gameObject.SetActive (true);
            btn_model_speaking_mask.onClick.RemoveAllListeners();
            btn_model_speaking_mask.onClick.AddListener(()=>{
                OnPlayModelSpeaking();
            });
        } else {
            OnPlayModelSpeaking ();
        }           
    }

    /// <summary>
    /// Collects the voice ids in queue order and plays them in sequence. The character is
    /// unclickable until the completion callback, which also advances the display step.
    /// </summary>
    void OnPlayModelSpeaking(){
        //==========show character for speaking=========
        AnimController.GetCurrent ().gameObject.SetActive(true);
        btn_speaking.gameObject.SetActive(true);
        mVoiceList = new List<int> ();
        for (int i = 0; i < mSpeakingList.Count; i++) {
            mVoiceList.Add (mSpeakingList[i].m_voice_id);
        }
        AnimController.GetCurrent().clickable = false;
        SoundManager.Instance.PlayMultipleVoice(mVoiceList, null, () => {
            mIsInModelSpeaking = false;
            MoveThroughDisplaySteps ((int)currentStep);
            AnimController.GetCurrent ().clickable = true;
        });
        btn_model_speaking_mask.gameObject.SetActive(false);
    }

    public void DeleteCharacterChatTxt(){
        txt_chara_chat.text = string.Empty;
    }

    /// <summary>
    /// Sets the character's name even when the serif is empty; only a non-empty serif restarts
    /// typing. StopCoroutine with a string stops only coroutines started by that string, which is
    /// why StartCoroutine uses the string form too.
    /// </summary>
    public void SetCharaVoiceText(int charaId, string serif){
        var charData = SingleMonoBehaviour<CSVManager>.Ins.GetCharacter(charaId);
        if(charData!=null) autoTextFitter.SetText = charData.name;
        if (!string.IsNullOrEmpty (serif)) {
            CharacterSerifStack = serif;
            StopCoroutine ("ShowCharacterSerif");
            StartCoroutine ("ShowCharacterSerif");
            ShowVoiceDialog();
        }
    }

    /// <summary>
    /// blocksRaycasts changes at once, while the alpha fades over 0.5 seconds.
    /// </summary>
    public void HideVoiceDialog(){
        dialogue_container.GetComponent<CanvasGroup>().DOFade(0f, 0.5f);
        dialogue_container.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void ShowVoiceDialog(){
        dialogue_container.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
        dialogue_container.GetComponent<CanvasGroup>().blocksRaycasts = true;
    }

    public void HideMenu(){
        head_container.SetActive (false);
        btn_menu.gameObject.GetOrAddComponent <CanvasGroup> ().alpha = 0;
        btn_menu.gameObject.GetOrAddComponent <CanvasGroup> ().blocksRaycasts = false;
    }

    public void ShowMenu(){
        head_container.SetActive (true);
        btn_menu.gameObject.GetOrAddComponent <CanvasGroup> ().alpha = 1;
        btn_menu.gameObject.GetOrAddComponent <CanvasGroup> ().blocksRaycasts = true;
    }

    //UI Logic
    public void RefreshData(){
        // Rereads every header and badge value from the shared model; the panel calls this on both
        // OnEnter and OnResume.
        PrVoiceBadgeUpdate ();
        PresentBadgeUpdate ();
        InformationBadgeUpdate();
        FavCharactorUpdate ();
        PlayerCoinUpdate ();
        PlayerNameUpdate ();
    }

    public void OnBtnHide(){
        OnBtnHide (true);
    }

    /// <summary>
    /// Chooses between the hidden and shown layouts from isHide, with every move taking 0.5
    /// seconds. The click sound plays on every call, including those from OnPause and OnResume.
    /// </summary>
    public void OnBtnHide(bool includeHeader)
    {
        PlayClickSound(SoundSE.SE01.ToString());
        if(!isHide)
        {
            bottom.transform.DOLocalMove(new Vector3(0, -1140, 0), 0.5f);
            if (includeHeader) {
                head_container.GetComponent<RectTransform> ().DOAnchorPosX (headLeftX, 0.5f);
            }
            // The top-right group is moved through btn_present's parent, so that parent must be
            // the container holding all three top-right buttons.
            btn_present.transform.parent.GetComponent<RectTransform>().DOAnchorPosX(toprightRightX, 0.5f);
            sign.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
            btn_speaking.GetComponent<Image>().DOFade(0f, 0.5f);
            btn_speaking.GetComponent<Image>().raycastTarget = false;
            dialogue_container.GetComponent<CanvasGroup>().DOFade(0f, 0.5f);
            dialogue_container.GetComponent<CanvasGroup>().blocksRaycasts = false;
            btn_hide.GetComponentInChildren<Text>(true).text = "Show";
            isHide = true;
        }
        else
        {
            bottom.transform.DOLocalMove(new Vector3(0, -845, 0), 0.5f);
            if (includeHeader) {
                head_container.transform.GetComponent<RectTransform> ().DOAnchorPosX (headRightX, 0.5f);
            }
            btn_present.transform.parent.GetComponent<RectTransform>().DOAnchorPosX(toprightLeftX, 0.5f);
            sign.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            btn_speaking.GetComponent<Image>().DOFade(1f, 0.5f);
            btn_speaking.GetComponent<Image>().raycastTarget = true;
            dialogue_container.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
            dialogue_container.GetComponent<CanvasGroup>().blocksRaycasts = true;
            btn_hide.GetComponentInChildren<Text>(true).text = "Hide";
            isHide = false;
        }
    }

    void OnBtnMenu(){
        PlayClickSound(SoundSE.SE01.ToString ());
        AnimController.StopCurrentAnimationWithVoice();
        mHomeLeftMenu.PlayEnter();
    }

	void OnBtnAdd(){
        PlayClickSound(SoundSE.SE01.ToString ());
        // Passes btn_add to the shop panel as its argument.
        UIManager.Instance.ShowPanel(UIPanelType.UIShopPanel, new object[] {btn_add});
	}

	void OnBtnPresent(){
        PlayClickSound(SoundSE.SE01.ToString ());
        UIManager.Instance.ShowPanel(UIPanelType.UIPresentPanel);
	}

	void OnBtnMessage(){
        // Clears the message badge on tap; InformationBadgeUpdate only ever turns it on.
        badge_message.SetActive(false);
        PlayClickSound(SoundSE.SE01.ToString ());
        UIManager.Instance.ShowPanel (UIPanelType.UIHomeInfoPanel);
        mHomeLeftMenu.SetCurrentButton(mHomeLeftMenu.btn_home);
	}

	void OnBtnPrVoice(){
        PlayClickSound(SoundSE.SE01.ToString ());
        UIManager.Instance.ShowPanel(UIPanelType.UIOwnticket);
        mHomeLeftMenu.SetCurrentButton(mHomeLeftMenu.btn_other);
	}

    void OnBtnSpeaking() {
        UIManager.Instance.ShowPanel(UIPanelType.UISpeakingPanel);
    }

    void OnBtnVoiceCollage(){
        PlayClickSound(SoundSE.SE01.ToString ());
        UIManager.Instance.ShowPanel(UIPanelType.UICharaListPanel);
        // The cast expects ShowPanel to have made UICharaListPanel current already; as gives null
        // if it has not.
        UICharaListPanel showPanel = UIManager.Instance.currentPanel as UICharaListPanel;
        showPanel.ShowBtnsForVoiceCollage();
        mHomeLeftMenu.SetCurrentButton(mHomeLeftMenu.btn_boikora);
    }

    void OnBtnCollection(){
        PlayClickSound(SoundSE.SE01.ToString ());
        UIManager.Instance.ShowPanel(UIPanelType.UICharaListPanel);
        UICharaListPanel showPanel = UIManager.Instance.currentPanel as UICharaListPanel;
        showPanel.ShowBtnsForCollection();
        mHomeLeftMenu.SetCurrentButton(mHomeLeftMenu.btn_connection);
    }

    void OnBtnGift(){
        PlayClickSound(SoundSE.SE01.ToString ());
        mHomeLeftMenu.SetCurrentButton(mHomeLeftMenu.btn_gift);
        UIManager.Instance.ShowPanel(UIPanelType.UIGiftPanel);
    }

    void OnBtnGacha(){
        PlayClickSound(SoundSE.SE01.ToString ());
        mHomeLeftMenu.SetCurrentButton(mHomeLeftMenu.btn_gacha);
        UIManager.Instance.ShowPanel(UIPanelType.UIGachaPanel);
    }

    void OnBtnOther(){
        PlayClickSound(SoundSE.SE01.ToString ());
        mHomeLeftMenu.SetCurrentButton(mHomeLeftMenu.btn_other);
        UIManager.Instance.ShowPanel(UIPanelType.UIOtherTopPanel);
    }

    /// <summary>
    /// Counts PR voices that are unused and not yet past end_at in server time, plus used ones
    /// whose detail status is Remanded, capped at 99 for display. Example: 3 live unused, 1
    /// expired, 2 remanded gives 5.
    /// </summary>
    void PrVoiceBadgeUpdate(){
        int sysStamp = Api.Model.GetInstance.SYSTEM_INFO.current_time;
        int unUsedNum = Api.Model.GetInstance.UPDATE_INFO.player_pr_voice_list.FindAll (pr_voice => (pr_voice.is_used == false && pr_voice.end_at > sysStamp) || (pr_voice.is_used && pr_voice.detail.status ==(int)PrVoiceStatus.Remanded ) ).Count;
        badge_prvoice.SetActive (unUsedNum > 0);
        if (unUsedNum > 0) {
            badge_prvoice.transform.FindChild ("badge_text").GetComponent<Text> ().text = unUsedNum > 99 ? 99.ToString () : unUsedNum.ToString ();
        }
    }

    /// <summary>
    /// A count of 0 hides the badge, and anything above 99 shows 99; for example, 150 displays as
    /// 99.
    /// </summary>
    void PresentBadgeUpdate(){
        int pbCount = Api.Model.GetInstance.UPDATE_INFO.presentbox_num;
        badge_present.SetActive (pbCount > 0);
        if (pbCount > 0) {
            badge_present.transform.FindChild ("badge_text").GetComponent<Text> ().text = pbCount > 99 ? 99.ToString () : pbCount.ToString ();
        }
    }

    void FavCharactorUpdate(){
        int favCharaId = Api.Model.GetInstance.UPDATE_INFO.player.current_m_character_id;
        var favChara = SingleMonoBehaviour<CSVManager>.Ins.CharacterDic [favCharaId];

        autoTextFitter.SetText = favChara.name;
    }

    /// <summary>
    /// Turns the badge on when the locally stored last access time is below the server's info_badge
    /// value.
    /// </summary>
    void InformationBadgeUpdate(){
        if (CommonController.GetInfoLastAccessedTime() < Api.Model.GetInstance.SYSTEM_INFO.info_badge) {
            badge_message.SetActive (true);
        }
    }

    /// <summary>
    /// Statuses 1 and 2 choose different messages, and both open UIOwnticket on confirm. Resetting
    /// the status to 0 keeps the dialog from showing again on the next pass.
    /// </summary>
    void ShowPRVoiceStatusDlg(){
        UIPRVoiceArrivalDlg dialog = UIManager.Instance.AddDialog<UIPRVoiceArrivalDlg> ("Prefabs/Home/UIPRVoiceArrivalDlg");
        if (Api.Model.GetInstance.API_INFO.pr_notice_status == 1) {
            dialog.ShowDialog("依頼したセリフが完成しました。", ()=>{
                UIManager.Instance.ShowPanel(UIPanelType.UIOwnticket);
            });
        } else if (Api.Model.GetInstance.API_INFO.pr_notice_status == 2) {
            dialog.ShowDialog("依頼したセリフが差戻しされました。", ()=>{
                UIManager.Instance.ShowPanel(UIPanelType.UIOwnticket);
            });
        }
        Api.Model.GetInstance.API_INFO.pr_notice_status = 0;
    }

    public void PlayerCoinUpdate(){
        // Adds paid and free coins before Utility.GemHighCut formats the total.
        int totalCoin = Api.Model.GetInstance.UPDATE_INFO.player.coin + Api.Model.GetInstance.UPDATE_INFO.player.free_coin;
        txt_coin.text = Utility.GemHighCut (totalCoin).ToString ();
    }

    public void PlayerNameUpdate(){
        txt_name.text = Api.Model.GetInstance.UPDATE_INFO.player.name;
    }

    //キャラのセリフを表示
    public IEnumerator ShowCharacterSerif () {
        // Types one character every 0.1 seconds with scrolling off, keeping the view at the bottom
        // after each character. A 20-character line takes about 2 seconds; a new SetCharaVoiceText
        // call restarts it from the start.
        txt_chara_chat.text = string.Empty;
        serif_scrollRect.enabled = false;
        serif_scrollRect.verticalScrollbar.gameObject.SetActive (false);

        string serifWork = CharacterSerifStack;
        for (int i = 0; i < serifWork.Length; i++) {
            char serifChar  = serifWork [i];
            txt_chara_chat.text += serifChar;
            serif_scrollRect.verticalNormalizedPosition = 0f;
            yield return new WaitForSeconds (0.1f);
        }
        CharacterSerifFinish ();
    }

    // 文字ごとの送りディレイ
    private float getWordDelay(char c) {
        switch (c) {
            case '。':
                return 1.0f;
            case '、':
                return 0.3f;
            case '？':
                return 0.5f;
            default:
                return 0.1f;
        }
    }

    /// <summary>
    /// Stops typing and writes the whole stored serif at once, then turns scrolling back on.
    /// </summary>
    public void CharacterSerifFinish () {
        StopCoroutine ("ShowCharacterSerif");
        serif_scrollRect.verticalNormalizedPosition = 0f;
        serif_scrollRect.enabled = true;
        txt_chara_chat.text = CharacterSerifStack;
    }
}
