/*
 * Sets up a dialog's title, body, callbacks and which of its OK, Cancel and Close buttons are
 * shown. Init picks a layout from DialogButtonType, and GoShopDialog builds a fixed purchase
 * layout. Both store the callbacks, fill the texts and apply a layout helper, then call the base
 * InitBtn and InitBtnTitle in that order.
 */
namespace Dialog
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;

    /// <summary>
    /// ダイアログ
    /// </summary>
    public class UIDialog : UIBaseDialog
    {
        /// <summary>
        /// Replaces the base Awake with only the filter panel setup.
        /// </summary>
        protected override void Awake()
        {
            InitFilterPanel();
        }

        /// <summary>
        /// UI初期化
        /// </summary>
        public void Init(DialogButtonType type, string objName, string title, string body, Action okCallback = null, Action cancelCallback = null, string ok = null, string cancel = null)
        {
            // The callbacks are stored here so they are already in place when InitBtn runs at the
            // end of this method.
            okAction = okCallback;
            cancelAction = cancelCallback;
            Title.text = title;
            ExistText.text = body;
            gameObject.name = objName;

            // A type outside these three cases leaves button visibility as it already was.
            switch (type)
            {
                // BP回復ダイアログの時など
                case DialogButtonType.None:
                    {
                        SetNonButton();
                        break;
                    }
                case DialogButtonType.Single:
                    {
                        SetSingleButton(ok);
                        break;
                    }
                case DialogButtonType.Dual:
                    {
                        SetDualButton(ok, cancel);
                        break;
                    }
            }

            // The layout helpers above assign the button text fields, so these base calls run only
            // after those fields hold their final values.
            InitBtn();
            InitBtnTitle();
        }

        public void GoShopDialog(string objName, string title, string body, Action GoShopAction = null, Action CloseAction = null)
        {
            // The shop action is stored as the cancel action because the shop layout reuses the
            // Cancel button as its purchase button.
            cancelAction = GoShopAction;
            closeAction = CloseAction;
            Title.text = title;
            ExistText.text = body;
            SetShopButton();
            InitBtn();
            InitBtnTitle();
        }

        /// <summary>
        /// ボタン押せないとき
        /// </summary>
        void SetNonButton()
        {
            OkButton.gameObject.SetActive(false);
            CancelButton.gameObject.SetActive(false);
            CloseButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// 単一のボタン用
        /// </summary>
        void SetSingleButton(string ok)
        {
            // A null or empty label keeps whatever SingleSuccessBtnText already held.
            if(!string.IsNullOrEmpty(ok))
            {
                SingleSuccessBtnText = ok;
            }

            // The lone OK button goes to a fixed local position at x 0, 200 units down.
            OkButton.transform.localPosition = new Vector3(0, -200, 0);
            OkButton.gameObject.SetActive(true);
            CancelButton.gameObject.SetActive(false);
            CloseButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// 二重のボタン用
        /// </summary>
        void SetDualButton(string ok, string no)
        {
            if(!string.IsNullOrEmpty(ok))
            {
                OkBtnText = ok;
            }
            if(!string.IsNullOrEmpty(no))
            {
                CancelBtnText = no;
            }

            OkButton.gameObject.SetActive(true);
            CancelButton.gameObject.SetActive(true);
            CloseButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// ショップボタン用　
        /// </summary>
        void SetShopButton()
        {
            // The Cancel button is relabelled and moved to the single-button spot, and Close is
            // also shown.
            CancelBtnText = "購入する";
            CancelButton.transform.localPosition = new Vector3(0, -200, 0);
            OkButton.gameObject.SetActive(false);
            CancelButton.gameObject.SetActive(true);
            CloseButton.gameObject.SetActive(true);
        }
    }
}
