/*
 * Gift panel where the player gives an owned gift to the current character and hears a reaction.
 * OnInit builds the speech viewer, fills each child Gift slot from the matching gift CSV row, and
 * sets owned counts. OnEnter refreshes counts and resets GiftSelector. Using a gift sends the
 * request through GiftGiveLogic; on completion a random voice for that gift plays while the
 * header, background and raycasters are hidden, and the voice callback or timer restores them. Two
 * purchase dialogs share one flag so only one opens at a time.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Game.Gift;

public class UIGiftPanel : UIBase
{
    public CanvasGroup background;
    /// <summary>
    /// Voice table keyed by voice id, read by OnGiftUse to get the spoken line.
    /// </summary>
    private Dictionary<int, MVoiceCSVStructure> VoiceDic;
    private List<Gift> mGiftList;
    public List<Sprite> giftIconList;
    /// <summary>
    /// Icon sprites keyed by sprite name and matched against each gift row's resource_name.
    /// </summary>
    private Dictionary<string, Sprite> mGiftIconDic;
    private GiftGiveLogic mGiftGiveLogic;


    public SerifAnimations SerifViewer;
    /// <summary>
    /// Loads the dialogue prefab fully transparent and parents it here keeping its local values. It
    /// is then moved to the last sibling so it draws above the panel's other children.
    /// </summary>
    private void CreateSerifViewer()
    {
        SerifViewer = SingleMonoBehaviour<ResourcesManager>.Ins.GetPrefab<SerifAnimations>("Prefabs/Common/dialogue");
        SerifViewer.canvasGroup.alpha = 0;
        SerifViewer.transform.SetParent(transform, false);
        SerifViewer.transform.localPosition = new Vector2 (-5, 610);
        SerifViewer.transform.SetAsLastSibling();
    }

    protected override void OnInit(params object[] args)
    {
        CreateSerifViewer();
        VoiceDic = SingleMonoBehaviour<CSVManager>.Ins.VoiceDic;
        mGiftGiveLogic = gameObject.GetOrAddComponent<GiftGiveLogic>();
        mGiftList = new List<Game.Gift.Gift>();
        // Slots are taken in hierarchy order, and CSV row i fills slot i, so there must be at
        // least as many child Gift slots as gift rows.
        mGiftList.AddRange(GetComponentsInChildren<Game.Gift.Gift>(true));
        mGiftIconDic = new Dictionary<string, Sprite>();
        for (int i = 0; i < giftIconList.Count; i++) {
            // Dictionary.Add throws if two sprites share a name.
            mGiftIconDic.Add(giftIconList[i].name, giftIconList[i]);
        }
        List<MGiftItemCSVStructure> giftList = SingleMonoBehaviour<CSVManager>.Ins.GiftList;
        for (int i = 0; i < giftList.Count; i++) {
            mGiftList[i].GiftNameObject.text = giftList[i].name;
            mGiftList[i].GiftPriceObject.text = giftList[i].price.ToString ();
            mGiftList[i].GiftId = giftList[i].id;
            mGiftList[i].onGiftUse = OnGiftUse;
            // A row whose resource_name has no matching sprite keeps the slot's existing icon.
            if (mGiftIconDic.ContainsKey (giftList[i].resource_name)) {
                mGiftList[i].GiftIcon.sprite = mGiftIconDic[giftList[i].resource_name];
            }
        }
        SetGiftNums();
        CommonController.Tutorial(TutorialPage.Gift);
        // Closing the panel also stops any running voice timer and restores the background.
        closeBtn.onClick.AddListener(StopTimer);

    }

    protected override void BindListener()
    {
    }
    
    protected override void OnEnter(params object[] args)
    {
        SetGiftNums();
        // Clears the static press state so a highlight left from an earlier visit can't block new
        // presses.
        GiftSelector.Init();
        OnBackKeyClick = Close;
    }

    #region En-/Exit Animation Logic
    protected override void OnPause()
    {
    }
    /// <summary>
    /// When you Resume to this Panel if System triggers the Function.
    /// </summary>
    protected override void OnResume()
    {
        OnBackKeyClick = Close;
    }
    /// <summary>
    /// When you Pop it Out if System triggers the Function.
    /// </summary>
    protected override void OnExit()
    {
        AnimController.StopCurrentAnimationWithVoice();
        gameObject_Cache.SetActive(false);
        SerifViewer.Hide(0.3f);
        // Restores the home header alpha, which OnGiftUse fades to 0 while a voice plays.
        GameObject header = UIManager.Instance.GetPanelObject(UIPanelType.UIHomePanel).transform.Find("header_Container").gameObject;
        header.GetComponent<CanvasGroup>().alpha = 1;
        DestroyThisPanel();
    }
    #endregion

    /// <summary>
    /// Builds an id-to-model lookup from the player's gift items, then gives each slot its owned
    /// count, or 0 when the player has no entry for that id. Two entries with the same m_gift_id
    /// would make Add throw.
    /// </summary>
    public void SetGiftNums () {
        List<Api.PlayerGiftItemModel> itemList = Api.Model.GetInstance.UPDATE_INFO.player_gift_item_list;
        Dictionary<int, Api.PlayerGiftItemModel> modelDic = new Dictionary<int, Api.PlayerGiftItemModel>();
        for (int i = 0; i < itemList.Count; i++) {
            modelDic.Add(itemList[i].m_gift_id, itemList[i]);
        }
        for (int i = 0; i < mGiftList.Count; i++) {
            if (modelDic.ContainsKey(mGiftList[i].GiftId)) {
                mGiftList[i].GiftNumObject.text = modelDic[mGiftList[i].GiftId].num.ToString ();
                mGiftList[i].GiftNum = modelDic[mGiftList[i].GiftId].num;
            }
            else {
                mGiftList[i].GiftNumObject.text = "0";
                mGiftList[i].GiftNum = 0;
            }
        }
    }

    /// <summary>
    /// Callback set on every Gift slot. It goes on only if the player's list has an entry for this
    /// id with num above 0. Otherwise only the click sound plays.
    /// </summary>
    private void OnGiftUse(int id) {
        PlayClickSound(SoundSE.SE04.ToString());
        List<Api.PlayerGiftItemModel> itemList = Api.Model.GetInstance.UPDATE_INFO.player_gift_item_list;
        bool haveItem = false;
        for (int i = 0; i < itemList.Count; i++) {
            if (itemList[i].m_gift_id == id && itemList[i].num > 0) {
                haveItem = true;
                break;
            }
        }
        if (haveItem) {
            // A fresh GiftIdData is made per use, and the completion callback is assigned before
            // SendAPI is called.
            mGiftGiveLogic.data = new GiftIdData();
            mGiftGiveLogic.data.gift_id = id;
            mGiftGiveLogic.complete = () => {
                MVoiceCSVStructure voice = null;
                List<MVoiceCSVStructure> voiceList = new List<MVoiceCSVStructure>();

                // Only ids 1 to 4 map to a voice condition. Any other id leaves the list empty, so
                // no voice plays and only the counts refresh.
                switch (id)
                {
                    case 1:
                        voiceList = SingleMonoBehaviour<CSVManager>.Ins.GetVoicesByCondition(Api.Model.GetInstance.UPDATE_INFO.player.current_m_character_id, ConditionConstants.GIFT_1);
                        break;
                    case 2:
                        voiceList = SingleMonoBehaviour<CSVManager>.Ins.GetVoicesByCondition(Api.Model.GetInstance.UPDATE_INFO.player.current_m_character_id, ConditionConstants.GIFT_2);
                        break;
                    case 3:
                        voiceList = SingleMonoBehaviour<CSVManager>.Ins.GetVoicesByCondition(Api.Model.GetInstance.UPDATE_INFO.player.current_m_character_id, ConditionConstants.GIFT_3);
                        break;
                    case 4:
                        voiceList = SingleMonoBehaviour<CSVManager>.Ins.GetVoicesByCondition(Api.Model.GetInstance.UPDATE_INFO.player.current_m_character_id, ConditionConstants.GIFT_4);
                        break;
                }

                if (voiceList != null && voiceList.Count > 0)
                {
                    // Picks evenly among the matching voices. For example, with 3 voices Next(0,
                    // 3) returns 0, 1 or 2.
                    System.Random r = new System.Random();
                    int getIndex = r.Next(0, voiceList.Count);
                    voice = voiceList[getIndex];
                }
                if (voice != null)
                {
                    GameObject header = UIManager.Instance.GetPanelObject(UIPanelType.UIHomePanel).transform.Find("header_Container").gameObject;
                    header.GetComponent<CanvasGroup>().DOFade(0, 0.5f);
                    // Every raycaster under the panel, inactive ones included, is turned off
                    // during the voice so taps don't reach the UI. The voice-end callback turns
                    // the same array back on.
                    GraphicRaycaster[] graphicRays = gameObject.GetComponentsInChildren<GraphicRaycaster>(true);
                    for (int i = 0; i < graphicRays.Length; i++)
                    {
                        graphicRays[i].enabled = false;
                    }

                    SoundManager.Instance.PlayVoice(voice.id, ()=> {
                        header.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
                        StopTimer();
                        for (int i = 0; i < graphicRays.Length; i++)
                        {
                            graphicRays[i].enabled = true;
                        }
                    });
                    HideBackGround(voice.id);
                    SetDlg(VoiceDic[voice.id].line);
                }
                // Counts refresh after every completed give, whether or not a voice was found.
                SetGiftNums();
            };
            mGiftGiveLogic.SendAPI();
        }
    }

    /// <summary>
    /// Cancels and removes the timer stored under this object's name, then shows the background at
    /// once. It runs when the voice ends and when the close button is pressed.
    /// </summary>
    public void StopTimer()
    {
        TimerManager.Instance.BreakTimer(name);
        TimerManager.Instance.Destroy(name);
        ShowBackGround();
    }

    void TimerComplete(params object[] args)
    {
        ShowBackGround();
    }

    /// <summary>
    /// Registers a timer under this object's name that lasts as long as the voice and calls
    /// ShowBackGround when it ends. Meanwhile the close button is hidden and the background fades
    /// out and stops blocking raycasts.
    /// </summary>
    void HideBackGround(int id)
    {
        float time = SingleMonoBehaviour<ResourcesManager>.Ins.GetCharacterVoiceLength(id);
        TimerManager.Instance.AddTimer(name, time, TimerComplete);
        closeBtn.gameObject.SetActive(false);
        background.DOFade(0, 0.3f);
        background.blocksRaycasts = false;
    }

    /// <summary>
    /// Reverses HideBackGround and also fades the speech viewer out over 0.3.
    /// </summary>
    void ShowBackGround()
    {
        closeBtn.gameObject.SetActive(true);
        background.DOFade(1, 0.3f);
        background.blocksRaycasts = true;
        SerifViewer.Hide(0.3f);
    }

    void SetDlg(string dlgStr)
    {
    }

    /// <summary>
    /// Shared by both dialog methods. It is set when one dialog opens and cleared by DlgHideFlg
    /// from the wrapped ok or cancel callback, so a second request while a dialog is showing is
    /// ignored.
    /// </summary>
    private bool isShowDlg = false;
    public void ShowUiShopConfirmDia(string _itemName, int haveGemNum, int afterGemNum, Action _okAction, Action _cancelAction)
    {
        if (isShowDlg)
        {
            return;
        }

        isShowDlg = true;
        Dialog.UIShopConfirmDlg dlg = UIManager.Instance.AddDialog<Dialog.UIShopConfirmDlg>("Prefabs/Gift/UIShopConfirmDlg");
        dlg.ShowDialog(_itemName,
                       haveGemNum,
                       afterGemNum: afterGemNum,
                       _okAction: () => 
        {
            if (_okAction != null)
            {
                _okAction();
            }
            DlgHideFlg();
        }, _cancelAction: () => 
        {
            if (_cancelAction != null)
            {
                _cancelAction();
            }
            DlgHideFlg();
        });
    }

    /// <summary>
    /// Same guard as ShowUiShopConfirmDia, for the dialog shown when the player has no gift, loaded
    /// from its own prefab path.
    /// </summary>
    public void ShowUINoDia(string itemName, Action okEvents, Action cancelEvents)
    {
        if (isShowDlg)
        {
            return;
        }

        isShowDlg = true;
        TALRORA.Gift.UINoDia dia = UIManager.Instance.AddDialog<TALRORA.Gift.UINoDia>("Prefabs/Gift/ShopConfirmDlg/UINoDia");
        dia.ShowDialog(itemName, () =>
        {
            if (okEvents != null)
            {
                okEvents();
            }
            DlgHideFlg();
        }, () => 
        {
            if (cancelEvents != null)
            {
                cancelEvents();
            }
            DlgHideFlg();
        });
    }

    private void DlgHideFlg()
    {
        isShowDlg = false;
    }
}
