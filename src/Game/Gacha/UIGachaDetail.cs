/*
 * Shows the detail page for one gacha: its banner, its single and multi costs, and the voices it
 * can give, grouped by rarity. OnEnter receives the GachaItemModel that the list item passed,
 * stores its id and calls Init. Init fills the cost labels and three rarity lists, which ShowDlg
 * later joins into the detail dialog. Both draw buttons go through ShowGachaDlg, which sets the
 * mode and id on GachaDoLogic and confirms through a free or paid dialog. After confirmation it
 * sends the request and opens the result panel on completion. When the page is re-enabled after a
 * draw, it fetches the gacha list again and rebuilds from the updated entry.
 */
using System.Collections.Generic;
using Api;
using Constants;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.Gacha
{
    public class UIGachaDetail : UIBase
    {
        //KoedamaIcon表示のためのインスペクタ紐づけ
        public Image koedamaIcon;
        public Text koedamaCost;
        public Text koedamaCostMulti;
        public Image freeGacha;

        public Image gachaDetailImage;
        public Button GachaBtnSingle;
        public Button GachaBtnMulti;

        private int _gachaId;

        private GachaItemModel _gachaItem;

        public Text GachaDetailBtnText;

        private GachaDoLogic mGachaDoLogic;
        private GachaListLogic gachalistLogic;

        /// <summary>
        /// Paid and free coins are counted together, so a player with 100 coin and 50 free_coin can
        /// afford a cost of 150.
        /// </summary>
        private int PlayerCoin
        {
            get { return Player.GetInstance.coin + Player.GetInstance.free_coin; }
        }

        /// <summary>
        /// Init fills these with one "situation name" line per voice, and ShowDlg reads them. Each
        /// Init clears them first, so a refresh doesn't duplicate lines.
        /// </summary>
        private List<string> sb_r = new List<string>();
        private List<string> sb_sr = new List<string>();
        private List<string> sb_ssr = new List<string>();

        private void Awake()
        {
            gachalistLogic = gameObject.GetOrAddComponent<GachaListLogic>();
            mGachaDoLogic = gameObject.GetOrAddComponent<GachaDoLogic>();
            // Mode 1 is the single draw and mode 2 the multi draw. ShowGachaDlg picks the cost and
            // the draw count from this value.
            GachaBtnSingle.onClick.AddListener(delegate ()
            {
                ShowGachaDlg(1);
            });

            GachaBtnSingle.GetComponentInChildren<Text>().text = string.Format("{0}回練習する", GeneralConstants.GACHA_SINGLE_COUNT);

            GachaBtnMulti.onClick.AddListener(delegate ()
            {
                ShowGachaDlg(2);
            });

            GachaBtnMulti.GetComponentInChildren<Text>().text = string.Format("{0}回練習する", GeneralConstants.GACHA_MULTI_COUNT);
            GachaDetailBtnText.text = string.Format("詳細確認");
        }

        void OnEnable()
        {
            // A non-empty voice list means a draw has just produced results, so the list is
            // fetched again. When the fetch returns, the entry with the stored id is looked up. If
            // it still exists, the page is rebuilt and the home header refreshed.
            if (APIInformation.GetInstance.player_voice_list.Count > 0)
            {
                gachalistLogic.complete = delegate {
                    if (Model.GetInstance.UPDATE_INFO.gacha_list.Find(gacha => gacha.id == _gachaId) != null)
                    {
                        _gachaItem = Model.GetInstance.UPDATE_INFO.gacha_list.Find(gacha => gacha.id == _gachaId);
                        Init();
                        RefreshHeader();
                    }
                };
                gachalistLogic.SendAPI();
            }


        }


        public void CheckMyIndication()
        {
            // Any single cost below 1 counts as free, and only then is the free marker enabled.
            bool isFree = _gachaItem.single_cost < 1;

            CostIndicate(_gachaItem.single_cost, _gachaItem.multi_cost, isFree);

        }

        private void CostIndicate(int cost, int multiCost, bool isFree)
        {
            koedamaIcon.enabled = true;
            koedamaCost.enabled = true;
            freeGacha.enabled = (true == isFree) ? true : false;
            koedamaCost.text = string.Format("×{0}", cost);
            koedamaCostMulti.text = string.Format("×{0}", multiCost);
        }

        protected override void OnEnter(params object[] args)
        {
            _gachaItem = args[0] as GachaItemModel;
            _gachaId = _gachaItem.id;
            Init();

            OnBackKeyClick = Close;
        }

        private void Init()
        {
            sb_r.Clear();
            sb_sr.Clear();
            sb_ssr.Clear();

            if (_gachaItem != null)
            {
                CheckMyIndication();
                gachaDetailImage.sprite = SingleMonoBehaviour<ResourcesManager>.Ins.GetGachaDetail(_gachaId);
                gachaDetailImage.SetNativeSize();
            }
            Dictionary<int, MVoiceCSVStructure> voiceDic = SingleMonoBehaviour<CSVManager>.Ins.VoiceDic;
            Dictionary<int, MCharacterCSVStructure> characterDic = SingleMonoBehaviour<CSVManager>.Ins.CharacterDic;
            // Voices are sorted into the three lists by their master rarity. Rarities other than
            // 1, 2 and 3 are left out. Every voice id, and its character id, must be present in
            // the two dictionaries.
            foreach (int voiceId in _gachaItem.voice_list)
            {
                switch (voiceDic[voiceId].rarity)
                {
                    case 1:
                        sb_r.Add(string.Format("・{0} {1}", voiceDic[voiceId].situation, characterDic[voiceDic[voiceId].m_character_id].name));
                        break;
                    case 2:
                        sb_sr.Add(string.Format("・{0} {1}", voiceDic[voiceId].situation, characterDic[voiceDic[voiceId].m_character_id].name));
                        break;
                    case 3:
                        sb_ssr.Add(string.Format("・{0} {1}", voiceDic[voiceId].situation, characterDic[voiceDic[voiceId].m_character_id].name));
                        break;
                }
            }
        }

        public void ShowDlg()
        {
            UIGachaDetailDlg dlg = UIManager.Instance.AddDialog<UIGachaDetailDlg>("Prefabs/gacha/UIGachaDetailDlg");
            // A rarity with no voices is not passed to the dialog, so this method never activates
            // that rarity's view.
            if (sb_r.Count != 0)
            {
                dlg.SetRDescription(string.Join("\n", sb_r.ToArray()));
            }
            if (sb_sr.Count != 0)
            {
                dlg.SetSRDescription(string.Join("\n", sb_sr.ToArray()));
            }
            if (sb_ssr.Count != 0)
            {
                dlg.SetSSRDescription(string.Join("\n", sb_ssr.ToArray()));
            }

            dlg.SetRarity(_gachaItem.r_per, _gachaItem.sr_per, _gachaItem.ssr_per);
            dlg.gameObject.SetActive(true);
        }

        private void ShowGachaDlg(int mode)
        {
            // For example, mode 2 takes multi_cost and GACHA_MULTI_COUNT; every other mode value
            // is treated as a single draw.
            int cost = mode == 1 ? _gachaItem.single_cost : _gachaItem.multi_cost;
            int count = mode == 1 ? GeneralConstants.GACHA_SINGLE_COUNT : GeneralConstants.GACHA_MULTI_COUNT;

            mGachaDoLogic.mode = mode;
            mGachaDoLogic.m_gacha_id = _gachaId;

            // A cost below 1 skips the purchase dialog and asks for a plain confirmation. On both
            // paths, the completion callback is set and the request sent only after the user
            // confirms.
            if (cost < 1)
            {
                SingleMonoBehaviour<ResourcesManager>.Ins.CreateCommonDialog(
                    Dialog.DialogButtonType.Dual,
                    "FreeGacha",
                    "確認",
                    "無料で演技練習しますか？",
                    delegate ()
                    {
                        mGachaDoLogic.complete = ShowUIGachaResultPanel;
                        mGachaDoLogic.SendAPI();
                    },
                    null,
                    null,
                    null
                );
            }
            else
            {
                var dlg = UIManager.Instance.AddDialog<GachaPurchaseDlg>("Prefabs/gacha/Gacha_Purchase_Dlg");
                // The third argument tells the dialog whether the combined balance covers the
                // cost. With a balance of 150, a cost of 150 passes and a cost of 151 does not.
                dlg.IndicateReadyForGacha(cost, count, PlayerCoin - cost >= 0, delegate ()
                {
                    mGachaDoLogic.complete = ShowUIGachaResultPanel;
                    mGachaDoLogic.SendAPI();
                });
            }
        }

        private void ShowUIGachaResultPanel()
        {
            UIManager.Instance.ShowPanel(UIPanelType.UIGachaResultPanel);
        }

        private void RefreshHeader()
        {
            // Assumes UIManager holds the home panel as a UIHomePanel, since the cast result is
            // used directly.
            var mainUI = UIManager.Instance.GetUIPanel(UIPanelType.UIHomePanel) as UIHomePanel;
            mainUI.RefreshData();
        }

        protected override void OnInit(params object[] args)
        {
        }

        protected override void BindListener()
        {
        }

        /// <summary>
        /// Pausing and exiting only hide the cached object; resuming also restores the back-key
        /// handler.
        /// </summary>
        protected override void OnPause()
        {
            gameObject_Cache.SetActive(false);
        }

        protected override void OnResume()
        {
            gameObject_Cache.SetActive(true);
            OnBackKeyClick = Close;
        }

        protected override void OnExit()
        {
            gameObject_Cache.SetActive(false);
        }
    }
}
