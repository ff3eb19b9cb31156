/*
 * Fills an item-exchange confirmation dialog with the item name, the gem count held, the count
 * left after the exchange and the item icon, and stores the OK and cancel callbacks for the base
 * dialog to run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dialog
{
		public class UIChangePurchaseDlg : UIBaseDialog
		{
				[SerializeField]  private Image    ItemIcon;
				[SerializeField]  private Text     HaveGameNumText;
				[SerializeField]  private Text     AfterGemText;

				protected override  void Awake()
				{
						base.Awake ();
						// Runs after base.Awake so this title is what the dialog shows.
						Title.text = "交換確認";
				}

				public void ShowDialog(string _itemName, int haveGemNum, int afterGemNum, string _itemImagePath, System.Action _okAction, System.Action _cancelAction)
				{
						okAction = _okAction;
						cancelAction = _cancelAction;
						ExistText.text = string.Format("{0}を交換しますか？",_itemName);
						HaveGameNumText.text = haveGemNum.ToString();
						AfterGemText.text = afterGemNum.ToString();
						ItemIcon.sprite = ResourcesManager.Ins.GetSprite (_itemImagePath);
				}
		}
}
