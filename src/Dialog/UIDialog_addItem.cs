/*
 * Shows a confirmation dialog that displays the player's coin total before and after paying the
 * extend_cost that VCFrameDic lists for the voice editing panel's character. It then sets up no,
 * one or two buttons; each runs the caller's callback and destroys the dialog. Awake runs first
 * and reads player data and that panel's characterId, so the panel must be open before the dialog
 * is created. The creator calls Init afterwards to set the texts, the button layout and the
 * callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Dialog
{
    public class UIDialog_addItem : PopupBackKeyCheck
    {
        [SerializeField]
        protected Text titleText;
        [SerializeField]
        protected Text bodyText;
        [SerializeField]
        protected Button okBtnGo;
        [SerializeField]
        protected Button noBtnGo;

        [SerializeField]
        protected Button closeBtnGo;

        public Text now_coin;
        public Text later_coin;

        UnityAction okAction;
        UnityAction noAction;

        /// <summary>
        /// Free and paid coins are added together. For example, 300 free plus 200 paid with an
        /// extend_cost of 120 shows 500 now and 380 later, each passed through GemHighCut before
        /// display.
        /// </summary>
        protected virtual void Awake()
        {
            if (this.closeBtnGo != null)
            {
                // Closing with this button only destroys the dialog and does not invoke noAction.
                closeBtnGo.onClick.AddListener(() =>
                {
                    Destroy(this.gameObject);
                });
            }

            int own_coin = Api.Model.GetInstance.UPDATE_INFO.player.free_coin + Api.Model.GetInstance.UPDATE_INFO.player.coin;
            UIVoiceEditingPanel panel = UIManager.Instance.GetUIPanel(UIPanelType.UIVoiceEditingPanel) as UIVoiceEditingPanel;
            int need_coin = SingleMonoBehaviour<CSVManager>.Ins.VCFrameDic[panel.characterId].extend_cost;
            now_coin.text = own_coin.GemHighCut().ToString();
            later_coin.text = (own_coin - need_coin).GemHighCut().ToString();
        }

        /// <summary>
        /// The callbacks are stored before any button is wired, so OkButton and NoButton always see
        /// the values from this call. A type outside the three handled cases leaves the buttons
        /// exactly as the prefab had them.
        /// </summary>
        public void Init(DialogButtonType type,
                         string objName,
                         string title,
                         string body,
                         UnityAction okCallback = null,
                         UnityAction noCallback = null,
                         string ok = "はい",
                         string no = "いいえ")
        {
            okAction = okCallback;
            noAction = noCallback;
            titleText.text = title;
            bodyText.text = body;
            gameObject.name = objName;

            switch (type)
            {
                case DialogButtonType.None:
                    SetNonButton();
                    break;
                case DialogButtonType.Single:
                    SetSingleButton(ok);
                    break;
                case DialogButtonType.Dual:
                    SetDualButton(ok, no);
                    break;
            }
        }

        private void SetNonButton()
        {
            okBtnGo.gameObject.SetActive(false);
            noBtnGo.gameObject.SetActive(false);
        }

        private void SetSingleButton(string ok)
        {
            okBtnGo.transform.FindChild("Text").GetComponent<Text>().text = ok;
            okBtnGo.onClick.AddListener(OkButton);

            // With a single button, the OK button is moved to a fixed local offset below the
            // centre.
            okBtnGo.transform.localPosition = new Vector3(0, -200, 0);
            okBtnGo.gameObject.SetActive(true);
            noBtnGo.gameObject.SetActive(false);
        }

        private void SetDualButton(string ok, string no)
        {
            okBtnGo.transform.FindChild("Text").GetComponent<Text>().text = ok;
            noBtnGo.transform.FindChild("Text").GetComponent<Text>().text = no;
            okBtnGo.onClick.AddListener(OkButton);
            noBtnGo.onClick.AddListener(NoButton);
            okBtnGo.gameObject.SetActive(true);
            noBtnGo.gameObject.SetActive(true);
            // The back key is routed to NoButton only in the dual layout. In the other layouts the
            // inherited OnBackKeyClick is left untouched.
            OnBackKeyClick = NoButton;
        }

        /// <summary>
        /// The callback runs before the dialog is destroyed, so it can still read this dialog's
        /// fields.
        /// </summary>
        private void OkButton()
        {
            if (okAction != null)
                okAction();

            Destroy(gameObject);
        }

        private void NoButton()
        {
            if (noAction != null)
                noAction();

            Destroy(gameObject);
        }
    }
}
