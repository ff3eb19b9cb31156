/*
 * Confirmation dialog for buying a gift the player lacks. Awake sets a fixed title. ShowDialog
 * stores the ok and cancel callbacks in inherited fields and fills the item prompt and the gem
 * counts before and after purchase.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dialog
{
    public class UIShopConfirmDlg : UIBaseDialog
    {
        [SerializeField]
        private Text HaveGameNumText;
        [SerializeField]
        private Text AfterGemText;

        protected override void Awake()
        {
            base.Awake();
            Title.text = "ギフト未所持";
        }

        public void ShowDialog(string _itemName, int haveGemNum, int afterGemNum, System.Action _okAction, System.Action _cancelAction)
        {
            okAction = _okAction;
            cancelAction = _cancelAction;
            ExistText.text = string.Format("{0}を所持していません。\n購入しますか？", _itemName);
            // Both gem counts pass through GemHighCut before they are turned into text.
            HaveGameNumText.text = System.Utility.GemHighCut(haveGemNum).ToString();
            AfterGemText.text = System.Utility.GemHighCut(afterGemNum).ToString();
        }
    }
}
