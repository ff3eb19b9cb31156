/*
 * Lists purchasable currency products and runs the buy flow. Start waits briefly for the
 * purchaser, then builds one cell per store product that the product CSV also lists, and resumes
 * any interrupted purchase. A click may pass through a birth-date prompt, then a charge-limit
 * call, then the store purchase. Purchaser.Ins.unityAction is switched between the restore handler
 * and the purchase handler, so only one of them receives results.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Api;

public class UIShopPanel : UIBase
{
		[SerializeField]
		private Transform       Contents;
		private bool            _buyStatus = true;
		private Button          btn_addCoin;
		private ChargeLimitLogic logic;

		private void Awake()
		{
				Utility.CreateOtherCategory(this.transform,"こえ玉購入");
				logic = this.gameObject.GetOrAddComponent<ChargeLimitLogic>();
		}

		private IEnumerator Start()
		{
				UIManager.Instance.ShowLoadingShort ();
				float time = 4f;
				while (!Purchaser.IsInitialized) {
						// Debug builds stop waiting at once; other builds stop once the frame
						// deltas pass 4 seconds. The list is built either way.
						if (Debug.isDebugBuild || time < 0) {
								break;
						}
						time -= Time.deltaTime;
						yield return null;
				}
						
				UIManager.Instance.HideLoadingShort();
				Init();
		}

		private void Init()
		{
				ClearCell();
				CreateItemList();
				Restore ();
		}

		private void CreateItemList()
		{
				// A store product missing from the CSV, or not available to purchase, gets no
				// cell.
				for (int index = 0; index < Purchaser.Ins.storeController.products.all.Length; ++index) {
						Product storeProduct = Purchaser.Ins.storeController.products.all [index];
						MProductCSVStructure productModel = CSVManager.Ins.ProductList.Find (_model => _model.product_id == storeProduct.definition.id);
						if (productModel != null && storeProduct.availableToPurchase) {
								CreateCell (productModel.product_id, productModel.jpy_amount, productModel.description);
						}
				}
		}

		private void Restore ()
		{
				if (Purchaser.Ins.CheckRestoreProduct ()) {
						Purchaser.Ins.unityAction = RestoreComplete;
						ResourcesManager.Ins.CreateCommonDialog (Dialog.DialogButtonType.Single, "Restore", "購入処理", "中断された購入処理があるため\n処理を再開します。", RestoreAction);
				} else {
						Purchaser.Ins.unityAction = PurchaseHandler;
				}
		}
	
		private void RestoreAction ()
		{
				if (!Purchaser.Ins.RestoreProducts ()) {
						// The retry button calls Restore again, which rechecks for a pending
						// purchase and repeats the prompt.
						ResourcesManager.Ins.CreateCommonDialog (Dialog.DialogButtonType.Dual, "Restore", "エラー", "購入処理が中断されました。\n再度行いますか？\nいいえを選択した場合、次回こえ玉購入画面を開いた際に再開します。", Restore);
				}
		}

		private void RestoreComplete (bool _b, string _s, UnityEngine.Purchasing.Product _p)
		{
				ResourcesManager.Ins.CreateCommonDialog (Dialog.DialogButtonType.Single, "Restore", "購入処理", "購入処理が完了しました。", null);
				UpdatePlayerCoin ();
				// From here on, purchase results go to the normal purchase dialogs.
				Purchaser.Ins.unityAction = PurchaseHandler;
		}

		private void ClearCell()
		{
				foreach (Transform child in Contents)
				{
						Destroy(child.gameObject);
				}
		}

		public void OnBuyItem(string productId)
		{
				if (!_buyStatus) {
						return;
				}
				ExistBuy2PayLimit (productId);
		}

		private void ExistBuy2PayLimit(string product_id,string _birthday_shop = "")
		{
				// With birthday_shop at 1, the first call carries "", so the age dialog opens. Its
				// callback re-enters with the entered date, which skips this branch and goes on to
				// the limit check.
				if (Model.GetInstance.UPDATE_INFO.player.birthday_shop == 1 && string.IsNullOrEmpty(_birthday_shop)) {
						Shop.UIAgeConfirmDlg dlg = UIManager.Instance.AddDialog <Shop.UIAgeConfirmDlg>("Prefabs/Shop/UIAgeConfirmDlg");
						dlg.ShowDialog (_inputBirthday => ExistBuy2PayLimit (product_id, _inputBirthday), null);

						return;
				}
				// The limit call gets the CSV yen price and the birthday, which stays "" when no
				// date was asked for, and buys only on completion.
				logic.price = CSVManager.Ins.ProductList.Find(product => product_id == product.product_id).jpy_amount;
						logic.birthday = _birthday_shop;
						logic.complete = () => BuyProduct (product_id);
						logic.SendAPI ();
		}

		private void BuyProduct(string product_id)
		{
				// can_charge is read from the model's API info once the limit call completes; when
				// false, the purchase is refused with the monthly-limit message.
				if (!Model.GetInstance.API_INFO.can_charge) {
						ResourcesManager.Ins.CreateCommonDialog (Dialog.DialogButtonType.Single, "Buy", "エラー", "今月の課金上限を超えてしまうため\n購入することができません。", null);
						_buyStatus = true;
						return;
				}
				UIManager.Instance.ShowLoadingShort ();
				// If the purchase cannot start, the loading overlay is hidden at once; otherwise
				// it stays up, and PurchaseHandler hides it on failure.
				if (!Purchaser.Ins.BuyProduct (product_id)) {
						UIManager.Instance.HideLoadingShort ();
				}
		}

		private void CreateCell(string product_id, int _amount, string _itemDescription)
		{
				UIDiaTopCell dia = ResourcesManager.Ins.GetPrefab<UIDiaTopCell>("Prefabs/Shop/UIDiaTopCell");

				dia.ItemJPYAmount = _amount;
				dia.ItemDescription = _itemDescription;

				dia.Button.onClick.AddListener(()=>OnBuyItem(product_id));
				dia.transform.SetParent(Contents,false);
		}

		private void PurchaseHandler(bool isSuccess, string info,Product _product)
		{
				string tempTitle = "Payment-Buy-Dialog";
				_buyStatus = true;
				if (isSuccess) {
						MProductCSVStructure p = CSVManager.Ins.ProductList.Find (_=>_.product_id == _product.definition.id);
						// Names the product from the CSV, falling back to the store's localized
						// title, and passes UpdatePlayerCoin as the dialog callback.
						ResourcesManager.Ins.CreateCommonDialog (Dialog.DialogButtonType.Single, tempTitle, "購入処理", string.Format ("{0}\nを購入しました。",p != null?p.name:_product.metadata.localizedTitle), UpdatePlayerCoin);
				} else {
						UIManager.Instance.HideLoadingShort ();
						ResourcesManager.Ins.CreateCommonDialog (Dialog.DialogButtonType.Single, tempTitle, "購入処理", "購入に失敗しました\n時間を空けてから再度試してください");
				}
		}

		private  void UpdatePlayerCoin()
		{
				UIManager.Instance.GetUIPanel<UIHomePanel>(UIPanelType.UIHomePanel).PlayerCoinUpdate();
		}

		protected override void OnInit(params object[] args)
		{
				// The home panel's add-coin button is disabled in OnEnter and re-enabled in
				// OnExit.
				btn_addCoin = UIManager.Instance.GetUIPanel<UIHomePanel> (UIPanelType.UIHomePanel).btn_add;
		}

		protected override void OnEnter(params object[] args)
		{
				btn_addCoin.interactable = false;
				OnBackKeyClick = Close;
		}

		protected override void OnPause()
		{}

		protected override void OnExit()
		{
				PlayDownAnimationAndDestroy ();
				btn_addCoin.interactable = true;
		}

		protected override void OnResume()
		{
				OnBackKeyClick = Close;
		}

		protected override void BindListener()
		{}
}
