/*
 * Shows a scrolling list of information entries. Init resets the scroll view and asks
 * InformationLogic to fetch data, with DownLoadSprite as the completion callback. DownLoadSprite
 * then reads the shared model's information list and downloads every non-empty image path for it;
 * CreateCellList runs after that download to rebuild one cell per entry. Clicking a cell opens the
 * detail panel for that entry. OnExit slides the panel off screen and destroys the cells it built.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Api;
using DG.Tweening;
public class UIHomeInfoPanel : UIBase
{
	[SerializeField]
	private ScrollRect scrollRect;

	private InformationLogic logic;

	private List<InformationModel> infoModel;

	public List<InfoKindType> KindList = new List<InfoKindType>();

	private List<UIHomeInfoCell> cellList = new List<UIHomeInfoCell>();

	private void Awake()
	{
		// Added here so the callback and request in Init always have a logic component to use.
		logic = base.gameObject.GetOrAddComponent<InformationLogic>();
		System.Utility.CreateOtherCategory(base.transform, "お知らせ", 1);
	}

	public void Init()
	{
		scrollRect.content.anchoredPosition = Vector2.zero;
		scrollRect.verticalNormalizedPosition = 1f;
		scrollRect.gameObject.SetActive(value: true);
		// The callback must be set before SendAPI so the response reaches DownLoadSprite.
		logic.complete = DownLoadSprite;
		logic.SendAPI();
	}

	private void DownLoadSprite()
	{
		CommonController.SetInfoAccessedTime();
		infoModel = Model.GetInstance.UPDATE_INFO.information_list;
		// When the list is null or empty, nothing is downloaded and the cells are not rebuilt.
		if (infoModel != null && infoModel.Count > 0)
		{
			SingleMonoBehaviour<UnpackedAssetDownloader>.Ins.InformationLoadDownloadImages(GetDLSpriteImgList(), CreateCellList);
		}
	}

	/// <summary>
	/// Each entry gives up to four image paths. An entry with a banner and one description image
	/// adds two paths, because its null or empty fields are dropped by the filter.
	/// </summary>
	private List<string> GetDLSpriteImgList()
	{
		List<string> list = new List<string>();
		foreach (InformationModel item in Model.GetInstance.UPDATE_INFO.information_list)
		{
			list.Add(item.list_banner_image);
			list.Add(item.banner_image);
			list.Add(item.desc1_image);
			list.Add(item.desc2_image);
		}
		return list.FindAll((string _path) => !string.IsNullOrEmpty(_path));
	}

	private void CreateCellList()
	{
		// Clears whatever children the content holds before building the new set, so an entry is
		// not shown twice.
		if (scrollRect.content.childCount > 0)
		{
			foreach (Transform item in scrollRect.content)
			{
				Object.Destroy(item.gameObject);
			}
		}
		foreach (InformationModel info in infoModel)
		{
			UIHomeInfoCell infoCell = SingleMonoBehaviour<ResourcesManager>.Ins.GetPrefab<UIHomeInfoCell>("Prefabs/Home/UIHomeInfoCell");
			infoCell.transform.SetParent(scrollRect.content, worldPositionStays: false);
			infoCell.gameObject.SetActive(value: true);
			// The kind is matched by id against the inspector-filled KindList to get the title and
			// icon for the cell.
			InfoKindType infoKindType = KindList.Find((InfoKindType kind) => kind.id == info.info_type);
			infoCell.OnUpdateCell(info.id, infoKindType.title, infoKindType.img);
			// The foreach variable is captured fresh on each pass, so each button reports its own
			// entry's id and kind.
			infoCell.Btn.onClick.AddListener(delegate
			{
				OnClickCell(info.id, infoKindType.title, infoKindType.img);
			});
			cellList.Add(infoCell);
		}
	}

	private void OnClickCell(int id, string _kindTitle, Sprite _kindSprite)
	{
		UIManager.Instance.ShowPanel(UIPanelType.UIHomeInfoDetailPanel);
		UIHomeInfoDetailPanel detailPanel = UIManager.Instance.GetPanelObject(UIPanelType.UIHomeInfoDetailPanel).GetComponent<UIHomeInfoDetailPanel>();
		detailPanel.OnDetail(id, _kindTitle, _kindSprite, null);
	}

	protected override void OnInit(params object[] args)
	{
	}

	protected override void OnEnter(params object[] args)
	{
		Init();
		transform_Cache.localPosition = Vector3.zero;
		OnBackKeyClick = Close;
	}

	protected override void BindListener()
	{
	}

	protected override void OnPause()
	{
	}

	protected override void OnResume()
	{
		OnBackKeyClick = Close;
	}

	protected override void OnExit()
	{
		// Slides the panel 1920 units down over 0.3 seconds and hides it only when the move ends.
		transform_Cache.DOLocalMove(new Vector3(0f, -1920f, 0f), 0.3f).OnComplete(HideThisPanel);
		foreach (UIHomeInfoCell cell in cellList)
		{
			Object.Destroy(cell.gameObject);
		}
		cellList.Clear();
	}
}
