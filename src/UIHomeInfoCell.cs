/*
 * List cell for one information entry. OnUpdateCell finds the model by id in the update info list,
 * fills the kind, title, start date and banner, and resizes the cell depending on whether a banner
 * image name is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHomeInfoCell : MonoBehaviour {
    [SerializeField]
    Image KindImg;
    [SerializeField]
    Image BodyImg;
    [SerializeField]
    Text KindText;
    [SerializeField]
    Text DateTimeText;
    [SerializeField]
    Text TitleText;
    public Button Btn;

    Api.InformationModel _infoModel;

	public void OnUpdateCell (int _id, string _kindTitle, Sprite _kindSprite) {
        _infoModel = Api.Model.GetInstance.UPDATE_INFO.information_list.Find(info => info.id == _id);

        KindText.text = _kindTitle;
        KindImg.sprite = _kindSprite;
        TitleText.text = _infoModel.title;
        DateTimeText.text = System.Utility.TimestampToString(_infoModel.start_at);
        BodyImg.sprite = SingleMonoBehaviour<UnpackedAssetDownloader>.Ins.GetDownLoadImage(_infoModel.list_banner_image);

        // The banner is set to its sprite's native size and then scaled to 95%. For example,
        // 400x200 becomes 380x190.
        BodyImg.SetNativeSize();
        BodyImg.rectTransform.sizeDelta *= 0.95f;
        SetImageCell(!string.IsNullOrEmpty(_infoModel.list_banner_image));
    }

    /// <summary>
    /// Changes the cell height by the banner height only when the banner's visibility actually
    /// changes, so repeated calls with the same flag don't add it twice. For example, a 300-high
    /// cell with a 190-high banner grows to 490 when the banner appears.
    /// </summary>
    void SetImageCell(bool _isImage){
        if (_isImage)
        {
            if (!BodyImg.gameObject.activeInHierarchy)
            {
                Vector2 cell = GetComponent<RectTransform>().sizeDelta;
                cell.y += BodyImg.GetComponent<RectTransform>().sizeDelta.y;
                GetComponent<RectTransform>().sizeDelta = cell;
            }
            BodyImg.gameObject.SetActive(true);
        }
        else
        {
            if (BodyImg.gameObject.activeInHierarchy)
            {
                Vector2 cell = GetComponent<RectTransform>().sizeDelta;
                cell.y -= BodyImg.GetComponent<RectTransform>().sizeDelta.y;
                GetComponent<RectTransform>().sizeDelta = cell;
            }
            BodyImg.gameObject.SetActive(false);
        }
    }

}
