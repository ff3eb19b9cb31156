/*
 * Debug dialog that lists sound entries per category. Only the VOICE type is handled, and any
 * other type closes the dialog. In voice mode it keeps a current character id and shows one button
 * per voice line of that character; clicking a button plays that voice. The left and right buttons
 * step through character ids in ascending order with wrap-around. Each step runs the mode's
 * delegate, then rebuilds the list, title and scroll position through the shared OnCommon path.
 * Cleared cells are deactivated and reused before new ones are instantiated.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIDebugMenuDetail : UIBaseDialog {

	public ScrollRect scrollRect;
	public GameObject item;
	public Button CloseBtn;
    public Button LeftBtn;
    public Button RightBtn;
    public Text PageNum;
    
    UnityEngine.Events.UnityAction LeftAction;
    UnityEngine.Events.UnityAction RightAction;
    UnityEngine.Events.UnityAction PageTitleAction;
    UnityEngine.Events.UnityAction CommonAction;

    List<int> CharacterIdList;
    int ShowCharacterId;
    int CharacterVoiceCount;

    protected override void Awake()
    {
        LeftBtn.onClick.AddListener(OnReturn);
        RightBtn.onClick.AddListener(OnNext);
        CloseBtn.onClick.AddListener(DialogDestroy);
        GetCharacterIdList();
    }

    public void ShowDetail(UISoundDebugType type)
    {
        CleanCell();
        ResetScrollPosition();

        switch (type)
        {
            case UISoundDebugType.VOICE:
                ShowCharacterId = CSVManager.Ins.CharacterList[0].id;
                VoiceActionRender();
                // The list must be built before PageTitle, because the title shows the
                // CharacterVoiceCount that ShowCharacterVoiceList sets.
                ShowCharacterVoiceList();
                PageTitle();
                break;
            default:
                DialogDestroy();
                break;
        }
    }

    void CreateCell(string title,UnityEngine.Events.UnityAction action)
    {
        var cell = GetPrefabsCell();
        // The reused cell is moved to the end, so cells appear in the order they are created.
        cell.transform.SetAsLastSibling();
        cell.SetActive(true);
        cell.GetComponentInChildren<Text>().text = title;
        // CleanCell removes listeners, so a reused cell does not keep the previous page's action.
        cell.GetComponent<Button>().onClick.AddListener( action );
    }

    /* ------------------ click action ------------------ */
    void OnNext()
    {
        if (RightAction != null)
            RightAction();
        OnCommon();
    }
    void OnReturn()
    {
        if (LeftAction != null)
            LeftAction();
        OnCommon();
    }
    void OnCommon()
    {
        // Order matters here: CommonAction rebuilds the voice list and sets CharacterVoiceCount
        // before PageTitle reads it.
        if (CommonAction != null)
            CommonAction();
        PageTitle();
        ResetScrollPosition();
    }
    void PageTitle()
    {
        if (PageTitleAction != null)
            PageTitleAction();
    }

    /* ------------------ util method ------------------ */

    void ResetScrollPosition()
    {
        scrollRect.content.anchoredPosition = Vector2.zero;
    }
    GameObject GetPrefabsCell()
    {
        foreach( Transform _transform in scrollRect.content)
        {
            // The first inactive child counts as free; an active cell is never returned.
            if (!_transform.gameObject.activeInHierarchy)
                return _transform.gameObject;
        }
        return Instantiate(item, scrollRect.content);
    }
    void CleanCell(bool isDestroy = false)
    {
        foreach (Transform _transform in scrollRect.content)
        {
            if (isDestroy)
            {
                Destroy(_transform.gameObject);
                continue;
            }
            _transform.gameObject.SetActive(false);
            _transform.GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }

    /* ------------------ sound action ------------------ */
    void OnClickVoice(int id)
    {
        SoundManager.Instance.PlayVoice( id );
    }

    /* ------------------ sound page action ------------------ */

    void VoiceActionRender()
    {
        RightAction = VoiceRightAction;
        LeftAction = VoiceLeftAction;
        PageTitleAction = VoicePageTitle;
        CommonAction = ShowCharacterVoiceList;
    }

    void ShowCharacterVoiceList()
    {
        CleanCell();
        var _voiceList = CSVManager.Ins.VoiceList.FindAll( voice => voice.m_character_id == ShowCharacterId);
        CharacterVoiceCount = _voiceList.Count;
        foreach (var voice in _voiceList)
        {
            var _title = string.Format("ID : {0}  {1}", voice.id, Utility.OverFormatter(voice.line, 10));
            // Each iteration's foreach variable is captured separately, so every button plays its
            // own voice id.
            UnityEngine.Events.UnityAction _action = () => { OnClickVoice(voice.id); };
            CreateCell(_title, _action);
        }
    }

    /* ------------------ character list method ------------------ */
    void GetCharacterIdList()
    {
        // The sorted keys set the order that the left and right buttons step through.
        CharacterIdList = new List<int>(CSVManager.Ins.CharacterDic.Keys);
        CharacterIdList.Sort();
    }
    void VoiceLeftAction()
    {
        var index = CharacterIdList.IndexOf(ShowCharacterId);
        // At the first id, left wraps to the last: with ids [1, 2, 5] and current 1, the result is
        // 5.
        ShowCharacterId = index == 0 ? CharacterIdList[CharacterIdList.Count-1] : CharacterIdList[index-1];
    }
    void VoiceRightAction()
    {
        var index = CharacterIdList.IndexOf(ShowCharacterId);
        // At the last id, right wraps to the first: with ids [1, 2, 5] and current 5, the result
        // is 1.
        ShowCharacterId = index == CharacterIdList.Count - 1 ? CharacterIdList[0] : CharacterIdList[index+1];
    }

    void VoicePageTitle()
    {
        // The title shows the character's name from CharacterDic and the voice count from the last
        // list build.
        PageNum.text = string.Format("{0}\nTotalVoice : {1}", CSVManager.Ins.CharacterDic[ShowCharacterId].name, CharacterVoiceCount);
    }
}
