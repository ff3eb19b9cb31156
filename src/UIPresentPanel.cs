/*
 * Lists the entries of a present box and lets the player receive them one at a time or all at
 * once. Opening the panel sends the box-list request, and its completion handler rebuilds one cell
 * per entry from the shared Model, reusing hidden cells before creating new ones. Receiving sets
 * the mode and id on the receive logic and sends it. Its completion runs GetItemDialog, which
 * first rebuilds the list from the updated Model, then reports the receive count and resets the
 * added-reward lists. Gift rewards are checked against their owned maximum before any request is
 * sent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Api;

/// <summary>
/// Pairs an id with a sprite so the two sprite lists below can be filled in the Inspector.
/// </summary>
[Serializable]
public class IDtoSprite
{
	public int id;
	public Sprite sprite;
}

public class UIPresentPanel : UIBase
{
	
	/// <summary>
	/// 「すべて受け取る」ボタン
	/// </summary>
	[SerializeField]
	private Button btn_allReceive;

	/// <summary>
	/// 「受取れるアイテムはありませんテキスト」
	/// </summary>
	[SerializeField]
	private Text NoGetItemTxt;

	/// <summary>
	/// ItemPrefabのRootを宣言
	/// </summary>
	public Transform itemRoot;

	/// <summary>
	/// BoxListAPI連携スクリプト
	/// </summary>
	private PresentBoxListLogic logic;

	/// <summary>
	/// PresentBoxReceiveAPI連携スクリプト
	/// </summary>
	private PresentBoxReceiveLogic receiveLogic;

	/// <summary>
	/// アイテム名文字数制限
	/// </summary>
	private const int LENGTH = 15;

	/// <summary>
	/// 贈り物のスプライトリスト
	/// </summary>
	[SerializeField]
	List<IDtoSprite> PresentSpriteList = new List<IDtoSprite>();

	/// <summary>
	/// アイテムのスプライトリスト
	/// </summary>
	[SerializeField]
	List<IDtoSprite> GiftSpriteList = new List<IDtoSprite>();
		
	/// <summary>
	/// Both logic components are fetched from this same GameObject, so they must be attached next
	/// to the panel before Awake runs.
	/// </summary>
	void Awake()
	{
		btn_allReceive.onClick.AddListener(GetAllItem);
				logic = gameObject.GetComponent<PresentBoxListLogic>();
		receiveLogic = gameObject.GetComponent<PresentBoxReceiveLogic>();
		//「受け取れるアイテムはありません」文章入力
		NoGetItemTxt.text = "受け取れるアイテムはありません。";
	}
//=============================================================================================
	/// <summary>
	/// APIの完了関数
	/// </summary>
	private void OnComplete_BoxList()
	{
		// Every cell is hidden first, so entries no longer in the Model disappear and the hidden
		// cells become free for GetPrefabs to reuse.
		ItemClear();
		foreach(var present in Model.GetInstance.UPDATE_INFO.presentbox_list)
		{
			AddItem(present);
		}

		IsNotItemShowText();
	}
	/// <summary>
	/// アイテムがない時の処理
	/// </summary>
	private void IsNotItemShowText()
	{
		// A cell counts only while it is active, so hidden pooled cells do not stop the empty-list
		// message from showing.
		foreach (Transform item in itemRoot)
		{
			//ひとつでもアイテムがあればすぐreturn
			if(item.gameObject.activeInHierarchy)
			{
				NoGetItemTxt.gameObject.SetActive(false);
				return;
			}
		}
		//アイテムがなければ「受取れるアイテムはありません」と表示
		NoGetItemTxt.gameObject.SetActive(true);
		// The all-receive button is hidden only on this path, when no active cell was found.
		btn_allReceive.gameObject.SetActive(false);
	}
	/// <summary>
	/// 個別アイテムの受取時処理<br />
	/// 受け取れるかチェックを挟む
	/// </summary>
	/// <param name="info">Info.</param>
	/// <param name="_cellObj">Cell object.</param>
	void GetItemForId(PresentBoxModel info, GameObject _cellObj)
	{
		//贈答品の場合
		if(info.reward_type == 2)
		{
			//受け取り可能かチェック
			var result = isCanReceive(info);
			//上限値到達の場合
			if (result == false)
			{
				//贈答品の上限になっていたので受ける事ができない
				SingleMonoBehaviour<ResourcesManager>.Ins.CreateCommonDialog(Dialog.DialogButtonType.Single, "OverNum", "上限達成", "アイテムの上限に達しています。\n受け取ることができません。");
				return;
			}
		}
		//個別受取処理
		receiveLogic.mode = 1;
		// Single receive sends mode 1 with the entry's own id, while GetAllItem sends mode 2 with
		// id 0.
		receiveLogic.id = info.id;
		receiveLogic.complete = () =>
		{
			GetItemDialog(OnComplete_BoxList);
		};
		receiveLogic.SendAPI();
	}
	/// <summary>
	/// 受取時に上限値チェック
	/// 贈答品かつ上限値を超えていた場合、受け取る事ができない
	/// </summary>
	/// <returns><c>true</c> 受け取れる<c>false</c>受け取れない</returns>
	/// <param name="info">送られてきた Present Box Modelの情報</param>
	bool isCanReceive(PresentBoxModel info)
	{
		//受け取ろうとする贈答品の数+今持ってる贈答品の数を計算
		int giftCount = GetGiftNumById(info.reward_id) + info.num;

		//上限値を取得
		int maxnum = SingleMonoBehaviour<CSVManager>.Ins.GiftDic[info.reward_id].max_num;

		//上限値を超えてしまう場合はfalseを返す
		if(giftCount > maxnum)
		{
			return false;
		}
		//上限値を超えなかったらtrueを返す
		return true;
	}
	/// <summary>
	/// ボタン用アイテムの全受取
	/// </summary>
	void GetAllItem()
	{
		// childCount includes hidden pooled cells, so the request can still be sent when no cell
		// is visible.
		if (itemRoot.childCount != 0)
		{
			#region 全受取処理
			receiveLogic.mode = 2;
			receiveLogic.id = 0;
			receiveLogic.complete = () =>
			{
				GetItemDialog(OnComplete_BoxList);
			};

			receiveLogic.SendAPI();
			#endregion
		}

	}
	/// <summary>
	/// アイテムを削除するか非表示にする
	/// </summary>
	/// <param name="_cellObj">Cell object.</param>
	private void RemoveCell(GameObject _cellObj)
	{
		// Cellの数が30を超える場合はGameObjectを削除
		if (itemRoot.childCount > 30)
		{
			Destroy(_cellObj);
		}
		else
		{
			_cellObj.SetActive(false);
		}
		//セル削除時にもうセルが一つも無ければテキスト表示
		IsNotItemShowText();
	}
	/// <summary>
	/// アイテム全部非表示処理
	/// </summary>
	private void ItemClear()
	{
		foreach (Transform child in itemRoot)
		{
			child.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// IDから今持ってる贈答品の数をローカルから取得
	/// </summary>
	/// <returns>ローカルから取得して見つからなかったら0が返ってくる</returns>
	/// <param name="reward_id">数を取得したい贈答品のID</param>
	private int GetGiftNumById(int reward_id)
	{
		//今あるアイテムのリストを取得
		var items = Model.GetInstance.UPDATE_INFO.player_gift_item_list;
		//リストからreward_idと一致するアイテムを検索
		var target = items.Find(item => item.m_gift_id == reward_id);

		//アイテムが見つかった場合Modelのnum、見つからなかった場合0を返す
		return target == null ? 0 : target.num;
	}
#region 受け取り結果表示

	/// <summary>
	/// アイテム受け取りダイアログ
	/// </summary>
	private void GetItemDialog(UnityEngine.Events.UnityAction _cellActiveFalse)
	{
		_cellActiveFalse();
		//受け取りに成功した数を取得
		var getItemsNum = GetItemSuccessCount();

		//成功数が0以上の場合は成功ダイアログを表示
		if(getItemsNum > 0)
		{
			SingleMonoBehaviour<ResourcesManager>.Ins.CreateCommonDialog(Dialog.DialogButtonType.Single, "GetItem", "受け取り", string.Format("プレゼントを{0}件\n受け取りました。",getItemsNum));
		}
		else
		{
		//成功数が0だった場合は受取エラーのダイアログを表示
			SingleMonoBehaviour<ResourcesManager>.Ins.CreateCommonDialog(Dialog.DialogButtonType.Single, "GetItem", "エラー", "受け取れるアイテムが\nありません。");
		}
		InitAddItemList();
	}
	/// <summary>
	/// Cellが無い時に新規作成してグリッドにペアレント
	/// </summary>
	/// <returns>Cell GameObject.</returns>
	private UIPresentBoxItem GetPrefabs()
	{
		//非アクティブなCellがあったらペアレントを更新して返す
		foreach (Transform child in itemRoot)
		{
			if (!child.gameObject.activeInHierarchy)
			{
				child.SetAsLastSibling();
				child.gameObject.SetActive(true);
				return child.GetComponent<UIPresentBoxItem>();
			}
		}
		
		//なければ生成
		var prefab = SingleMonoBehaviour<ResourcesManager>.Ins.GetPrefab<UIPresentBoxItem>("Prefabs/Home/Item/Item_presentBox");
		// The false argument keeps the prefab's local layout values instead of its world position
		// when it joins the grid.
		prefab.transform.SetParent(itemRoot, false);
		prefab.gameObject.SetActive(true);
		return prefab;
	}
		/// <summary>
	/// 受取アイテムの成功数をカウント
	/// </summary>
	/// <returns>成功した数</returns>
	private int GetItemSuccessCount()
	{
		return Model.GetInstance.API_INFO.receive_count;
	}
	/// <summary>
	/// 受取毎に成功数を初期化
	/// </summary>
	private void InitAddItemList()
	{
		Model.GetInstance.API_INFO.add_coin = new List<AddCoinModel>();
		Model.GetInstance.API_INFO.add_gift = new List<AddGiftModel>();
		Model.GetInstance.API_INFO.add_voice = new List<AddVoiceModel>();
		Model.GetInstance.API_INFO.add_pr = new List<AddPrModel>();
	}
#endregion
/// <summary>
/// アイテムの情報追加
/// </summary>
/// <param name="_model">Model.</param>
	private void AddItem(PresentBoxModel _model)
	{
		// The cell gets its icon, its title formatted with OverFormatter at 20, and a reward text.
		// GetItemForId is passed to SetData as the callback.
		UIPresentBoxItem item = GetPrefabs();
		item.SetData(_model
			, GetIconSprite(_model.reward_type, _model.reward_id)
			, _model.title.OverFormatter(20)
			, GetRewardDescription(_model.reward_type, _model.reward_id, _model.num)
			, GetItemForId);
	}
/// <summary>
/// 報酬タイプとIDでリストからSpriteを探して返す
/// </summary>
/// <returns>報酬タイプとIDからスプライトを探して返す</returns>
/// <param name="reward_type">報酬タイプ</param>
/// <param name="reward_id">報酬ID</param>
	private Sprite GetIconSprite(int reward_type, int reward_id)
	{
		switch(reward_type)
		{
			case 1:
			//data_typeが1のとき(こえだま受け取りの時)
			var target = PresentSpriteList.Find(sp => sp.id == reward_type);
			return target == null ? null : target.sprite;
			case 2:
			//data_typeが2のときの処理(贈答品受け取りの時)
			string giftIconName = SingleMonoBehaviour<CSVManager>.Ins.GiftDic[reward_id].resource_name;
			var targetI = GiftSpriteList.Find(sp => sp.sprite.name == giftIconName);

			return targetI==null?null:targetI.sprite;


			case 3:
			//data_typeが3のとき(ボイス受け取りの時)
			//ボイスの掃き出しからキャラクターIDを取得し、アイコンを取得
			int charaId = SingleMonoBehaviour<CSVManager>.Ins.VoiceDic[reward_id].m_character_id;
			return SingleMonoBehaviour<ResourcesManager>.Ins.GetCharacterIconById(charaId);
			case 4:
			var target2 = PresentSpriteList.Find(sp => sp.id == reward_type);
			return target2 == null ? null : target2.sprite;
				default:
			return null;
		}
	}
/// <summary>
/// 報酬タイプ、報酬ID、数から表示用文章を返す
/// </summary>
/// <returns>表示用文章</returns>
/// <param name="reward_type">報酬タイプ</param>
/// <param name="reward_id">報酬ID</param>
/// <param name="num">数</param>
	private string GetRewardDescription(int reward_type, int reward_id, int num)
	{
		switch (reward_type)
		{
			case 1:
			//こえだま用テキスト文章入力
			return string.Format("こえだま x{0}個", num.ToString());
			case 2:
			//贈答品用の文章入力 //持ってる贈答品のIDから贈答品の名前を取得
			string giftName = SingleMonoBehaviour<CSVManager>.Ins.GiftDic[reward_id].name;
			//贈答品の名前から表示用の文章を作成
			return string.Format("{0} x{1}個", giftName.OverFormatter(LENGTH), num.ToString());
			case 3:
			//ボイス用文章入力
			//持ってるボイスのIDからボイスの台詞を取得
			string line = SingleMonoBehaviour<CSVManager>.Ins.VoiceDic[reward_id].line;
			//ボイスのセリフから表示用の文章を作成
			return string.Format("{0}",line.OverFormatter(LENGTH));
			case 4:
			string prName = SingleMonoBehaviour<CSVManager>.Ins.PRDic[reward_id].name;
			return string.Format("{0} x{1}個", prName, num.ToString());
			default:
			return "error";
		}
	}
#region 以下、変更不要な関数

	protected override void OnInit(params object[] args)
	{
	}

	protected override void BindListener()
	{
	}

	/// <summary>
	/// The completion handler is set before SendAPI so that the list is built as soon as the
	/// request finishes.
	/// </summary>
	protected override void OnEnter(params object[] args)
	{
		OnBackKeyClick = Close;
		logic.complete = OnComplete_BoxList;
		logic.SendAPI();
	}

	protected override void OnPause()
	{
	}

	protected override void OnResume()
	{
		//ホームメニューへ戻る為に、BackKeyへの割り当て変更

		OnBackKeyClick = Close;
	}

	protected override void OnExit()
	{
		// Leaving the panel destroys it, so each later open goes through Awake again.
		DestroyThisPanel();
	}
#endregion

}
