/*
 * Detail panel for one information entry. OnDetail resets the scroll, finds the model by id, fills
 * the header, and shows each body element (banner, two texts, two images, link) only when its
 * source field is non-empty. Entering puts the panel at the origin. Exiting slides it down before
 * hiding it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIHomeInfoDetailPanel : UIBase {

    [Header("ScrollView")]
    public ScrollRect scrollRect;

    [Header("Banner")]
    public Text KindText;
    public Image KindImg;
    public Text StartAt;

    [Header("Body")]
    public Image bannerImg;
    public Text description1;
    public Image desc1;
    public Image desc2;
    public Text description2;
    public Button url;
    public Text urlTxt;

    Api.InformationModel _infoModel;
    UnityAction CancelAction;

    /// <summary>
    /// Clears the previous model and scrolls to the top; a vertical normalized position of 1 is the
    /// top of a ScrollRect.
    /// </summary>
    void Init()
    {
        _infoModel = null;
        scrollRect.content.anchoredPosition = Vector2.zero;
        scrollRect.verticalNormalizedPosition = 1f;
    }

    public void OnDetail(int _id, string _kindTitle, Sprite _kindSprite, UnityAction _cancelAction = null)
    {
        Init();
        CancelAction = _cancelAction;
        _infoModel = Api.Model.GetInstance.UPDATE_INFO.information_list.Find(info => info.id == _id);

        KindText.text = _kindTitle;
        KindImg.sprite = _kindSprite;
        StartAt.text = System.Utility.TimestampToString(_infoModel.start_at);

        // Each element is shown or hidden from its own field. The sprite lookup still runs when
        // the image name is empty.
        bannerImg.gameObject.SetActive(!string.IsNullOrEmpty(_infoModel.banner_image));
        bannerImg.sprite = SingleMonoBehaviour<UnpackedAssetDownloader>.Ins.GetDownLoadImage(_infoModel.banner_image);
        description1.gameObject.SetActive(!string.IsNullOrEmpty(_infoModel.description1));
        description1.text = _infoModel.description1;
        desc1.gameObject.SetActive(!string.IsNullOrEmpty(_infoModel.desc1_image));
        desc1.sprite = SingleMonoBehaviour<UnpackedAssetDownloader>.Ins.GetDownLoadImage(_infoModel.desc1_image);
        desc2.gameObject.SetActive(!string.IsNullOrEmpty(_infoModel.desc2_image));
        desc2.sprite = SingleMonoBehaviour<UnpackedAssetDownloader>.Ins.GetDownLoadImage(_infoModel.desc2_image);
        description2.gameObject.SetActive(!string.IsNullOrEmpty(_infoModel.description2));
        description2.text = _infoModel.description2;
        // The link button's parent is toggled, so the whole link row disappears when url is empty.
        url.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(_infoModel.url));
        // Uses the fixed label when url_txt is empty.
        urlTxt.text = string.IsNullOrEmpty(_infoModel.url_txt) ? "外部リンク" : _infoModel.url_txt;


        // The listener is replaced only while the link is visible. RemoveAllListeners runs first
        // so repeated OnDetail calls don't stack handlers.
        if (url.gameObject.activeInHierarchy)
        {
            url.onClick.RemoveAllListeners();
            url.onClick.AddListener(() => System.Utility.OutWebUrlLink(_infoModel.url, _infoModel.url_txt));
        }
    }

    protected override void OnInit(params object[] args)
    {
    }

    protected override void OnEnter(params object[] args)
    {
        OnBackKeyClick = Close;
        transform_Cache.localPosition = Vector3.zero;
    }

    #region En-/Exit Animation Logic
    protected override void OnPause() { }
    protected override void OnExit()
    {
        // Slides down 1920 units in 0.3 seconds, and HideThisPanel runs when the tween completes.
        transform_Cache.DOLocalMove(new Vector3 (0, -1920, 0), 0.3f, false).OnComplete(HideThisPanel);

    }
    protected override void OnResume() { OnBackKeyClick = Close; }
    #endregion

    protected override void BindListener() { }
}
