/*
 * Builds a scrolling list of one character's voice lines when the panel opens. OnInit takes the
 * model and character id from its arguments and reads the player's PR voice list, the player's
 * voice list and the character's voice table. It then appends PR cards first, then one entry per
 * collectable voice. Each entry is either a playable card or a locked placeholder showing its
 * collection number. The back handler switches between two states based on SR's vertical position:
 * if the list has been pushed far down, back restores it; otherwise back closes the panel and
 * shows the home header again. Awake creates a speech-bubble viewer and parents it over the panel.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UICardCollagePanel : UIBase
{
    public GameScrollRect GSR;
    public GameObject itemPRObj;
    public GameObject itemObj;
    public GameObject itemNoObj;
    /// <summary>
    /// Set from args[2] in OnInit; it selects the background, the voice table and which PR voices
    /// count as this character's.
    /// </summary>
    int characterId;
    [HideInInspector]
    public GameObject live2dModel;
    public ScrollRect serif_scrollRect;
    /// <summary>
    /// Holds only card entries, both regular and PR. Locked placeholders are never added, so
    /// OnDestroy does not destroy them through this list.
    /// </summary>
    List<Item_CardCollage> items;
    public Transform grid;
    public Button btn_back;
    public Transform SR;

    public Image Bg;
    List<MVoiceCSVStructure> voiceList;
    List<Api.PlayerVoiceModel> voice_list;
    List<Api.PlayerPRVoice> pr_voice_list;
    Dictionary<int, MVoiceCSVStructure> VoiceDic;
    Item_CardCollage presentItem;

    string CharacterSerifStack;
    public AutoTextFitter autoTextFitter;

    [HideInInspector]
    public SerifAnimations SerifViewer;

    public bool isDebug = true;

    private void Awake()
    {
        btn_back.onClick.AddListener(this.DeviceBackKeyHandler);
        // The home panel must already be registered, since Awake reads its fitter. The name label
        // reuses that fitter's offset_size, so both panels pad names the same way instead of this
        // fitter measuring its own starting text.
        UIHomePanel Home = UIManager.Instance.GetUIPanel(UIPanelType.UIHomePanel) as UIHomePanel;
        autoTextFitter.IsInit = false;
        autoTextFitter.offset_size = Home.autoTextFitter.offset_size;
        CreateSerifViewer();
    }

    private void CreateSerifViewer()
    {
        // The bubble starts at alpha 0 and stays invisible until ShowSerif fades it in. It is
        // drawn above the panel as the last sibling with its own canvas at sortingOrder 1.
        SerifViewer = SingleMonoBehaviour<ResourcesManager>.Ins.GetPrefab<SerifAnimations>("Prefabs/Common/dialogue");
        SerifViewer.canvasGroup.alpha = 0;
        SerifViewer.transform.SetParent(this.transform, false);
        SerifViewer.transform.localPosition = new Vector2(-5, 900);
        SerifViewer.transform.SetAsLastSibling();
        SerifViewer.GetComponent<Canvas>().sortingOrder = 1;
    }

    private void DeviceBackKeyHandler()
    {
        // A y below -1000 means SR has been slid away, so back brings it back to -105 instead of
        // closing the panel.
        if (SR.transform.localPosition.y < -1000)
        {
            ResetThisPanel();
        }
        else
        {
            CloseThisPanel();
        }
    }

    public void SetPresentItem(Item_CardCollage item)
    {
        this.presentItem = item;
    }

    private void ResetThisPanel()
    {
        // While an animation is playing, the reset is deferred to that animation's completion
        // callback, so the list returns only after the animation has stopped.
        if (AnimController.GetCurrent().isPlaying)
        {
            AnimController.StopCurrentAnimationWithVoice();
            AnimController.GetCurrent().onAnimationComplete = OnAnimationStopped;
        }
        else
        {
            OnAnimationStopped();
        }
    }

    void OnAnimationStopped()
    {
        SR.DOLocalMoveY(-105, 0.5f).OnComplete(()=> {
            // The back handler is registered again only once the slide finishes.
            OnBackKeyClick = DeviceBackKeyHandler;
        });

        SR.GetComponent<CanvasGroup>().DOFade(1, 0.5f);

        // Requires the home panel to have a child named header_Container; otherwise Find returns
        // null and the next line throws.
        GameObject header = UIManager.Instance.GetPanelObject(UIPanelType.UIHomePanel).transform.Find("header_Container").gameObject;
  
        header.gameObject.SetActive(true);
      

        header.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
    }

    void CloseThisPanel()
    {
        GameObject header = UIManager.Instance.GetPanelObject(UIPanelType.UIHomePanel).transform.Find("header_Container").gameObject;
        header.GetComponent<CanvasGroup>().alpha = 1;
        header.SetActive(true);
        Close();
    }

    public void AddItem(MVoiceCSVStructure v)
    {
        // The instance is added to GSR before the component check, so a prefab without
        // Item_CardCollage still shows up, but without data and untracked.
        var go = GameObject.Instantiate(itemObj);
        GSR.Add(go.transform as RectTransform);
        Item_CardCollage item = go.GetComponent<Item_CardCollage>();
        if (item == null) return;
        item.SetData(v);
        if (items == null)
        {
            items = new List<Item_CardCollage>();
        }
        items.Add(item);
    }


    public void AddItemNo(string num)
    {
        var go = GameObject.Instantiate(itemNoObj);
        GSR.Add(go.transform as RectTransform);
        Item_NoCard item = go.GetComponent<Item_NoCard>();
        if (item == null) return;
        item.SetNum(num);
    }

    public void AddItemPR(Api.PlayerPRVoice pr)
    {
        var go = GameObject.Instantiate(itemPRObj);
        GSR.Add(go.transform as RectTransform);
        Item_CardCollage item = go.GetComponent<Item_CardCollage>();
        if (item == null) return;
        item.isPR = true;
        item.SetPRShowdata(pr);
        if (items == null)
        {
            items = new List<Item_CardCollage>();
        }
        items.Add(item);
    }

    void HandlePR()
    {
        if (pr_voice_list.Count > 0)
        {
            for (int i = 0; i < pr_voice_list.Count; i++)
            {
                // Writes is_used back into the shared player PR entries: it is true only when
                // detail.status is 1 and the entry belongs to this character.
                pr_voice_list[i].is_used = pr_voice_list[i].detail.status == 1 && characterId == pr_voice_list[i].m_character_id;
                if (pr_voice_list[i].is_used)
                {
                    AddItemPR(pr_voice_list[i]);
                }
            }

        }
    }

    void HandleVoiceList()
    {
        // Maps each voice id with is_collection 1 to an unlocked flag. Category 0 is always
        // unlocked; any other category is unlocked only if the player's voice_list contains that
        // id as m_voice_id. A repeated id in voiceList makes Add throw.
        var unlockedByVoiceId = new Dictionary<int, bool>();
        for (int i = 0; i < voiceList.Count; i++)
        {
            if (voiceList[i].is_collection == 1) // show it in collection
            {         
                if (voiceList[i].category == 0)
                    unlockedByVoiceId.Add(voiceList[i].id, true);
                else
                {
                    bool isFind = false;
                    for (int j = 0; j < voice_list.Count; j++)
                    {
                        if (voiceList[i].id == voice_list[j].m_voice_id)
                        {
                            isFind = true;
                            break;
                        }
                    }
                    if (isFind)
                    {
                        unlockedByVoiceId.Add(voiceList[i].id, true);
                    }
                    else
                    {
                        unlockedByVoiceId.Add(voiceList[i].id, false);
                    }
                }
            }
        }

        // Example: ids 3 (category 0), 5 (category 2, owned) and 7 (category 2, not owned) give
        // cards for 3 and 5 and a placeholder showing 7's collection_number. VoiceDic must contain
        // every id, or the lookup throws.
        foreach (var pair in unlockedByVoiceId)
        {
            if (pair.Value)
            {
                var v = VoiceDic[pair.Key];
                AddItem(v);
            } else
            {
                MVoiceCSVStructure lockedVoice = VoiceDic[pair.Key];
                string num = lockedVoice.collection_number.ToString();
                AddItemNo(num);
            }
        }
    }

    void SetBackgroundImage()
    {
        Bg.sprite = SingleMonoBehaviour<ResourcesManager>.Ins.GetCharacterBack(characterId);
        Bg.gameObject.SetActive(true);
    }

    /// <summary>
    /// Expected arguments: args[0] is the model GameObject and args[2] is a value convertible to an
    /// int character id. The background changes only when this id differs from ResourcesManager's
    /// current character.
    /// </summary>
    protected override void OnInit(params object[] args)
    {
        this.live2dModel = args[0] as GameObject;
        this.characterId = Convert.ToInt32(args[2]);
        SingleMonoBehaviour<ResourcesManager>.Ins.SetCharacterPositionAndScale(live2dModel, characterId, "COLLECTION");


        if (SingleMonoBehaviour<ResourcesManager>.Ins.CurrentCharacterId != characterId)
        {
            SetBackgroundImage();
        }

        pr_voice_list = Api.Model.GetInstance.UPDATE_INFO.player_pr_voice_list;
        voice_list = Api.Model.GetInstance.UPDATE_INFO.player_voice_list;

        voiceList = SingleMonoBehaviour<CSVManager>.Ins.VoiceDicByCharacterId[characterId];
        VoiceDic = SingleMonoBehaviour<CSVManager>.Ins.VoiceDic;

        // PR cards are added before regular entries, so they appear first in GSR.
        if (pr_voice_list != null && pr_voice_list.Count > 0)
        {
            HandlePR();
        }
        HandleVoiceList();
    }

    protected override void BindListener()
    {
        
    }

    protected override void OnEnter(params object[] args)
    {
        // The back handler is set on both enter and resume, so it is in place whenever this panel
        // becomes active again.
        OnBackKeyClick = DeviceBackKeyHandler;
    }

    protected override void OnPause()
    {
    }
    protected override void OnResume()
    {
        OnBackKeyClick = DeviceBackKeyHandler;
    }

    protected override void OnExit()
    {
        AnimController.StopCurrentAnimationWithVoice();
		UIManager.Instance.GetPanelObject(UIPanelType.UIHomePanel).transform.Find("header_Container").gameObject.SetActive(true);
        // The panel owns the model passed to OnInit and destroys it on exit.
        Destroy(live2dModel);
        DestroyThisPanel();
    }

    private void OnDestroy()
    {
        if (items == null) return;
        items.ForEach((go) =>
        {
            Destroy(go.gameObject);
        });
        items.Clear();
    }
}
