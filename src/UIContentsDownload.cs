/*
 * Shows a looping, swipeable carousel of characters next to the download progress bar. Character
 * text comes from a local CSV read in Awake, images come from a serialized sprite list, and both
 * are looked up by the same index. Only three card objects exist, holding the previous, current
 * and next character. After each swipe animation the content snaps back to its offset and the
 * three cards are refilled around the new index, which also moves the page indicator.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using DG.Tweening;
using CSV;

public class UIContentsDownload : MonoBehaviour {

    public UIPagebatch PageBatch;
    public UIDownLoading Downloading;

    [SerializeField] ScrollRect PageScrollRect;
    [SerializeField] List<Sprite> characterImagesList;
    /// <summary>
    /// Must have at least as many rows as characterImagesList has sprites, since _SetCharacterData
    /// indexes both lists with the same index.
    /// </summary>
    List<MCharacterCSVStructure> characterInfoList;
    
    UIScrollViewController _uiScrollViewController;
    List<UICharacterContent> _characterContent = new List<UICharacterContent>();
    Vector2 _charaContentSize = Vector2.zero;
    int _defaultCharacterIndex;
    float _animationTime = 0.3f;
    
    void Awake()
    {
        // Every finished drag is routed into MoveContents.
        _uiScrollViewController = PageScrollRect.gameObject.GetOrAddComponent<UIScrollViewController>();
        _uiScrollViewController.OnEndDragHandler = MoveContents;

        // One indicator icon is built per sprite.
        PageBatch.BatchCount = characterImagesList.Count;
        Downloading.Percent = 0;
        GetCharacterInfo();
    }

    public void GetCharacterInfo()
    {
        var _bytes = Resources.Load<TextAsset>("LocalCSV/dl_character").bytes;
        var _memoryStream = new MemoryStream(_bytes);
        var _stream = new StreamReader(_memoryStream);

        var _context = new CsvContext();
        var _items = _context.Read<MCharacterCSVStructure>(_stream);
        characterInfoList = new List<MCharacterCSVStructure>(_items);
    }

    void Start()
    {
        CreateCharacterContentsList();
        _uiScrollViewController.IsDrag = true;
    }

    void CreateCharacterContentsList()
    {
        // Three cards are laid out side by side at x = 0, one width and two widths, ready to hold
        // the previous, current and next character.
        _CreateCharacterContents(characterImagesList.Count - 1);

        for (int _i = 0; _i < 2; _i++)
            _CreateCharacterContents(_i);

        // The content is three cards wide, and offsetting it by one card width puts the middle
        // card in view.
        _uiScrollViewController.ContentRectTransform.sizeDelta = new Vector2(_charaContentSize.x * 3, 0);
        _uiScrollViewController.OffSetPosition = new Vector2(-_charaContentSize.x, 0);
        RefreshPosition();
        // Starts on the character at index 0.
        RefreshCharacter(_defaultCharacterIndex);
    }

    void _CreateCharacterContents(int _index)
    {
        var _charaCon = ResourcesManager.Ins.GetPrefab<UICharacterContent>("Prefabs/Common/ContentsDownload/UICharacterContent");

        // The card size is read from the first instantiated prefab and reused for every later
        // card.
        if (_charaContentSize == Vector2.zero)
            _charaContentSize = _charaCon.GetComponent<RectTransform>().sizeDelta;
        _charaCon.transform.localPosition = new Vector3(_characterContent.Count * _charaContentSize.x, 0, 0);
        _characterContent.Add(_charaCon);
    }

    void MoveContents(UnityEngine.EventSystems.PointerEventData _event)
    {
        _uiScrollViewController.IsDrag = false;

        // A horizontal drag of more than 100 pixels counts as a page change; shorter drags animate
        // back without changing page.
        bool beyondThreshold = Mathf.Abs(_event.pressPosition.x - _event.position.x) > 100;
        bool swipeLeft = _event.pressPosition.x - _event.position.x > 0;
        // With a width of 600 and an offset of -600 the target is -900 for a short drag, -1500
        // after a left swipe and -300 after a right swipe.
        float animationPosition = _uiScrollViewController.OffSetPosition.x - _charaContentSize.x / 2;

        animationPosition += beyondThreshold ? (swipeLeft ? -_charaContentSize.x : _charaContentSize.x) : 0;
        Tweener DOLocalmove = PageScrollRect.content.DOLocalMoveX(animationPosition, _animationTime);

        // A left swipe advances to the next character and a right swipe goes back, wrapping
        // around; with 5 characters, index 4 swiped left becomes 0.
        int _mainCharacterIndex = N_Remainder(PageBatch.BatchIndex + (beyondThreshold ? (swipeLeft ? 1 : -1) : 0), characterImagesList.Count);

        DOLocalmove.OnComplete(() => { AnimationComplete(_mainCharacterIndex); });
    }

    void AnimationComplete(int _index)
    {
        // The content snaps back to the offset before the three cards are rewritten, so the same
        // three objects serve every page.
        RefreshPosition();
        RefreshCharacter(_index);
        PageBatch.BatchIndex = _index;
        _uiScrollViewController.IsDrag = true;
    }


    void RefreshPosition() { _uiScrollViewController.ResetScrollContentPosition(); }

    void RefreshCharacter(int _index)
    {
        _SetCharacterData(_characterContent[0], N_Remainder(_index - 1, characterImagesList.Count));
        _SetCharacterData(_characterContent[1], N_Remainder(_index, characterImagesList.Count));
        _SetCharacterData(_characterContent[2], N_Remainder(_index + 1, characterImagesList.Count));
    }

    void _SetCharacterData(UICharacterContent _charaCon, int _index)
    {
        _charaCon.name = "CharacterContent" + (_index + 1);
        _charaCon.CharacterImage.sprite = characterImagesList[_index];
        _charaCon.CharacterImage.transform.localScale = new Vector3(0.7f, 0.7f, 0);
        _charaCon.CharacterName = characterInfoList[_index].name;
        _charaCon.CvName = characterInfoList[_index].cv_name;
        _charaCon.Description = characterInfoList[_index].dl_description;
        _charaCon.transform.SetParent(PageScrollRect.content, false);
    }

    /// <summary>
    /// Wraps any integer into 0..divisor-1, unlike C#'s %, which keeps the sign: -1 with divisor 5
    /// gives 4. A divisor of 0 throws DivideByZeroException.
    /// </summary>
    int N_Remainder(int _self, int divisor)
    {
        int _mod = _self % divisor;
        return (_mod < 0) ? divisor + _mod : _mod;
    }
}
