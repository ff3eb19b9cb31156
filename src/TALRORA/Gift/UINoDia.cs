/*
 * Dialog for a gift the player doesn't hold. Awake sets the success button label before base.Awake
 * runs, then sets the title and error text. ShowDialog stores the callbacks and puts the item name
 * in the prompt.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALRORA.Gift
{
    public class UINoDia : UIBaseDialog
    {
        protected override void Awake()
        {
            SingleSuccessBtnText = "購入する";
            base.Awake();
            Title.text = "ギフト未所持";
            ErrorText.text = "こえ玉を所持していません。";
        }

        public void ShowDialog(string _itemName, System.Action _okAction, System.Action _cancelAction)
        {
            okAction = _okAction;
            closeAction = _cancelAction;
            ExistText.text = _itemName + "を所持していません。\n購入しますか？";

        }
    }
}
